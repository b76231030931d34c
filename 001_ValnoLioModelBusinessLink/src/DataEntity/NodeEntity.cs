using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    /// <summary>
    /// 节点信息实体
    /// </summary>
    [Serializable]
    public class NodeEntity : INotifyPropertyChanged
    {
        private string nodeName;
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName
        {
            get
            {
                return nodeName;
            }
            set
            {
                nodeName = value;
            }
        }

        private List<NetWorkIP> nodeIP = new List<NetWorkIP>();
        /// <summary>
        /// 节点IP
        /// </summary>
        public List<NetWorkIP> NodeIP
        {
            get
            {
                return nodeIP;
            }
            set
            {
                nodeIP = value;
            }
        }

        private List<string> messageTypes = new List<string>();
        /// <summary>
        /// 该节点接收的消息类型
        /// </summary>
        public List<string> MessageTypes
        {
            get
            {
                return messageTypes;
            }
            set
            {
                messageTypes = value;
            }
        }

        private List<string> connectionList = new List<string>();
        /// <summary>
        /// 连接的节点
        /// </summary>
        public List<string> ConnectionList
        {
            get
            {
                return connectionList;
            }
            set
            {
                connectionList = value;
            }
        }
            
        /// <summary>
        /// 连接数量
        /// </summary>
        private int connectionCount ;
        public int ConnectionCount
        {
            get
            {
                return connectionCount;
            }
            set
            {
                if (this.connectionCount != value)
                {
                    this.connectionCount = value;
                    OnPropertyChanged("ConnectionCount");
                }
            }
        }
        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
