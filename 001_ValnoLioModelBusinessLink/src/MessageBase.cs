using System.Runtime.Serialization;

namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// 抽象的信息基类
    /// </summary>
    [DataContract(Namespace = "http://ValnoLio.Model.Link.Message")]
    public abstract class MessageBase : IMessage
    {
        #region Implementation of IMessage
        private string subType_;
        [DataMember]
        public string subType
        {
            get
            {
                return subType_;
            }
            set
            {
                subType_ = value;
            }
        }

        private MessagePriority priority_;
        [DataMember]
        public virtual MessagePriority Priority
        {
            get
            {
                return priority_;
            }
            set
            {
                priority_ = value;
            }
        }

        private string sender_;
        [DataMember]
        public virtual string Sender
        {
            get
            {
                return sender_;
            }
            set
            {
                sender_ = value;
            }
        }


        private string[] receiver_;
        [DataMember]
        public virtual string[] Receiver
        {
            get
            {
                return receiver_;
            }
            set
            {
                receiver_ = value;
            }
        }

        private int retryTimes_;
        [DataMember]
        public int RetryTimes
        {
            get
            {
                return retryTimes_;
            }
            set
            {
                retryTimes_ = value;
            }
        }
        #endregion
    }
}
