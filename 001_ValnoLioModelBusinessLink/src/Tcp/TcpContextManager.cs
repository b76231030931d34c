/*
 * Keeps the process-wide pool of live TCP connections, keyed by each TcpContext's GUID and fed
 * both by accepted connections and by outbound ones. InsertContext and RemoveContextKey change the
 * pool under a lock on the dictionary, keep the node cache's connection ids in step and raise
 * ConnectCountChanged; GetTcpContextClone hands out array snapshots so callers can iterate without
 * holding that lock. A timer started by the private constructor fires every TcpHeartInterval
 * milliseconds and writes a cached synchro message to each writable context. DealSocketException
 * then maps the resulting socket error code to removal, reconnection or unregistration of the
 * node. ConnectRemoteNode opens outbound connections one at a time, blocking on connectDone until
 * ConnectCallback has wrapped and pooled the socket or the timeout passes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;
using System.Threading;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Model.Business.Link.Tcp
{
    /// <summary>
    /// TcpContext管理器
    /// </summary>
    public class TcpContextManager
    {
        /// <summary>
        /// Created eagerly with the type, so the heartbeat timer starts running as soon as the
        /// manager is first touched.
        /// </summary>
        private static readonly TcpContextManager instance = new TcpContextManager();
        /// <summary>
        /// Backing delegate for ConnectCountChanged, invoked with the current pool size.
        /// </summary>
        private event SimpleIntDelegate connectCountChanged;
        public event SimpleIntDelegate ConnectCountChanged
        {
            add { connectCountChanged += value; }
            remove { connectCountChanged -= value; }
        }
        /// <summary>
        /// Tcp连接池对象
        /// </summary>
        private Dictionary<string, TcpContext> tcpContextCache = new Dictionary<string, TcpContext>();
        /// <summary>
        /// Tcp连接池对象,副本
        /// </summary>
        private Dictionary<string, TcpContext> tcpContextCacheClone = new Dictionary<string, TcpContext>();

        /// <summary>
        /// 测试连接时间通知授保持字节
        /// </summary>
        private byte[] synchroMessageByte = null;
        /// <summary>
        /// 接收数据的缓存大小
        /// </summary>
        private int receiverBufferSize = LinkConfig.ReceiveBufferSize;
        /// <summary>
        /// Tcp端口
        /// </summary>
        private int tcpPort = LinkConfig.TcpPort;
        /// <summary>
        /// 监视Tcp连接池是否存在连接
        /// </summary>
        private Timer monitorTimer;
        /// <summary>
        /// 监视Tcp连接池是否存在连接 时间间隔
        /// </summary>
        private int tcpHeartInterval = LinkConfig.TcpHeartInterval;
        /// <summary>
        /// 连接完成事件
        /// </summary>
        private ManualResetEvent connectDone = new ManualResetEvent(false);
        /// <summary>
        /// 日志
        /// </summary>
        private ILogger logger = LinkLog.Logger;

        /// <summary>
        /// 初始化
        /// </summary>
        private TcpContextManager()
        {
            // The first tick comes after one interval and ticks repeat at the same period on
            // thread-pool threads; a tick that takes longer than the interval can overlap the next
            // one.
            monitorTimer = new Timer(new TimerCallback(MonitorTcpCallback), null, tcpHeartInterval , tcpHeartInterval);
        }
        public static TcpContextManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Read without taking the dictionary lock.
        /// </summary>
        public int ConnectCount
        {
            get
            {
                return tcpContextCache.Count;
            }
        }
        /// <summary>
        /// Serialized once on first use and reused for every heartbeat write afterwards.
        /// </summary>
        private byte[] SynchroMessageByte
        {
            get
            {
                if (synchroMessageByte == null)
                {
                    SynchroMessage sm = new SynchroMessage();
                    sm.MessageContractType = "SynchroMessage";
                    sm.Priority = MessagePriority.Low;
                    NetMessage msg = NetMessageHelper.PopulateNetMessage(sm);
                    synchroMessageByte = msg.ToStream();
                }
                return synchroMessageByte;
            }

        }
        /// <summary>
        /// 定时回调验证Tcp是否正在链接
        /// </summary>
        /// <param name="state"></param>
        private void MonitorTcpCallback(object state)
        {
            // An empty pool skips the tick entirely.
            if (tcpContextCache.Count == 0)
                return;
            try
            {
                TcpContext[] tcList = GetTcpContextClone();
                if (tcList != null && tcList.Length > 0)
                {
                    foreach (TcpContext tc in tcList)
                    {
                        // Only contexts that are not disposed and still writable are probed; the
                        // rest are taken out of the pool.
                        if (tc != null && !tc.IsDispose && tc.CanWrite)
                        {
                            // The code is overwritten on every tick, so a successful probe resets
                            // any earlier nonzero code to 0.
                            tc.ErrorCode = ValidateTcpContext(tc);
                            DealSocketException(tc);
                        }
                        else
                        {
                            RemoveContextKey(tc.Key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("监视Tcp池Timer回调出错", e);
            }
        }

        /// <summary>
        /// 处理Socket异常
        /// </summary>
        /// <param name="tcpContext"></param>
        private void DealSocketException(TcpContext tcpContext)
        {
            // Zero falls through to the default branch and does nothing, since that branch acts
            // only on positive codes.
            switch (tcpContext.ErrorCode)
            {
                case 10053://你主机中的软件放弃了一个已建立的连接
                    // The node loses this connection id and the context is disposed and removed
                    // from the pool.
                    NodeManage.NodeCache.Instance.RemoveNodeConnecID(tcpContext.Key);
                    RemoveContextKey(tcpContext.Key);
                    logger.Error(string.Format("Tcp管理器检测到 远程IP为{2} 编号:{0} 你主机中的软件放弃了一个已建立的连接,socket错误码：{1},移除TcpContext", tcpContext.Key.ToString(), 10053.ToString(),tcpContext.RemoteIP));

                    // Only outbound contexts are replaced, with a single new connection; this
                    // blocks the timer thread for up to ConnectTimeout.
                    if (tcpContext.ContextType == TcpContextType.Client)
                    {
                        ConnectRemoteNode(tcpContext.RemoteIP, false);
                        logger.Error(string.Format("Tcp管理器检测到 远程IP为{2} 编号:{0} 你主机中的软件放弃了一个已建立的连接,socket错误码：{1},重新连接TcpContext", tcpContext.Key.ToString(), 10053.ToString(), tcpContext.RemoteIP));
                    }
                    break;
                case 10054://主机强迫关闭了一个已建立的连接（远端主机失去连接）
                    // These codes unregister the node's IP in the node cache and remove the context
                    // from this pool.
                    NodeManage.NodeCache.Instance.UnregisteRemoteIP(tcpContext.RemoteIP);
                    RemoveContextKey(tcpContext.Key);
                    logger.Error(string.Format("Tcp管理器检测到 远程IP{0}主机强迫关闭了一个现有的连接,socket错误码：{1},,注销节点", tcpContext.RemoteIP, 10054.ToString()));
                    break;
                case 10064://主动断开连接
                    NodeManage.NodeCache.Instance.UnregisteRemoteIP(tcpContext.RemoteIP);
                    RemoveContextKey(tcpContext.Key);
                    logger.Error(string.Format("Tcp管理器检测到 远程IP{0}主动断开连接,socket错误码：{1},注销节点", tcpContext.RemoteIP, 10064.ToString()));
                    break;
                case 10060://主动方网络断开，等待被动方响应超时
                    NodeManage.NodeCache.Instance.UnregisteRemoteIP(tcpContext.RemoteIP);
                    RemoveContextKey(tcpContext.Key);
                    logger.Error(string.Format("Tcp管理器检测到 远程IP{0}由于连接方在一段时间后没有正确答复或连接的主机没有反应，连接尝试失败，socket错误码：{1},注销节点", tcpContext.RemoteIP, 10060.ToString()));
  
                    break;
                case 10065://目标主机无法到达
                    NodeManage.NodeCache.Instance.UnregisteRemoteIP(tcpContext.RemoteIP);
                    RemoveContextKey(tcpContext.Key);
                    logger.Error(string.Format("Tcp管理器检测到 远程IP{0}无法连接,socket错误码：{1},注销节点", tcpContext.RemoteIP, 10065.ToString()));
                    break;
                default:
                    // Any other positive code removes the context from the pool first, then the
                    // node's connection id.
                    if (tcpContext.ErrorCode > 0)
                    {
                        RemoveContextKey(tcpContext.Key);
                        NodeManage.NodeCache.Instance.RemoveNodeConnecID(tcpContext.Key);
                        logger.Error(string.Format("Tcp管理器检测到 编号:{0} TcpContext出现异常,socket错误码：{1},移除TcpContext", tcpContext.Key.ToString(), tcpContext.ErrorCode.ToString()));
                    }
                    break;
            }

        }
        /// <summary>
        /// 验证连接字符串背后的Tcp连接是否存在
        /// </summary>
        /// <param name="_tcpContext">连接字符串</param>
        /// <returns>连接是否存在</returns>
        public int ValidateTcpContext(TcpContext _tcpContext)
        {
            NodeManage.NodeInfo nodeInfo = NodeManage.NodeCache.Instance.GetNodeByIP(_tcpContext.RemoteIP);
            if (nodeInfo == null)
                return 0;
            int errorCode = 0;
            try
            {
                // A context flagged as sending is not probed and counts as healthy for this tick.
                if (!_tcpContext.IsDataSending)
                {
                    _tcpContext.Write(SynchroMessageByte, 0, SynchroMessageByte.Length);
                }
            }
            catch (Exception e)
            {
                SocketException se = e.InnerException as SocketException;
                if (se != null)
                {
                    logger.Error(string.Format("消息总线向节点{0}发送Tcp同步消息出错:{1}，Socket错误码{2}",_tcpContext.RemoteIP,se.Message,se.ErrorCode));
                    errorCode = se.ErrorCode;
                }
                else
                {
                    logger.Error(string.Format("消息总线向节点{0}发送Tcp同步消息出现异常",_tcpContext.RemoteIP) + e.Message);
                }
            }
            return errorCode;
        }

        /// <summary>
        /// 添加字符串和Tcp连接状态类
        /// </summary>
        /// <param name="context">Tcp连接类</param>
        public void InsertContext(TcpContext context,string nodeName)
        {
            try
            {
                lock (tcpContextCache)
                {
                    tcpContextCache.Add(context.Key, context);
                }
                //记录该Node的连接池对象
                NodeManage.NodeCache.Instance.UpdateNodeConnecID(context.Key, nodeName);
                // Fires only after both the pool and the node cache have been updated.
                OnTcpCountChange();
            }
            catch (Exception e)
            {
                logger.Error("添加新的TcpContext出错", e);
            }
        }

        /// <summary>
        /// 移除字符串关联的Tcp连接
        /// </summary>
        /// <param name="key"></param>
        public void RemoveContextKey(string key)
        {
            if (tcpContextCache.ContainsKey(key))
            {
                lock (tcpContextCache)
                {
                    if (tcpContextCache.ContainsKey(key))
                    {
                        TcpContext c = tcpContextCache[key];
                        c.Dispose();
                        tcpContextCache.Remove(key);
                    }
                }
            }
            // Raised even when the key was not present.
            OnTcpCountChange();
        }

        /// <summary>
        /// Returns null and logs a warning when the key is absent; reads the dictionary under the
        /// lock.
        /// </summary>
        public TcpContext GetContextKey(string key)
        {
            TcpContext tc = null;
            try
            {
                lock (tcpContextCache)
                {
                    if (tcpContextCache.ContainsKey(key))
                    {
                        tc = tcpContextCache[key];
                    }
                    else
                    {
                        logger.Warn("从TcpContext缓存副本中获取对象时发现不存在Key：" + key);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("通过TcpConext缓存副本中获取对象时出错", e);

            }
            return tc;
        }


        /// <summary>
        /// Picks the first key, in list order, whose context is neither sending nor disposed; for
        /// ["k1","k2"] with k1 busy sending it returns k2's context, and with none usable it
        /// returns null.
        /// </summary>
        public TcpContext GetContextKey(string[] connectList)
        {
            TcpContext tc = null;
            foreach (string k in connectList)
            {
                TcpContext temp = GetContextKey(k.ToString());
                if (temp != null && !temp.IsDataSending && !temp.IsDispose)
                {
                    tc = temp;
                    break;
                }
            }
            return tc;
        }

        /// <summary>
        /// 获取Tcp集合的副本
        /// </summary>
        /// <returns></returns>
        public TcpContext[] GetTcpContextClone()
        {
            TcpContext[] tcpContextArray = null;
            try
            {
                if (tcpContextCache.Count > 0)
                {
                    lock (tcpContextCache)
                    {
                        tcpContextArray = new TcpContext[tcpContextCache.Count];
                        tcpContextCache.Values.CopyTo(tcpContextArray, 0);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("获取Tcp连接集合副本出错", e);
            }
            return tcpContextArray;
        }

        /// <summary>
        /// 关闭释放管理器
        /// </summary>
        public void Close()
        {
            if (monitorTimer != null)
                monitorTimer.Dispose();
            lock (tcpContextCache)
            {
                foreach (TcpContext tcpClient in tcpContextCache.Values)
                {
                    try
                    {
                        tcpClient.Dispose();
                    }
                    catch(Exception e)
                    {
                        logger.Error("释放TcpContext对象时出错", e);
                    }
                }
                tcpContextCache.Clear();
            }
            OnTcpCountChange();
        }

        /// <summary>
        /// Passes the count read at the moment of the call.
        /// </summary>
        private void OnTcpCountChange()
        {
            if (connectCountChanged != null)
            {
                connectCountChanged(ConnectCount);
            }
        }

        /// <summary>
        /// 连接远程节点
        /// </summary>
        /// <param name="remoteIP"></param>
        public void ConnectRemoteNode(string remoteIP, bool isAll)
        {
            if (remoteIP != null)
            {
                try
                {
                    if (isAll)
                    {
                        //当创建连接是全量时，将会一次创建多个Tcp连接
                        string nodeName = NodeManage.NodeCache.Instance.GetNodeByIP(remoteIP).NodeName;
                        int tcpOpenCount = LinkConfig.SocketDefaultCount;
                        for (int i = 0; i < tcpOpenCount; i++)
                        {
                            TcpClient tc = new TcpClient();
                            // Reset before each attempt so that the wait below is released by this
                            // attempt's callback.
                            connectDone.Reset();
                            tc.BeginConnect(IPAddress.Parse(remoteIP), tcpPort, new AsyncCallback(ConnectCallback), tc);
                            // A timeout is only logged; the connect is not cancelled, so its
                            // callback may still pool the socket later.
                            if (!connectDone.WaitOne(LinkConfig.ConnectTimeout, false))
                            {
                                logger.Warn(string.Format("向IP：{0}创建连接时，出现超时现象，请检查网络", remoteIP));
                            }
                        }
                    }
                    else
                    {
                        TcpClient tc = new TcpClient();
                        connectDone.Reset();
                        tc.BeginConnect(IPAddress.Parse(remoteIP), tcpPort, new AsyncCallback(ConnectCallback), tc);
                        if (!connectDone.WaitOne(LinkConfig.ConnectTimeout, false))
                        {
                            logger.Warn(string.Format("向IP：{0}创建连接时，出现超时现象，请检查网络", remoteIP));
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("连接目标主机{0} 时出现异常",remoteIP), e);
                }
            }
        }
        /// <summary>
        /// 连接远程主机的回调方法
        /// </summary>
        /// <param name="ar"></param>
        private void ConnectCallback(IAsyncResult ar)
        {
            TcpClient client = ar.AsyncState as TcpClient;
            try
            {
                // Throws when the connect failed, which sends control straight to the outer catch.
                client.EndConnect(ar);
                string remoteIP = string.Empty;
                // Socket options come from LinkConfig and are applied before the client is
                // wrapped.
                client.ReceiveBufferSize = LinkConfig.ReceiveBufferSize;
                client.ReceiveTimeout = LinkConfig.ReceiveTimeout;
                client.SendBufferSize = LinkConfig.SendBufferSize;
                client.SendTimeout = LinkConfig.SendTimeout;

                remoteIP = NetHelper.GetAddressByIPEndPoint(client.Client.RemoteEndPoint);
                if (!string.IsNullOrEmpty(remoteIP))
                {
                    var nodeInfo = NodeManage.NodeCache.Instance.GetNodeByIP(remoteIP);
                    // As on the accept path, only peers known to the node cache are pooled.
                    if (nodeInfo != null && client != null)
                    {
                        TcpContext keyContext = null;
                        try
                        {
                            // The same A, B, Subnet tagging as accepted connections, but marked
                            // Client so that a 10053 error in DealSocketException triggers a
                            // reconnect.
                            if (NetHelper.CheckSpecailNetScope(remoteIP, LinkConfig.ANet))
                            {
                                keyContext = new TcpContext(client, receiverBufferSize, remoteIP, NetWorkType.A, TcpContextType.Client);
                            }
                            else if (NetHelper.CheckSpecailNetScope(remoteIP, LinkConfig.BNet))
                            {
                                keyContext = new TcpContext(client, receiverBufferSize, remoteIP, NetWorkType.B, TcpContextType.Client);
                            }
                            else
                            {
                                keyContext = new TcpContext(client, receiverBufferSize, remoteIP, NetWorkType.Subnet, TcpContextType.Client);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error(string.Format("向节点{0} 创建TcpClient出现异常", nodeInfo.NodeName) + e.Message);
                            client.Close();
                        }

                        if (keyContext != null)
                        {
                            this.InsertContext(keyContext, nodeInfo.NodeName);
                            logger.Debug(string.Format("向节点{0} 创建TcpClient并加入Tcp管理器", nodeInfo.NodeName));
                        }
                    }
                    else
                    {
                        logger.Warn(string.Format("创建TcpContext时,发现NodeName为空，RemoteIP为{0}", remoteIP));
                        client.Close();
                    }
                }
                else
                {
                    logger.Warn(string.Format("创建TcpContext时，发现远程IP为空，请检查对方网络连接是否正常"));
                    client.Close();
                }
            }
            catch (Exception e)
            {
                logger.Error("TcpClient连接指定节点的回调出错：" + e.Message);
                if (client != null)
                    client.Close();
            }
            finally
            {
                connectDone.Set();
            }
        }
    }
}
