using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Tcp;
using ValnoLio.Model.Business.Link.DataEntity;

namespace ValnoLio.Model.Business.Link.NodeManage
{
    /// <summary>
    /// 节点缓存管理器
    /// </summary>
    public class NodeCache
    {
        private ILogger logger = LinkLog.Logger;

        /// <summary>
        /// 节点缓存数据发生改变时触发该事件
        /// </summary>
        public event NodeChangeHandler NodeCacheChange;

        /// <summary>
        /// 节点缓存数据发生改变时触发该事件
        /// </summary>
        /// <param name="nodeArray">节点数据</param>
        public delegate void NodeChangeHandler(NodeInfo[] nodeArray);

        private static string hostName = Dns.GetHostName();

        private static Dictionary<string, NodeInfo> nodeCollection = new Dictionary<string, NodeInfo>();

        public static NodeCache Instance
        {
            get { return instance; }
        }

        private static readonly NodeCache instance = new NodeCache();

        /// <summary>
        /// 构造函数
        /// </summary>
        private NodeCache()
        {

        }

        /// <summary>
        /// 通知调用者数据已更新(服务器端)
        /// </summary>
        private void OnNodeCacheChange()
        {
            if (NodeCacheChange != null)
                NodeCacheChange(GetNodeCloneCache());
        }

        #region 对外提供的方法及接口

        /// <summary>
        /// 该节点下线，将该节点下所有连接通通移除并将该节点移出树
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        public void UnregisteNode(string nodeName)
        {
            if (nodeCollection.ContainsKey(nodeName))
            {
                lock (nodeCollection)
                {
                    DisConnectRemoteNode(nodeName);
                    //移除该节点
                    nodeCollection.Remove(nodeName);
                }
            }
            OnNodeCacheChange();
        }

        /// <summary>
        /// 置某IP的状态为下线
        /// </summary>
        /// <param name="remoteIP">节点IP</param>
        public void UnregisteRemoteIP(string remoteIP)
        {
            NodeInfo nodeInfo = GetNodeByIP(remoteIP);
            if (nodeInfo != null)
            {
                UnregisteNode(nodeInfo.NodeName);
            }
        }

        /// <summary>
        /// 注册或激活节点（若节点名称、IP、节点树不一致，将更新信息）
        /// 返回值：true，新节点上线;false,节点已存在
        /// </summary>
        /// <param name="nodeInfo">节点信息</param>
        public bool RegisteOrActiveNode(NodeInfo nodeInfo)
        {
            NodeInfo updatedNodeInfo = null;//被更新的节点信息
            bool isNewNode = true;
            bool nodeIsExist = false;
            List<NetWorkIP> newNodeIPs = new List<NetWorkIP>();
            NodeInfo regeditnodeInfo;
            lock (nodeCollection)
            {
                if (nodeCollection.ContainsKey(nodeInfo.NodeName))
                {
                    #region 将新增节点IP更新到当前节点信息
                    regeditnodeInfo = nodeCollection[nodeInfo.NodeName];
                    updatedNodeInfo = regeditnodeInfo;
                    isNewNode = false;
                    foreach (NetWorkIP key in nodeInfo.NodeIP)
                    {
                        nodeIsExist = false;
                        foreach (NetWorkIP value in regeditnodeInfo.NodeIP)
                        {
                            if (value.Address == key.Address)
                            {
                                nodeIsExist = true;
                                break;
                            }
                        }
                        if (!nodeIsExist)
                        {
                            newNodeIPs.Add(key);
                        }
                    }
                    regeditnodeInfo.NodeIP.AddRange(newNodeIPs);
                    //更新节点类型及节点树
                    regeditnodeInfo.MessageTypes.Clear();
                    regeditnodeInfo.MessageTypes.AddRange(nodeInfo.MessageTypes);
                    regeditnodeInfo.NodeList.Clear();
                    regeditnodeInfo.NodeList.AddRange(nodeInfo.NodeList);
                    #endregion
                }
                //添加新增的节点到集合中
                if (isNewNode)
                {
                    logger.Debug(string.Format("{0} 节点上线", nodeInfo.NodeName));
                    nodeCollection.Add(nodeInfo.NodeName, nodeInfo);
                    OnNodeCacheChange();
                }
                else//对在线节点的新增IP进行连接
                {
                    foreach (NetWorkIP newNodeIP in newNodeIPs)
                    {
                        ConnectRemoteNode(newNodeIP);
                    }
                }
            }

            //更新该节点下的树
            if (nodeInfo.NodeList.Contains(hostName))
            {
                if (updatedNodeInfo != null)
                {
                    if (!updatedNodeInfo.IsConnected)
                    {
                        foreach (NetWorkIP IP in nodeInfo.NodeIP)
                        {
                            ConnectRemoteNode(IP);
                        }
                        updatedNodeInfo.IsConnected = true;
                    }
                }
            }
            return isNewNode;
        }

        /// <summary>
        /// 连接远程节点
        /// </summary>
        /// <param name="netWorkIP">远程节点IP对象</param>
        private void ConnectRemoteNode(NetWorkIP netWorkIP)
        {
            TcpContextManager.Instance.ConnectRemoteNode(netWorkIP.Address, true);
        }

        /// <summary>
        /// 根据connectionID更新节点信息
        /// </summary>
        /// <param name="connectionID">socket连接ID</param>
        /// <param name="nodeName">节点名称</param>
        public void UpdateNodeConnecID(string connectionID, string nodeName)
        {
            NodeInfo updatedNodeInfo;
            if (nodeCollection.ContainsKey(nodeName))
            {
                lock (nodeCollection)
                {
                    if (nodeCollection.ContainsKey(nodeName))
                    {
                        updatedNodeInfo = nodeCollection[nodeName];
                        if (!updatedNodeInfo.ConnectionList.Contains(connectionID))
                        {
                            updatedNodeInfo.AddConnectionID(connectionID);
                        }
                    }
                }
            }
            OnNodeCacheChange();
        }

        /// <summary>
        /// 移除节点连接索引
        /// </summary>
        /// <param name="connectionID"></param>
        public void RemoveNodeConnecID(string connectionID)
        {
            NodeInfo updateNodeInfo = null;//待刷新节点信息
            lock (nodeCollection)
            {
                foreach (NodeInfo nodeInfo in nodeCollection.Values)
                {
                    if (nodeInfo.ConnectionList != null)
                    {
                        if (nodeInfo.ConnectionList.Contains(connectionID))
                        {
                            updateNodeInfo = nodeInfo;
                            nodeInfo.RemoveConnectionID(connectionID);
                        }
                    }
                }
            }
            //移除节点
            if (updateNodeInfo != null && updateNodeInfo.ConnectionList.Count == 0)
            {
                UnregisteNode(updateNodeInfo.NodeName);
                logger.Info(string.Format("{0}所有socket都中断，节点被移除", updateNodeInfo.NodeName));
            }
            OnNodeCacheChange();
        }

        /// <summary>
        /// 清理节点指定节点的连接（实际逻辑中有优化空间，此处不优化代码结构）
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        private void DisConnectRemoteNode(string nodeName)
        {
            //获取节点信息对象
            NodeInfo nodeInfo = GetNodeInfo(nodeName);
            if (nodeInfo != null)
            {
                foreach (string connectionID in nodeInfo.ConnectionList)
                {
                    TcpContextManager.Instance.RemoveContextKey(connectionID.ToString());
                }
                nodeInfo.ClearConnectionID();
            }
            OnNodeCacheChange();
            logger.Debug(string.Format("{0}节点下所有TcpContext被移出", nodeName));
        }
        #endregion

        #region 服务器端的方法

        /// <summary>
        /// 获取节点数据的安全拷贝
        /// </summary>
        /// <returns>节点信息集合</returns>
        public NodeInfo[] GetNodeCloneCache()
        {
            NodeInfo[] nodeClonecollection = null;

            if (nodeCollection.Count > 0)
            {
                lock (nodeCollection)
                {
                    nodeClonecollection = new NodeInfo[nodeCollection.Count];
                    nodeCollection.Values.CopyTo(nodeClonecollection, 0);
                }
            }

            return nodeClonecollection;
        }

        /// <summary>
        /// 获取节点信息对象
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <returns>节点对象</returns>
        public NodeInfo GetNodeInfo(string nodeName)
        {
            NodeInfo nodeInfo = null;
            try
            {
                lock (nodeCollection)
                {
                    if (nodeCollection.ContainsKey(nodeName))
                    {
                        nodeInfo = nodeCollection[nodeName];
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("通过节点名获得节点对象", ex);
            }
            return nodeInfo;
        }

        /// <summary>
        /// 清除节点缓存
        /// </summary>
        public void ClearCache()
        {
            lock (nodeCollection)
            {
                nodeCollection.Clear();
            }
            OnNodeCacheChange();
        }

        /// <summary>
        /// 通过IP获得节点名称
        /// </summary>
        /// <param name="ip">指定IP</param>
        /// <returns>指定IP节点名称</returns>
        public NodeInfo GetNodeByIP(string ip)
        {
            NodeInfo nodeInfo= null;
            NodeInfo[] nodeInfos = GetNodeCloneCache();
            if (nodeInfos != null)
            {
                foreach (NodeInfo NodeInfo in nodeInfos)
                {
                    if (NodeInfo != null)
                    {
                        foreach (NetWorkIP networkIP in NodeInfo.NodeIP)
                        {
                            if (networkIP.Address.Equals(ip))
                            {
                                nodeInfo = NodeInfo;
                                break;
                            }
                        }
                    }
                }
            }

            return nodeInfo;
        }
        #endregion
    }
}
