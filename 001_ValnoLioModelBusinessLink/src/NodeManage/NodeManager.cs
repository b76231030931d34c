/*
 * Announces this host on a UDP message bus and tracks the other nodes it hears from. Two
 * background threads run for the object's life. One broadcasts a heartbeat carrying the local node
 * info every configured interval. The other receives datagrams on the bus port, validates and
 * deserializes them, and turns online, offline and heartbeat packets into NodeCache updates,
 * NodeOnlineChecker refreshes and events. Both threads idle until Start sends an online message
 * and clears the stop flag; Stop sends an offline message and closes both sockets, which ends the
 * threads. The message objects, headers, local node info and lock are static, so all instances
 * share them.
 */
using System;
using System.Net;
using ValnoLio.Frameworks.Logger;
using System.Net.Sockets;
using System.Threading;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Model.Business.Link.DataEntity;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.Cache;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link.NodeManage {
    /// <summary>
    /// 消息总线节点管理(节点在线、节点下线、网络异常提示、节点离线监控，节点信息管理)
    /// </summary>
    public class NodeManager {
        /// <summary>
        /// 节点管理委托事件
        /// </summary>
        /// <param name="nodeInfo"></param>
        public delegate void NodeDelegateHandler(NodeInfo nodeInfo);

        /// <summary>
        /// 节点管理异常委托事件
        /// </summary>
        /// <param name="message"></param>
        /// <param name="time"></param>
        public delegate void NodeManagerExceptionHandler(String message, DateTime time);

        /// <summary>
        /// 节点上线事件
        /// </summary>
        public event NodeDelegateHandler NodeOnline;

        /// <summary>
        /// 节点下线事件
        /// </summary>
        public event NodeDelegateHandler NodeOffline;

        /// <summary>
        /// 节点心跳事件
        /// </summary>
        public event NodeDelegateHandler NodeHeart;

        /// <summary>
        /// 节点超时事件
        /// </summary>
        public event SimpleStrDelegate NodeTimeout;

        /// <summary>
        /// 节点管理异常事件
        /// </summary>
        public event NodeManagerExceptionHandler NodeManagerException;

        /// <summary>
        /// UDP广播端口
        /// </summary>
        private int UdpPort = LinkConfig.UdpPort;

        /// <summary>
        /// 消息总线心跳包的发送间隔时间
        /// </summary>
        private int udpHeartInterval = LinkConfig.UdpHeartInterval;

        /// <summary>
        /// 发送心跳线程
        /// </summary>
        private Thread SendHeartThread;

        /// <summary>
        /// 接收心跳线程
        /// </summary>
        private Thread ReceiveHeartThread;

        /// <summary>
        /// 服务端UDP监听
        /// </summary>
        private UdpClient UdpServerInstance;

        /// <summary>
        /// UDP客户端发送
        /// </summary>
        private UdpClient UdpClientInstance;

        /// <summary>
        /// 消息总线日志记录器
        /// </summary>
        private ILogger logger = LinkLog.Logger;

        /// <summary>
        /// 节点管理下线检查
        /// </summary>
        private NodeOnlineChecker onlineChecker;

        /// <summary>
        /// 当前主机名
        /// </summary>
        private static String hostName;

        /// <summary>
        /// A网的IP地址
        /// </summary>
        private IPAddress aNetAddress = IPAddress.None;

        /// <summary>
        /// A网IP
        /// </summary>
        public IPAddress ANetAddress {
            // Parses LinkConfig.ANet on every read and stores the result in aNetAddress; an empty
            // or malformed setting returns null, and every sender then skips the A network.
            get {
                Boolean ok = IPAddress.TryParse(LinkConfig.ANet, out aNetAddress);
                if(ok) {
                    return aNetAddress;
                }
                else return null;
            }
        }

        /// <summary>
        /// B网的IP地址
        /// </summary>
        private IPAddress bNetAddress;

        /// <summary>
        /// B网IP地址
        /// </summary>
        public IPAddress BNetAddress {
            // Same as ANetAddress but for LinkConfig.BNet: null when the setting does not parse,
            // so the B target is skipped.
            get {
                Boolean ok = IPAddress.TryParse(LinkConfig.BNet, out bNetAddress);
                if(ok) {
                    return bNetAddress;
                }
                else return null;
            }
        }

        /// <summary>
        /// 心跳消息
        /// </summary>
        private static NetMessage heartMessage;

        /// <summary>
        /// 消息总线心跳消息
        /// </summary>
        public NetMessage HeartMessage {
            // The first read builds the cached heartbeat from the shared nodeInfo with this host's
            // name. Later reads reuse that object but refresh the message type list, the body
            // length and the serialized body, so a type registered since the last send is
            // advertised. Each send reads this property twice (for ToStream and for Length), so
            // the body is rebuilt on each read.
            get {
                if(heartMessage == null) {
                    nodeInfo.NodeName = hostName;
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    heart_header.DataType = DataTypeEnum.NodeHeart;
                    // The body length is taken from the same node info that is serialized next; a
                    // receiver rejects any datagram whose header length plus this value exceeds
                    // the bytes it got.
                    heart_header.MessageBodyLength = nodeInfo.GetStreamLength();

                    // The cached object is static, so every NodeManager in the process shares and
                    // rewrites it.
                    heartMessage = new NetMessage(heart_header, nodeInfo.ToStream());
                }
                else {
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    heart_header.MessageBodyLength = nodeInfo.GetStreamLength();
                    heart_header.DataType = DataTypeEnum.NodeHeart;
                    heartMessage.Header = heart_header;
                    heartMessage.Body = nodeInfo.ToStream();
                }
                return heartMessage; //缓存消息对象
            }
        }

        /// <summary>
        /// 上线消息
        /// </summary>
        private static NetMessage onlineMessage;

        /// <summary>
        /// 消息总线上线消息
        /// </summary>
        public NetMessage OnlineMessage {
            // Built and refreshed like HeartMessage, but with the online header; receivers answer
            // it through NodeConnect.
            get {
                if(onlineMessage == null) {
                    nodeInfo.NodeName = hostName;
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    online_header.DataType = DataTypeEnum.NodeOnline;
                    online_header.MessageBodyLength = nodeInfo.GetStreamLength();

                    onlineMessage = new NetMessage(online_header, nodeInfo.ToStream());
                }
                else {
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    online_header.MessageBodyLength = nodeInfo.GetStreamLength();
                    online_header.DataType = DataTypeEnum.NodeOnline;
                    onlineMessage.Header = online_header;
                    onlineMessage.Body = nodeInfo.ToStream();
                }
                return onlineMessage; //缓存消息对象
            }
        }

        /// <summary>
        /// 下线消息
        /// </summary>
        private static NetMessage offlineMessage;

        /// <summary>
        /// 消息总线离线消息
        /// </summary>
        public NetMessage OfflineMessage {
            // Built and refreshed like HeartMessage with the offline header; receivers drop the
            // sender from their cache and from their online checker when it arrives.
            get {
                if(offlineMessage == null) {
                    nodeInfo.NodeName = hostName;
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    offline_header.DataType = DataTypeEnum.NodeOffline;
                    offline_header.MessageBodyLength = nodeInfo.GetStreamLength();

                    offlineMessage = new NetMessage(offline_header, nodeInfo.ToStream());
                }
                else {
                    nodeInfo.MessageTypes = MessageTypeCache.Instance.GetMessageTypeList();
                    offline_header.MessageBodyLength = nodeInfo.GetStreamLength();
                    offline_header.DataType = DataTypeEnum.NodeOffline;
                    offlineMessage.Header = offline_header;
                    offlineMessage.Body = nodeInfo.ToStream();
                }
                return offlineMessage; //缓存消息对象
            }
        }

        /// <summary>
        /// 私有锁机制的同步对象
        /// </summary>
        private static Object syncObject = new Object();

        /// <summary>
        /// 是否要停止系统
        /// </summary>
        private Boolean IsGotoStop;

        /// <summary>
        /// 是否销毁系统
        /// </summary>
        private Boolean IsGotoDispose = false;

        /// <summary>
        /// 心跳3类消息头
        /// </summary>
        private static NetMessageHeader heart_header = new NetMessageHeader();
        /// <summary>
        /// Each message kind keeps its own header, so the three cached messages never overwrite one
        /// another's DataType.
        /// </summary>
        private static NetMessageHeader online_header = new NetMessageHeader();
        private static NetMessageHeader offline_header = new NetMessageHeader();

        /// <summary>
        /// 当前节点信息
        /// </summary>
        private static NodeInfo nodeInfo = new NodeInfo();

        /// <summary>
        /// 消息总线节点管理类构造方法
        /// </summary>
        public NodeManager(NodeOnlineChecker onlineChecker) {
            // Start, Stop and AnalyBodyInfo call the checker directly, so a manager that will be
            // started needs a non-null checker.
            this.onlineChecker = onlineChecker;
            // Init binds the listening port immediately, so construction fails with the UdpClient
            // socket error if the port is already taken.
            Init();
        }

        /// <summary>
        /// 消息总线初始化
        /// </summary>
        private void Init() {
            // The threads begin in the stopped state and only poll every 500 ms until Start clears
            // IsGotoStop.
            IsGotoStop = true;
            IsGotoDispose = false;
            // The host name goes into every outgoing message and is compared against received
            // ones, so packets naming this host are ignored.
            hostName = Dns.GetHostName(); //初始化主机名称

            // Checker timeouts are routed to NodeTimeOut, which evicts the node and raises
            // NodeTimeout.
            if(onlineChecker != null) onlineChecker.NodeTimeOut += new SimpleStrDelegate(OnlineChecker_NodeTimeOut);
            // A change in the registered message types triggers an immediate heartbeat instead of
            // waiting for the next interval.
            MessageTypeCache.Instance.MessageTypeChange += new MessageTypeCache.MessageTypeChangeHandler(Instance_MessageTypeChange);

            if(UdpServerInstance == null) {
                UdpServerInstance = new UdpClient(UdpPort);
            }
            if(UdpClientInstance == null) {
                // The sending client is unbound and broadcast-enabled, so the A, B and configured
                // addresses may be broadcast addresses.
                UdpClientInstance = new UdpClient() { EnableBroadcast = true };
            }

            if(SendHeartThread == null) {
                ThreadStart threadStart = new ThreadStart(DoSendHeart);
                SendHeartThread = new Thread(threadStart);
                // Background threads do not keep the process alive if Stop is never called.
                SendHeartThread.IsBackground = true;
                SendHeartThread.Start();
            }
            if(ReceiveHeartThread == null) {
                ThreadStart threadStart = new ThreadStart(DoReceiverHeart);
                ReceiveHeartThread = new Thread(threadStart);
                ReceiveHeartThread.IsBackground = true;
                ReceiveHeartThread.Start();
            }
        }

        /// <summary>
        /// Runs on whichever thread raised the change; taking syncObject keeps this send from
        /// interleaving with the heartbeat thread's use of the same shared message objects.
        /// </summary>
        private void Instance_MessageTypeChange(System.Collections.Generic.List<string> messageTypes) {
            lock(syncObject) {
                SendHeartMessage();
            }
        }

        /// <summary>
        /// 节点超时下线委托方法
        /// </summary>
        private void OnlineChecker_NodeTimeOut(String nodeName) {
            // Adapter between the checker's string event and NodeTimeOut.
            NodeTimeOut(nodeName);
        }

        /// <summary>
        /// 发送心跳包线程
        /// </summary>
        private void DoSendHeart() {
            // The loop ends only once IsGotoDispose is set by Stop; Start resets the flag and
            // starts a new thread if this one has already exited.
            while(!IsGotoDispose) {
                // While stopped the thread polls twice a second rather than exiting, so Start can
                // resume a thread that is still alive.
                if(IsGotoStop) {
                    Thread.Sleep(500);
                }
                else {
                    try {
                        lock(syncObject) {
                            SendHeartMessage();
                        }
                    }
                    catch(Exception ex) {
                        // Errors are logged and the loop continues, so one failed cycle does not
                        // end the heartbeats.
                        logger.Error("节点发送心跳时出错:", ex);
                    }
                    // The pause is in milliseconds; with an interval of 1000, a heartbeat leaves
                    // about once per second plus the time the sends take.
                    Thread.Sleep(udpHeartInterval);
                }
            }
        }

        /// <summary>
        /// 接收UDP广播
        /// </summary>
        private void DoReceiverHeart() {
            // Same lifetime rules as DoSendHeart. Once Stop closes the socket, the blocked Receive
            // fails, the catch logs it, and the loop condition ends the thread.
            while(!IsGotoDispose) {
                if(IsGotoStop) {
                    Thread.Sleep(500);
                }
                else {
                    try {
                        IPEndPoint ipe = new IPEndPoint(IPAddress.Any, 0);
                        // Blocks until a datagram arrives; ipe is overwritten with the sender's
                        // address and port.
                        byte[] bBuffer = UdpServerInstance.Receive(ref ipe);
                        if(ipe != null) {
                            // Datagrams too short to hold a header are rejected before the header
                            // is parsed.
                            if(bBuffer.Length < NetMessageHelper.MessageHeaderLength) {
                                logger.Error("收到错误的心跳数据,消息头小于指定长度");
                                continue;
                            }

                            NetMessageHeader header = NetMessageHelper.ParseMessageHeader(bBuffer, 0);
                            // The declared body must fit inside the datagram and the header token
                            // must validate. For example, with a body length of 100, anything
                            // shorter than the header length plus 100 bytes is dropped.
                            if(NetMessageHelper.MessageHeaderLength + header.MessageBodyLength > bBuffer.Length || !NetMessageHelper.ValidateMessageToken(header)) {
                                logger.Error(String.Format("从{0}收到错误的心跳数据：消息长度错或者验证消息头时出错！", ipe.Address.ToString()));
                                continue;
                            }
                        
                            byte[] bMessage = null;
                            // A zero body length leaves bMessage null, and the datagram is skipped
                            // without further processing.
                            if(header.MessageBodyLength > 0) {
                                bMessage = new byte[header.MessageBodyLength];
                                // Only the declared body bytes are copied; any trailing bytes
                                // beyond them are ignored.
                                for(int i = 0; i < bMessage.Length; i++) {
                                    bMessage[i] = bBuffer[NetMessageHelper.MessageHeaderLength + i];//消息体复制
                                }
                            }
                            if(bMessage != null) {
                                NodeInfo bodyInfo = null;
                                // A body that fails to deserialize leaves bodyInfo null; the error
                                // is logged and the packet is skipped.
                                try {
                                    //心跳报文只允许节点信息(NodeInfo)及其携带的类型
                                    bodyInfo = (NodeInfo)SerializeHelper.DeserializeBytes(bMessage, 0, header.MessageBodyLength, FormatterType.Binary, new LinkSerializationBinder(typeof(NodeInfo), typeof(NetWorkIP), typeof(NetWorkType),
                                        typeof(System.Collections.Generic.List<NetWorkIP>), typeof(System.Collections.Generic.List<string>)));
                                }
                                catch(Exception ex) {
                                    logger.Error(String.Format("从{0}收到心跳数据，序列化消息主体时出错", ipe.Address.ToString()), ex);
                                }

                                if(bodyInfo != null) {
                                    AnalyBodyInfo(bodyInfo, ipe, header);
                                }
                            }
                        }
                    }
                    catch(Exception e) {
                        logger.Error("消息总线接收心跳数据时出错", e);
                    }
                    // A 1 ms pause follows each processed or failed datagram; rejected ones bypass
                    // it through continue.
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// 分析消息体内容
        /// </summary>
        /// <param name="remoteIPE"></param>
        private void AnalyBodyInfo(NodeInfo bodyInfo, IPEndPoint remoteIPE, NetMessageHeader header) {
            // Tags the sender's address with the network it belongs to, checking the A scope
            // first, then B, and falling back to Subnet. The address is appended to the received
            // node's NodeIP, so the cache learns how to reach it. Every branch sets ok, so it
            // never blocks the dispatch below.
            Boolean ok = false;
            if (NetHelper.CheckSpecailNetScope(remoteIPE.Address.ToString(), ValnoLio.Model.Business.Link.Commons.LinkConfig.ANet))
            {
                            bodyInfo.NodeIP.Add(new NetWorkIP(NetWorkType.A,remoteIPE.Address.ToString()));
                    ok = true;
            }
            else if (NetHelper.CheckSpecailNetScope(remoteIPE.Address.ToString(),ValnoLio.Model.Business.Link.Commons.LinkConfig.BNet))
            {
                  bodyInfo.NodeIP.Add(new NetWorkIP(NetWorkType.B,remoteIPE.Address.ToString()));
                   ok = true;
            }
            else
            {
                    bodyInfo.NodeIP.Add(new NetWorkIP(NetWorkType.Subnet,remoteIPE.Address.ToString()));
                 ok = true;
            }
            try
            {
                // Packets naming this host are ignored, so the node never registers itself.
                if (bodyInfo.NodeName != hostName && ok)
                {
                    // nodeInfo.NodeList belongs to the shared local node info and is guarded by
                    // the same lock the senders hold while serializing it; a name already present
                    // is not added again.
                    lock (syncObject)
                    {
                        if (!nodeInfo.NodeList.Contains(bodyInfo.NodeName))
                        {
                            nodeInfo.NodeList.Add(bodyInfo.NodeName);
                        }
                    }
                    // The data type chooses one handler. Online and heartbeat packets refresh the
                    // checker's last-seen time, while offline packets unregister the node from the
                    // checker so it will not time out later.
                    if (header.DataType == DataTypeEnum.NodeOnline)
                    {
                        NodeConnect(bodyInfo);
                        onlineChecker.RefreshNodeDateTime(bodyInfo.NodeName);
                    }
                    if (header.DataType == DataTypeEnum.NodeOffline)
                    {
                        NodeDisconnect(bodyInfo);
                        //从NodeOnlineChecker中注销节点
                        onlineChecker.UnregisterNode(bodyInfo.NodeName);
                    }
                    if (header.DataType == DataTypeEnum.NodeHeart)
                    {
                        NodeHeartConnect(bodyInfo);
                        //节点检查器进行节点心跳时间刷新
                        onlineChecker.RefreshNodeDateTime(bodyInfo.NodeName);
                    }
                }
            }
            catch(Exception ex) {
                // Exceptions from the handlers or from event subscribers are logged here and do
                // not stop the receive thread.
                logger.Error("消息总线接收心跳后，分析消息主体时出错", ex);
            }
        }

        /// <summary>
        /// 启动节点管理
        /// </summary>
        public void Start() {
            // Stop nulls both clients, so a restart recreates them before sending.
            if(UdpServerInstance == null) {
                UdpServerInstance = new UdpClient(UdpPort);
            }
            if(UdpClientInstance == null) {
                UdpClientInstance = new UdpClient() { EnableBroadcast = true };
            }
            lock(syncObject) {
                // The online message goes out before IsGotoStop is cleared, so peers receive it
                // before the first heartbeat.
                SendOnlineMessage();
            }
            IsGotoStop = false;
            // Clearing IsGotoDispose before the IsAlive checks lets a thread that has not yet left
            // its loop keep running instead of being started twice.
            IsGotoDispose = false;
            if(SendHeartThread == null || !SendHeartThread.IsAlive) {
                SendHeartThread = new Thread(new ThreadStart(DoSendHeart));
                SendHeartThread.IsBackground = true;
                SendHeartThread.Start();
            }
            if(ReceiveHeartThread == null || !ReceiveHeartThread.IsAlive) {
                ReceiveHeartThread = new Thread(new ThreadStart(DoReceiverHeart));
                ReceiveHeartThread.IsBackground = true;
                ReceiveHeartThread.Start();
            }
            // Timeout checking starts after the threads; its timeouts arrive through
            // OnlineChecker_NodeTimeOut.
            onlineChecker.Start();
            logger.Info("节点管理启动成功");
        }

        /// <summary>
        /// 停止节点管理
        /// </summary>
        public void Stop() {
            // Both flags are set first, so the loops stop sending and receiving and exit at their
            // next check.
            IsGotoStop = true;
            IsGotoDispose = true;
            onlineChecker.Stop();
            // The offline message goes out before the clients are closed below, because it sends
            // through UdpClientInstance.
            lock(syncObject) {
                SendOfflineMessage();
            }
            if(UdpServerInstance != null) {
                // Closing the listener also breaks the receive thread out of its blocking Receive.
                UdpServerInstance.Close();
                UdpServerInstance = null;
            }
            if(UdpClientInstance != null) {
                UdpClientInstance.Close();
                UdpClientInstance = null;
            }
            logger.Info("节点管理停止");
        }

        /// <summary>
        /// 发送已上线状态消息的数据包
        /// </summary>
        private void SendOnlineMessage() {
            // Sends to A, then B, then each configured extra address. Each target has its own try
            // block, so one failing target does not prevent sends to the rest.
            if(OnlineMessage != null) {
                Exception ex;
                if(ANetAddress != null && UdpClientInstance != null) {
                    try {
                        UdpClientInstance.Send(OnlineMessage.ToStream(), OnlineMessage.Length, new IPEndPoint(ANetAddress, UdpPort));
                    }
                    catch(Exception e) {
                        ex = e;
                        // Socket errors raise NodeManagerException with a hint naming the network;
                        // any other error is only logged.
                        if(ex is SocketException) {
                            logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                            OnNodeManageException("A网消息发送异常，请检查网线是否插好", DateTime.Now);
                        }
                        else {
                            logger.Error("消息总线发送Udp心跳数据出错", ex);
                        }
                    }
                }
                if(BNetAddress != null && UdpClientInstance != null) {
                    try {
                        UdpClientInstance.Send(OnlineMessage.ToStream(), OnlineMessage.Length, new IPEndPoint(BNetAddress, UdpPort));
                    }
                    catch(Exception e) {
                        ex = e;
                        if(ex is SocketException) {
                            logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                            OnNodeManageException("B网消息发送异常，请检查网线是否插好", DateTime.Now);
                        }
                        else {
                            logger.Error("消息总线发送Udp心跳数据出错", ex);
                        }
                    }
                }
                // An entry in LinkConfig.Nets that is not a valid IP makes IPAddress.Parse throw.
                // That lands in the catch as a non-socket error, and the loop moves on to the next
                // entry.
                if(LinkConfig.Nets.Count > 0 && UdpClientInstance != null) {
                    foreach(String ip in LinkConfig.Nets) {
                        try {
                            UdpClientInstance.Send(OnlineMessage.ToStream(), OnlineMessage.Length, new IPEndPoint(IPAddress.Parse(ip), UdpPort));
                        }
                        catch(Exception e) {
                            ex = e;
                            if(ex is SocketException) {
                                logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                                OnNodeManageException(ip + " Nets无效 网消息发送异常，请检查网线是否插好", DateTime.Now);
                            }
                            else {
                                logger.Error("消息总线发送Udp心跳数据出错", ex);
                            }
                        }
                        // Short pause between the extra targets.
                        Thread.Sleep(1);
                    }
                }                
            }
        }

        /// <summary>
        /// 发送已离线状态消息的数据包
        /// </summary>
        private void SendOfflineMessage() {
            // Same targets and order as SendOnlineMessage, but failures are only logged and raise
            // no NodeManagerException.
            if(OfflineMessage != null) {
                try {
                    if(ANetAddress != null) UdpClientInstance.Send(OfflineMessage.ToStream(), OfflineMessage.Length, new IPEndPoint(ANetAddress, UdpPort));
                }
                catch(Exception ex) {
                    logger.Error("消息总线发送Udp下线消息出错", ex);
                }
                try {
                    if(BNetAddress != null) UdpClientInstance.Send(OfflineMessage.ToStream(), OfflineMessage.Length, new IPEndPoint(BNetAddress, UdpPort));
                }
                catch(Exception ex) {
                    logger.Error("消息总线发送Udp下线消息出错", ex);
                }
                if(LinkConfig.Nets.Count > 0 && UdpClientInstance != null) {
                    foreach(String ip in LinkConfig.Nets) {
                        try {
                            UdpClientInstance.Send(OfflineMessage.ToStream(), OfflineMessage.Length, new IPEndPoint(IPAddress.Parse(ip) , UdpPort));
                        }
                        catch(Exception ex) {
                            logger.Error("消息总线发送Udp下线消息出错", ex);
                        }
                        Thread.Sleep(1);
                    }
                }
                logger.Debug("消息总线发出下线心跳消息");
            }
        }

        /// <summary>
        /// 发送心跳消息消息的数据包
        /// </summary>
        private void SendHeartMessage() {
            // Called under syncObject from the send thread and from the message-type change
            // handler; targets and error handling match SendOnlineMessage.
            if(HeartMessage != null) {
                Exception ex;
                if(ANetAddress != null) {
                    try {
                        UdpClientInstance.Send(HeartMessage.ToStream(), HeartMessage.Length, new IPEndPoint(ANetAddress, UdpPort));
                    }
                    catch(Exception e) {
                        ex = e;
                        if(ex is SocketException) {
                            logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                            OnNodeManageException("消息发送异常，请检查网线是否插好", DateTime.Now);
                        }
                        else {
                            logger.Error("消息总线发送Udp心跳数据出错", ex);
                        }
                    }
                }
                if(BNetAddress != null) {
                    try {
                        UdpClientInstance.Send(HeartMessage.ToStream(), HeartMessage.Length, new IPEndPoint(BNetAddress, UdpPort));
                    }
                    catch(Exception e) {
                        ex = e;
                        if(ex is SocketException) {
                            logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                            OnNodeManageException("消息发送异常，请检查网线是否插好", DateTime.Now);
                        }
                        else {
                            logger.Error("消息总线发送Udp心跳数据出错", ex);
                        }
                    }
                }

                if(LinkConfig.Nets.Count > 0 && UdpClientInstance != null) {
                    foreach(String ip in LinkConfig.Nets) {
                        try {
                            UdpClientInstance.Send(HeartMessage.ToStream(), HeartMessage.Length, new IPEndPoint(IPAddress.Parse(ip), UdpPort));
                        }
                        catch(Exception e) {
                            ex = e;
                            if(ex is SocketException) {
                                logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", ex.Message, ((SocketException)ex).ErrorCode));
                                OnNodeManageException("消息发送异常，请检查网线是否插好", DateTime.Now);
                            }
                            else {
                                logger.Error("消息总线发送Udp心跳数据出错", ex);
                            }
                        }
                        Thread.Sleep(1);
                    }
                }                
            }
            // NodeHeart is raised with the local node info after every attempt, whether or not any
            // send succeeded.
            if(NodeHeart != null) {
                NodeHeart(nodeInfo);
            }
        }
        /// <summary>
        /// 向指定节点的各地址发送心跳消息的数据包
        /// </summary>
        private void SendHeartMessage(NodeInfo nodeInfo)
        {
            // Sends the heartbeat straight to each address recorded for the given node rather than
            // to the configured networks. The parameter hides the static nodeInfo, yet the message
            // still carries the local node info. A single try wraps the loop, so the first failing
            // address ends the remaining sends.
            if (OnlineMessage != null)
            {
                try
                {
                    foreach (NetWorkIP item in nodeInfo.NodeIP)
                    {
                        UdpClientInstance.Send(HeartMessage.ToStream(), HeartMessage.Length, new IPEndPoint(IPAddress.Parse(item.Address), UdpPort));
                    }
                }
                catch (Exception e)
                {
                    if (e is SocketException)
                    {
                        logger.Error(String.Format("消息总线Udp发送上线消息出错,{0},Socket错误号{1}", e.Message, ((SocketException)e).ErrorCode));
                        OnNodeManageException("消息发送异常，请检查网线是否插好", DateTime.Now);
                    }
                    else
                    {
                        logger.Error("消息总线发送Udp心跳数据出错", e);
                    }
                }
            }
        }

        /// <summary>
        /// 节点上线
        /// </summary>
        private void NodeConnect(NodeInfo nodeInfo) {
            // RegisteOrActiveNode returns true only for a node not yet cached, so NodeOnline fires
            // once per arrival and repeated online packets raise nothing.
            bool isNew = NodeCache.Instance.RegisteOrActiveNode(nodeInfo);
            if(isNew) {
                if(NodeOnline != null) {
                    NodeOnline(nodeInfo);
                }
            }
        }

        /// <summary>
        /// 节点下线
        /// </summary>
        private void NodeDisconnect(NodeInfo nodeInfo) {
            // NodeOffline is raised for every offline packet, whatever the cache held for that
            // name.
            NodeCache.Instance.UnregisteNode(nodeInfo.NodeName);
            logger.Debug(String.Format("{0}节点下线，节点被移出", nodeInfo.NodeName));
            if(NodeOffline != null) {
                NodeOffline(nodeInfo);
            }
        }

        /// <summary>
        /// 节点心跳
        /// </summary>
        private void NodeHeartConnect(NodeInfo nodeInfo) {
            // A heartbeat from an uncached node, such as one whose online packet was missed or one
            // that timed out earlier, raises NodeOnline first. NodeHeart then fires for every
            // heartbeat.
            bool isNew = NodeCache.Instance.RegisteOrActiveNode(nodeInfo);
            if(isNew) {
                if(NodeOnline != null) {
                    NodeOnline(nodeInfo);
                }
            }

            if(NodeHeart != null) {
                NodeHeart(nodeInfo);
            }
        }

        /// <summary>
        /// 节点超时检测
        /// </summary>
        private void NodeTimeOut(string nodeName) {
            // Reached from the checker's timeout: the node is evicted from the cache, and
            // NodeTimeout carries only its name. A later heartbeat re-registers it through
            // NodeHeartConnect.
            NodeCache.Instance.UnregisteNode(nodeName);
            logger.Debug(String.Format("{0}节点超时，节点被移出", nodeName));
            if(NodeTimeout != null) {
                NodeTimeout(nodeName);
            }
        }

        /// <summary>
        /// 节点管理异常
        /// </summary>
        private void OnNodeManageException(string message, DateTime time) {
            // Raised only for socket send failures; with no subscriber, the message is dropped.
            if(NodeManagerException != null) {
                NodeManagerException(message, time);
            }
        }
    }
}
