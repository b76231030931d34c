using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.DataEntity;
using System.ComponentModel;

namespace ValnoLio.Model.Business.Link.NodeManage
{
    /// <summary>
    /// 表示节点信息
    /// </summary>
    [Serializable] //表示该类可序列化
    public class NodeInfo : BaseSerializeContract,INotifyPropertyChanged
    {
        private string nodeName;//节点名称
        private bool isConnected=false ;//全网内容是否已向该节点推送
        private List<NetWorkIP> nodeIP=new List<NetWorkIP>();//节点IP地址
        private List<string> messageTypes = new List<string>();//节点消息类型
        private List<string> connectionList = new List<string>();
        private List<string> nodeList = new List<string>();
        private int connectionCount;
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
                this.nodeName = value;
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        /// <summary>
        /// 节点IP集合
        /// </summary>
        public List<NetWorkIP> NodeIP
        {
            get
            {
                return nodeIP;
            }
            set
            {
                this.nodeIP = value;
            }
        }

        /// <summary>
        /// 节点消息类型集合
        /// </summary>
        public List<string> MessageTypes
        {
            get
            {
                return messageTypes;
            }
            set
            {
                this.messageTypes = value;
            }
        }

        public List<string> ConnectionList
        {
            get { return connectionList; }
            set { connectionList = value; }
        }

        public List<string> NodeList
        {
            get { return nodeList; }
            set { nodeList = value; }
        }

        public void AddConnectionID(string connectionID)
        {
            lock (ConnectionList)
            {
                ConnectionList.Add(connectionID);
            }
            OnConnectionChange();
        }

        public void RemoveConnectionID(string connectionID)
        {
            lock (ConnectionList)
            {
                ConnectionList.Remove(connectionID);
            }
            OnConnectionChange();
        }

        public void ClearConnectionID()
        {
            lock (ConnectionList)
            {
                ConnectionList.Clear();
            }
            OnConnectionChange();
        }

        private void OnConnectionChange()
        {
            lock (ConnectionList)
            {
                this.ConnectionCount = ConnectionList.Count;
            }
        }

        public int ConnectionCount
        {
            get { return connectionCount; }
            set
            {
                if (connectionCount != value)
                {
                    connectionCount = value;
                    OnPropertyChanged("ConnectionCount");
                }
            }
        }
        /// <summary>
        /// 上线节点当前的连接集合合辑
        /// </summary>
        public string[] CloneConnectionList
        {
            get
            {
                string[] arr = null;
                lock (connectionList)
                {
                    arr = new string[connectionList.Count];
                    connectionList.CopyTo(arr, 0);
                }
                return arr;
            }
        }

        /// <summary>
        /// 属性值发生改变时触发该事件
        /// </summary>
        [field: NonSerialized]
        public virtual event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
