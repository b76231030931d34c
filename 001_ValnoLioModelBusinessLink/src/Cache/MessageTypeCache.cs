using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link.Cache
{
    /// <summary>
    /// 消息类型缓存
    /// </summary>
    public class MessageTypeCache
    {
        ILogger logger = LinkLog.Logger;
        public delegate void MessageTypeChangeHandler(List<string> messageTypes);
        public event MessageTypeChangeHandler MessageTypeChange;
        private MessageTypeCache()
        {
        }
        /// <summary>
        /// 单例
        /// </summary>
        private static MessageTypeCache instance = new MessageTypeCache();
        public static MessageTypeCache Instance
        {
            get
            {
                return instance;
            }
        }

        private static List<string> messageTypes = new List<string>();

        /// <summary>
        /// 注册类型
        /// </summary>
        /// <param name="messageType"></param>
        public void RegisteMessageType(string messageType)
        {
            lock (messageTypes)
            {
                if (!messageTypes.Contains(messageType))
                {
                    messageTypes.Add(messageType);
                }
            }
            OnMessageTypeChange();
        }

        /// <summary>
        /// 卸载类型
        /// </summary>
        /// <param name="messageType"></param>
        public void UnRegisteMessageType(string messageType)
        {
            lock (messageTypes)
            {
                if (messageTypes.Contains(messageType))
                {
                    messageTypes.Remove(messageType);
                }
            }
            OnMessageTypeChange();
        }

        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public List<string> GetMessageTypeList()
        {
            lock (messageTypes)
            {
                return new List<string>(messageTypes);
            }
        }

        private void OnMessageTypeChange()
        {
            if (MessageTypeChange!=null)
            {
                MessageTypeChange(GetMessageTypeList());
            }
        }
    }
}
