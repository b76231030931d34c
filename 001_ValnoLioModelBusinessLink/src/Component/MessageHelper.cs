using System;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 消息辅助类
    /// </summary>
    internal class MessageHelper
    {

        /// <summary>
        /// 实体转换为消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        internal static ILinkMessage Populate(IMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            LinkMessage lmessage = new LinkMessage();

            Type type = message.GetType();
            lmessage.MessageContractType = ReflectHelper.GetDataContractTypeName(type);
            lmessage.MessageContent = SerializeHelper.DataContractSerialize(type, LinkConfig.LinkKnownTypes, message);

            lmessage.Priority = message.Priority;
            lmessage.Receiver = message.Receiver;
            lmessage.RetryTimes = message.RetryTimes;
            lmessage.Sender = message.Sender;
            lmessage.subType = message.subType;
            return lmessage;
        }

        /// <summary>
        /// 将Link消息转换为数据实体
        /// </summary>
        /// <param name="t"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        internal static IMessage Convert(Type t, ILinkMessage message)
        {
            
            object obj = SerializeHelper.DataContractDeSerialize(t, LinkConfig.LinkKnownTypes, message.MessageContent);
            
            return obj as IMessage;
        }
    }
}
