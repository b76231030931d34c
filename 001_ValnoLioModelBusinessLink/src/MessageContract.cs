/*
 * Describes link messages. IMessage carries routing data: sub-type, priority, sender, receivers
 * and retry count. ILinkMessage adds a contract-type name and a raw byte payload.
 * MessageAvailableHandler is the matching delivery callback.
 */
namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// 消息优先级枚举
    /// </summary>
    public enum MessagePriority
    {
        /// <summary>
        /// Normal is 0, so it is the default value. High is 1 and Low is 2, so numeric order does
        /// not follow urgency.
        /// </summary>
        Normal = 0,
        High,
        Low,
    }

    public delegate void MessageAvailableHandler(string messageContractType, object message, string subType);

    /// <summary>
    /// 消息系统消息接口
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// 子消息类型
        /// </summary>
        string subType { get; }
        /// <summary>
        /// 消息优先级
        /// </summary>
        MessagePriority Priority { get; }
        /// <summary>
        /// 发送者
        /// </summary>
        string Sender { get; set; }
        /// <summary>
        /// 接受者
        /// </summary>
        string[] Receiver { get; set; }
        int RetryTimes { get; set; }
    }
    
   

    /// <summary>
    /// 实际链路消息系统消息协议接口
    /// </summary>
    public interface ILinkMessage : IMessage
    {
        string MessageContractType { get; }
        byte[] MessageContent { get; set; }
    }
}
