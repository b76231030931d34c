using System;
using System.Runtime.Serialization;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    /// <summary>
    /// 系统消息，如果要作为系统消息类型的基类，必须要继承这个类，并在消息的前面加上SystemMessage
    /// </summary>
	[Serializable]
	public class SystemsMessage : MessageBase
	{
        /// <summary>
        /// 消息的后处理
        /// </summary>
        public virtual void DisposalMessage()
        {
        }
	}
    /// <summary>
    /// 节点上下线消息
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://ValnoLio.Model.Link.SystemMessage", Name = "NodeStateMessage")]
    public class NodeStateMessage : SystemsMessage
    {
        private bool state;
        /// <summary>
        /// 上线（true）/下线(false)
        /// </summary>
        [DataMember]
        public bool State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        /// <summary>
        /// 节点名称
        /// </summary>
        [DataMember]
        public string NodeName { get; set; }
    }
}
