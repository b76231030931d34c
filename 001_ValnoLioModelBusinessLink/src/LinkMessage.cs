using System;

namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// LinkMessage消息实体
    /// </summary>
    [Serializable]
    internal class LinkMessage : ILinkMessage
    {
        #region Implementation of ILinkMessage

        /// <summary>
        /// 消息内容类型，应该是一个DataContract
        /// </summary>
        public virtual string MessageContractType { get; set; }

        /// <summary>
        /// 消息的内容，应该是XML的存储数据
        /// </summary>
        public byte[] MessageContent { get; set; }

        /// <summary>
        /// 自定义消息类型
        /// </summary>
        public string subType { get; set; }

        /// <summary>
        /// 消息发送优先级
        /// </summary>
        public MessagePriority Priority { get; set; }

        /// <summary>
        /// 消息发送方
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// 消息发送包括的对象：***为广播类型
        /// </summary>
        public string[] Receiver { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes { get; set; }
        #endregion
    }
}
