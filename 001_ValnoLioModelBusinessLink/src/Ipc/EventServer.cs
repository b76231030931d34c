/*
 * Runs a message-bus server: a background thread drains the high, normal and low priority queues
 * of the shared MessageBusQueue and hands each batch to the custom thread pool, which delivers
 * every message to local subscribers and forwards it over TCP. Subscribers are kept as multicast
 * delegates keyed by message contract type name, and the first subscriber of a type registers that
 * type with MessageTypeCache for the network layer. Messages arriving from the TCP server are
 * deserialized and passed asynchronously to local subscribers only. Node online, offline and
 * timeout events from NodeManager become NodeStateMessage notifications for local subscribers.
 * Producers call RaiseEvent, which only validates and enqueues; the constructor starts the monitor
 * thread before the network layer, and Dispose stops the network before clearing the monitor flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Activation;
using System.Xml.Serialization;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.Mediator;
using ValnoLio.Model.Business.Link.NodeManage;
using ValnoLio.Model.Business.Link.Tcp;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.DataEntity;
using ValnoLio.Model.Business.Link.Cache;
using ValnoLio.Frameworks.Commons.Utility;


namespace ValnoLio.Model.Business.Link.Ipc
{
    /// <summary>
    /// 消息总线服务端(通过Tcp实现消息总线客户端和服务端相关消息"通讯"功能)
    /// </summary>
    public class EventServer : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// 日志类
        /// </summary>
        private static ILogger logger = LinkLog.Logger;
        /// <summary>
        /// 本机名称
        /// </summary>
        private static string hostName = Dns.GetHostName();
        /// <summary>
        /// 线程池
        /// </summary>
        private static IThreadPool stp = CustomThreadPool.Instance;
        /// <summary>
        /// 节点缓存
        /// </summary>
        private static NodeCache nodeCache = NodeCache.Instance;
        /// <summary>
        /// 事件监控线程
        /// </summary>
        private Thread threadMonitor;
        /// <summary>
        /// 消息处理委托列表(Key为消息类型名称，Value为消息处理方法的集合)
        /// </summary>
        private Hashtable delegateMap = new Hashtable();
        /// <summary>
        /// 节点管理类
        /// </summary>
        private NodeManager nodeManager;
        /// <summary>
        /// 节点在线检测类
        /// </summary>
        private static NodeOnlineChecker onlineChecker;
        /// <summary>
        /// Tcp监控
        /// </summary>
        private static LinkTcpServer tcpServer;      

        /// <summary>
        /// 高级别的消息数量
        /// </summary>
        public int HighMessageCount
        {
            // Reads the shared singleton queue, so the count covers messages from every producer
            // and can change at once as the monitor thread drains it.
            get { return MessageBusQueue.Instance.HighCount; }
        }

        /// <summary>
        /// 正常级别的消息数量
        /// </summary>
        public int NormalMessageCout
        {
            get { return MessageBusQueue.Instance.NormalCount; }
        }

        /// <summary>
        /// 节点管理类实例
        /// </summary>
        public NodeManager NodeManagerInstance
        {
            // Null if InitNetwork threw before the manager was built, because that exception is
            // logged and swallowed.
            get { return nodeManager; }
        }

        /// <summary>
        /// 低级别的消息数量
        /// </summary>
        public int LowMessageCount
        {
            get { return MessageBusQueue.Instance.LowCount; }
        }
        /// <summary>
        /// 消息总线的处理机制
        /// </summary>
        public EventServer()
        {
            // Both delegates must exist before InitNetwork subscribes to the TCP server, since
            // tcpServer_ReceiverNetMessage calls asyncRaiseInner.BeginInvoke as soon as a message
            // arrives.
            asyncRaiseInner = new RaiseInnerMessageHandler(RaiseInner);
            asyncRaiseNetwork = new RaiseNetworkMessageHandler(RaiseNetwork);
           
            //初始化服务器监控线程
            InitEventServer();

            //初始化底层网络
            InitNetwork();
        }

        public ManualResetEvent highResetEvent = new ManualResetEvent(false);
        public ManualResetEvent normalResetEvent = new ManualResetEvent(false);
        public ManualResetEvent lowResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Loop condition of DoWatch; ReleaseEventServer sets it to false, and the thread exits on
        /// its next check.
        /// </summary>
        private bool messageMonitorFlag = true;
        private object lockInvokeObject = new object();

        /// <summary>
        /// 初始化服务器端线程
        /// </summary>
        private void InitEventServer()
        {
            ThreadStart ts = new ThreadStart(DoWatch);
            threadMonitor = new Thread(ts);
            // A background thread does not keep the process alive, so shutdown does not depend on
            // the loop ending first.
            threadMonitor.IsBackground = true;
            threadMonitor.Start();
        }

        /// <summary>
        /// 消息总线服务端从消息队列将全部的下行消息加载到集(每种不同优先级),然后才向下发送消息
        /// (此方法是线程的入口)
        /// </summary>
        private void DoWatch()
        {
            // Each pass takes everything queued at all three priorities at once, rather than one
            // message at a time.
            while (messageMonitorFlag)
            {
                //取出全部的消息
                ILinkMessage[] highArray = MessageBusQueue.Instance.DequeueHighAll();
                // A null array is treated as "nothing queued at this priority", both by the send
                // checks and by the sleep condition below.
                ILinkMessage[] normalArray = MessageBusQueue.Instance.DequeueNormalAll();
                ILinkMessage[] lowArray = MessageBusQueue.Instance.DequeueLowAll();

                // Batches are queued to the pool in high, normal, low order, but each becomes its
                // own work item, so the order in which they finish is up to the pool. An exception
                // here is logged and the loop continues.
                try
                {
                    //加入线程池
                    if (highArray != null)  SendHighMessage(highArray);
                    if (normalArray != null) SendNormalMessage(normalArray);
                    if (lowArray != null) SendLowMessage(lowArray);
                }
                catch (Exception ex)
                {
                    logger.Error("发送消息过程中出错：", ex);
                }

                // The thread sleeps only when all three queues were empty, which stops an idle
                // busy spin. When any batch was found, it loops again at once.
                if (highArray == null && normalArray == null && lowArray ==null) Thread.Sleep(1);
            }           
        }

        #region "发送消息到对应的节点"
        /// <summary>
        /// 处理高级别的消息
        /// </summary>
        /// <param name="highArray"></param>
        internal void SendHighMessage(ILinkMessage[] highArray)
        {
            try
            {
                // The whole array is the work item state; DoHighExecute casts it back and
                // processes it on a pool thread.
                stp.QueueWorkItem(new WorkItemCallback(DoHighExecute), highArray);
            }
            catch (Exception ex)
            {
                // An ObjectDisposedException is ignored because the pool can be disposed while the
                // monitor thread is still queuing during shutdown. Any other error is logged, and
                // the batch is dropped.
                if (ex is ObjectDisposedException)
                {
                    //这里PostWait线程池有一个错误，在等待信号的过程中如果线程池销毁了，会报错，所以说的释放要在线程池释放之后，但依据设计的原则应该先释放线程池
                    //因为线程池销毁之后无法继续压入队列了
                }
                else
                    logger.Error("线程池消息入队时出错", ex);
            }
        }

        /// <summary>
        /// 处理正常级别的消息
        /// </summary>
        /// <param name="normalArray"></param>
        internal void SendNormalMessage(ILinkMessage[] normalArray)
        {
            try
            {
                // Same hand-off as SendHighMessage, with DoNormalExecute as the callback.
                stp.QueueWorkItem(new WorkItemCallback(DoNormalExecute), normalArray);
            }
            catch (Exception ex)
            {
                if (ex is ObjectDisposedException)
                {
                    //这里PostWait线程池有一个错误，在等待信号的过程中如果线程池销毁了，会报错，所以说的释放要在线程池释放之后，但依据设计的原则应该先释放线程池
                    //因为线程池销毁之后无法继续压入队列了
                }
                else
                    logger.Error("线程池消息入队时出错", ex);
            }
        }

        /// <summary>
        /// 处理低级别的消息
        /// </summary>
        /// <param name="lowArray"></param>
        internal void SendLowMessage(ILinkMessage[] lowArray)
        {
            try
            {
                // Same hand-off as SendHighMessage, with DoLowExecute as the callback.
                stp.QueueWorkItem(new WorkItemCallback(DoLowExecute), lowArray);
            }
            catch (Exception ex)
            {
                if (ex is ObjectDisposedException)
                {
                    //这里PostWait线程池有一个错误，在等待信号的过程中如果线程池销毁了，会报错，所以说的释放要在线程池释放之后，但依据设计的原则应该先释放线程池
                    //因为线程池销毁之后无法继续压入队列了
                }
                else
                    logger.Error("线程池消息入队时出错", ex);
            }
        }

        /// <summary>
        /// 处理高级别的消息
        /// </summary>
        /// <param name="messageList"></param>
        private object DoHighExecute(object messageList)
        {
            ILinkMessage[] messageItems = messageList as ILinkMessage[];
            foreach (ILinkMessage linkMessage in messageItems)
            {
                // Null entries in the batch are skipped without logging.
                if (linkMessage != null)
                {
                    logger.Debug(string.Format("消息总线发送高级别消息，消息类型:{0},消息接收者：{1},消息发送者:{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender));

                    #region "根据节点的状态执行相应的动作"
                    // Each message has its own try, so a send failure for one message is logged
                    // and the rest of the batch still goes out.
                    try
                    {
                        // A CallNodesMessage is matched by contract type name and is never
                        // delivered itself. It is replaced by a RefreshNodeMessage for local
                        // subscribers. This check exists only on the high priority path, so at
                        // normal or low priority such a message is delivered like any other.
                        if (linkMessage.MessageContractType == ReflectHelper.GetDataContractTypeName(typeof(CallNodesMessage)))
                        {
                            //当新添节点加入的时候将已经存在的节点以消息的形式发送给注册进来的节点
                            CallNodesMessage();
                        }
                        else
                        {
                            // Local delivery runs before the network send. RaiseInner checks the
                            // receiver list, but RaiseNetwork does not, so every valid message is
                            // also passed to LinkTcpClient.
                            RaiseInner(linkMessage);
                            RaiseNetwork(linkMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("消息总线发送高级别消息时出错，消息类型：{0},消息接收者：{1},消息发送者：{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender), ex);
                    }
                    #endregion
                }
            }
            // WorkItemCallback requires a return value, so null is returned.
            return null;
        }

        /// <summary>
        /// 处理正常级别的消息
        /// </summary>
        /// <param name="messageList"></param>
        private object DoNormalExecute(object messageList)
        {
            ILinkMessage[] messageItems = messageList as ILinkMessage[];
            foreach (ILinkMessage linkMessage in messageItems)
            {
                if (linkMessage != null)
                {
                    logger.Debug(string.Format("消息总线发送正常级别消息，消息类型:{0},消息接收者：{1},消息发送者:{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender));

                    #region "根据节点的状态执行相应的动作"
                    try
                    {
                        // Unlike the high path, there is no CallNodesMessage check: every message
                        // goes to local subscribers and then to the network.
                        RaiseInner(linkMessage);
                        RaiseNetwork(linkMessage);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("消息总线发送正常级别消息时出错，消息类型：{0},消息接收者：{1},消息发送者：{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender), ex);
                    }
                    #endregion
                }
            }
            return null;
        }

        /// <summary>
        /// 处理低级别的消息
        /// </summary>
        /// <param name="messageList"></param>
        private object DoLowExecute(object messageList)
        {
            ILinkMessage[] messageItems = messageList as ILinkMessage[];
            foreach (ILinkMessage linkMessage in messageItems)
            {
                if (linkMessage != null)
                {
                    logger.Debug(string.Format("消息总线发送低级别消息，消息类型:{0},消息接收者：{1},消息发送者:{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender));

                    #region "根据节点的状态执行相应的动作"
                    try
                    {
                        // Same two-step delivery as the normal path.
                        RaiseInner(linkMessage);
                        RaiseNetwork(linkMessage);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("消息总线发送低级别消息时出错：消息类型{0},消息接收者：{1},消息发送者：{2}", linkMessage.MessageContractType, linkMessage.Receiver, linkMessage.Sender), ex);
                    }
                    #endregion
                }
            }
            return null;
        }
        #endregion

        #region "设置网络层的相关方法"。
        /// <summary>
        /// 初始化网络层
        /// </summary>
        private void InitNetwork()
        {
            try
            {
                // onlineChecker and tcpServer are static, so they are created once per process and
                // shared by every EventServer instance, while nodeManager belongs to this
                // instance.
                if (onlineChecker == null)
                {
                    onlineChecker = new NodeOnlineChecker();
                }
                if (nodeManager == null)
                {
                    nodeManager = new NodeManager(onlineChecker);
                    // All four node events are wired once per manager. Online, offline and timeout
                    // become NodeStateMessages for local subscribers.
                    nodeManager.NodeOnline += new NodeManager.NodeDelegateHandler(nodeManager_NodeOnline);
                    nodeManager.NodeOffline += new NodeManager.NodeDelegateHandler(nodeManager_NodeOffline);
                    nodeManager.NodeTimeout += new SimpleStrDelegate(nodeManager_NodeTimeout);
                    nodeManager.NodeHeart += new NodeManager.NodeDelegateHandler(nodeManager_NodeHeart);
                }
                if (tcpServer == null)
                {
                    tcpServer = new LinkTcpServer();
                }
                // This subscription runs on every construction, even when the static server
                // already existed, so each instance attaches its own handler to the shared server.
                tcpServer.ReceiverNetMessage += new NetMessageDelegate(tcpServer_ReceiverNetMessage);

                nodeManager.Start();
                tcpServer.Start();
                logger.Info("网络层启动完成");
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the constructor completes and the monitor
                // thread keeps running even if the network layer did not start.
                logger.Error("初始化网络层出错。", e);
            }
        }
      
        /// <summary>
        /// 当节点超时，则向系统管理发送“节点(IP)下线”
        /// </summary>
        /// <param name="nodeName"></param>
        private void nodeManager_NodeTimeout(string nodeName)
        {
            // A timeout supplies only the node name. Because it produces State false exactly as a
            // normal offline does, subscribers cannot tell the two apart from the message.
            NodeStateMessage nodeStateMessage = new NodeStateMessage();
            nodeStateMessage.NodeName = nodeName;
            nodeStateMessage.State = false;
            ILinkMessage message = MessageHelper.Populate(nodeStateMessage);

            // Called directly rather than enqueued, so delivery runs synchronously on the thread
            // raising the node event. It is still filtered by CheckIsInner and ValidateMessage.
            RaiseInner(message);
            logger.Debug(string.Format("节点{0}超时下线，向系统管理发送",nodeName));
        }

        /// <summary>
        /// 当有节点上线，则向系统管理发送“节点(IP)上线”
        /// </summary>
        /// <param name="nodeInfo"></param>
        private void nodeManager_NodeOnline(NodeInfo nodeInfo)
        {
            NodeStateMessage nodeStateMessage = new NodeStateMessage();
            nodeStateMessage.NodeName = nodeInfo.NodeName;
            nodeStateMessage.State = true;
            ILinkMessage message = MessageHelper.Populate(nodeStateMessage);

            RaiseInner(message);
            logger.Debug(string.Format("节点{0}上线，向系统管理发送", nodeInfo.NodeName));
        }

        /// <summary>
        /// Heartbeats are subscribed to but produce no notification.
        /// </summary>
        private void nodeManager_NodeHeart(NodeInfo nodeInfo)
        {
        }

        /// <summary>
        /// 当有节点正常下线，则向系统管理发送“节点(IP)下线”
        /// </summary>
        /// <param name="nodeInfo"></param>
        private void nodeManager_NodeOffline(NodeInfo nodeInfo)
        {
            NodeStateMessage nodeStateMessage = new NodeStateMessage();
            nodeStateMessage.NodeName = nodeInfo.NodeName;
            nodeStateMessage.State = false;
            ILinkMessage message = MessageHelper.Populate(nodeStateMessage);

            RaiseInner(message);
            logger.Debug(string.Format("节点{0}正常下线，向系统管理发送",nodeInfo.NodeName));
        }

        /// <summary>
        /// 收到Net消息，发送到应用层
        /// </summary>
        /// <param name="msg"></param>
        private void tcpServer_ReceiverNetMessage(NetMessage msg)
        {
            // PopulateMessage returns null when conversion fails, and that case is logged below
            // instead of delivered.
            ILinkMessage message = PopulateMessage(msg);
            if (message != null)
            {
                // Network messages bypass MessageBusQueue and are never forwarded back to the
                // network. BeginInvoke runs RaiseInner on another thread, so slow subscribers do
                // not hold up the TCP receive path.
                logger.Debug(string.Format("网络层收到消息事件通知，消息类型:{0},消息接收者：{1},消息发送者:{2}", message.MessageContractType, message.Receiver, message.Sender));
                //应用层接收网络层消息采用异步的方式接收消息
                asyncRaiseInner.BeginInvoke(message, null, null);
            }
            else
            {
                logger.Error("网络层上行消息时出现NULL值，请检查");
            }
        }

        /// <summary>
        /// 消息转换为ILinkMessage
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private ILinkMessage PopulateMessage(NetMessage message)
        {
            ILinkMessage linkMessage = null;

            try
            {
                if (message.Header.DataType == DataTypeEnum.XmlData)
                {
                    Type type = message.Tag as Type;
                    if (type != null)
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                    }
                }
                else
                {
                    //只允许消息实体(ILinkMessage)及其携带的优先级类型
                    linkMessage = (ILinkMessage)SerializeHelper.DeserializeBytes(message.Body, 0, message.Body.Length,FormatterType.Binary, new LinkSerializationBinder(typeof(ILinkMessage), typeof(MessagePriority)));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an InvalidCastException when the deserialized object is
                // not an ILinkMessage, is logged here and turns into a null result instead of
                // propagating into the TCP server.
                logger.Error("网络层消息转换应用消息时出错", ex);
            }

            return linkMessage;
        }

        /// <summary>
        /// 根据节点名称和节点状态创建节点状态消息
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="isOnline"></param>
        /// <returns></returns>
        private NodeStateMessage GetNodeStateMessage(string nodeName,bool isOnline)
        {
            NodeStateMessage nodeStateMessage = new NodeStateMessage();
            nodeStateMessage.NodeName = nodeName;
            nodeStateMessage.State = isOnline;

            return nodeStateMessage;
        }
        #endregion

        /// <summary>
        /// 初始化租用服务
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // In .NET Remoting, returning null gives this object an unlimited lease, so it is not
            // disconnected while clients hold proxies to it.
            return null;
        }
 
        /// <summary>
        /// 服务端订阅消息(消息类型名称,消息处理方法)
        /// </summary>
        /// <param name="eventName">消息类型名称</param>
        /// <param name="handler">消息处理方法</param>
        public void SubscribeEvent(string eventName, EventClient.EventProcessingHandler handler)
        {
            // Null arguments are logged and ignored rather than thrown. An empty string is
            // accepted as an event name.
            if (eventName == null)
            {
                logger.Error(string.Format("服务期端订阅事件eventName 参数，{0}事件名为空", eventName));
            }
            else if (handler == null)
            {
                logger.Error(string.Format("服务期端订阅事件Handler 参数，{0}事件名对应的处理委托异常：委托为空", eventName));
            }
            else
            {
                // Subscribe and unsubscribe serialize on the map's SyncRoot, so concurrent changes
                // to one type's delegate chain are not lost.
                lock (delegateMap.SyncRoot)
                {
                    //常规获取对应名称的消息类型的监听的方法链表
                    Delegate Delegate = (Delegate)delegateMap[eventName];
                    // Only the first subscriber of a type registers it with MessageTypeCache;
                    // later ones only extend the chain. Subscribing the same handler twice makes
                    // it run twice per message.
                    if (!delegateMap.ContainsKey(eventName))
                    {
                        delegateMap.Add(eventName, handler);
                        //为网络层注册消息类型作标识，确保其在转发消息时传送的前提
                        MessageTypeCache.Instance.RegisteMessageType(eventName);
                    }
                    else
                    {
                        //将此处理方法添加到此类型相关的链表中去
                        Delegate = Delegate.Combine(Delegate, handler); 
                        // Delegate.Combine returns a new delegate, so the map entry must be
                        // replaced for the added handler to take effect.
                        delegateMap[eventName] = Delegate;
                    }

                    logger.Info(string.Format("消息总线服务端订阅消息成功，消息类型：{0}", eventName));
                }
            }
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        public void UnSubscribeEvent(string eventName, EventClient.EventProcessingHandler handler)
        {
            if (eventName == null)
            {
                logger.Error(string.Format("服务期端订阅事件eventName 参数，{0}事件名为空", eventName));
            }
            else if (handler == null)
            {
                logger.Error(string.Format("服务期端订阅事件Handler 参数，{0}事件名对应的处理委托异常：委托为空", eventName));
            }
            else
            {
                lock (delegateMap.SyncRoot)
                {
                    Delegate Delegate = (Delegate)delegateMap[eventName];

                    // Delegate.Remove drops the last occurrence of the handler. If the handler is
                    // not in the chain, the chain comes back unchanged and the map is rewritten
                    // with it.
                    if (delegateMap.ContainsKey(eventName))
                    {
                        //common get delegate by the name of message type
                        Delegate = Delegate.Remove(Delegate, handler);
                        logger.Info(string.Format("消息总线服务端取消订阅消息，消息类型：{0}", eventName));

                        if (Delegate != null)
                        {
                            delegateMap[eventName] = Delegate;
                        }
                        else
                        {
                            // When the last handler is removed, the key is deleted and the type is
                            // unregistered, so the network layer stops forwarding that type.
                            delegateMap.Remove(eventName);
                            //网络层移除消息标志，将不再转发此消息类型
                            MessageTypeCache.Instance.UnRegisteMessageType(eventName);
                            logger.Info(string.Format("消息总线服务端为网络层移出消息类型：{0}", eventName));
                        }
                    }
                    else
                    {
                        // Unsubscribing from an unknown type is only logged.
                        logger.Info(string.Format("消息类型：{0}在委托列表集合中未找到",eventName));
                    }
                } 
            }
        }

        #region "消息总线服务端向消息总线服务端加入消息"
        /// <summary>
        /// 向消息总线服务端提交信息消息，加入到消息队列(MessageBusQueue)中等待处理
        /// </summary>
        /// <param name="message"></param>
        public void RaiseEvent(ILinkMessage message)
        {
            // Delivery is asynchronous: this only validates and enqueues, and the monitor thread
            // dispatches the message later. An invalid message is logged and dropped without an
            // exception.
            MessageDispatcher(message);
        }

        public void RaiseEvent(List<ILinkMessage> messageList)
        {
            // Each message is validated on its own, so one invalid entry does not stop the rest. A
            // null list throws when foreach starts.
            foreach (ILinkMessage message in messageList)
            {
                MessageDispatcher(message);
            }
        }

        /// <summary>
        /// 消息调度中心
        /// </summary>
        /// <param name="linkmessage"></param>
        private void MessageDispatcher(ILinkMessage linkmessage)
        {
            // MessageBusQueue.Enqueue decides which priority list the message joins.
            if (!ValidateMessage(linkmessage)) return;
            MessageBusQueue.Instance.Enqueue(linkmessage);
        }
        #endregion

        /// <summary>
        /// 将缓存的节点消息发送出去
        /// </summary>
        private void CallNodesMessage()
        {
            // A null array from the cache leaves the list empty, and a RefreshNodeMessage with
            // NodeCount 0 is still raised. With three cached nodes, NodeCount is 3.
            NodeInfo[] nodeInfoArray = NodeCache.Instance.GetNodeCloneCache();
            List<NodeEntity> nodeEntityList = new List<NodeEntity>();

            if (nodeInfoArray != null)
            {
                foreach (NodeInfo nodeInfo in nodeInfoArray)
                {
                    NodeEntity entity = new NodeEntity();
                    entity.ConnectionCount = nodeInfo.ConnectionCount;
                    entity.ConnectionList = nodeInfo.ConnectionList;
                    entity.MessageTypes = nodeInfo.MessageTypes;
                    entity.NodeIP = nodeInfo.NodeIP;
                    entity.NodeName = nodeInfo.NodeName;

                    nodeEntityList.Add(entity);
                }
            }

            RefreshNodeMessage refreshNodeMessage = new RefreshNodeMessage();
            refreshNodeMessage.NodeEntitys = nodeEntityList;
            refreshNodeMessage.NodeCount = nodeEntityList.Count;

            // The refreshed node list goes only to local subscribers, not to the network.
            RaiseInner(MessageHelper.Populate(refreshNodeMessage));
        }

        #region "消息总线服务端向IPC或者TC激活委托方法响应此消息"
        /// <summary>
        /// 定义应用层异步接收网络层消息的方法的委托
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private delegate Object RaiseInnerMessageHandler(ILinkMessage message);
        /// <summary>
        /// 声明应用层异步接收网络层消息的方法的委托
        /// </summary>
        private RaiseInnerMessageHandler asyncRaiseInner;
        /// <summary>
        /// 遍历保存在delegateMap的委托,存储的为常规的订阅在消息总线中的响应方法,
        /// 对应的有IPC方式和TCP方式
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Object RaiseInner(Object obj)
        {
            Object nodeName = null;
            ILinkMessage message = obj as ILinkMessage;
            if (message != null)
            {
                // A message addressed to other hosts, or one failing validation, is dropped
                // silently here. An argument that is not an ILinkMessage is also ignored.
                if (!CheckIsInner(message.Receiver)  || !ValidateMessage(message))
                {
                    return null;
                }
                else
                {
                    string eventName = message.MessageContractType;
                    // Subscribers are found by MessageContractType, the same key SubscribeEvent
                    // stores them under.
                    InvokeDelegate(eventName, message);
                }
            }

            return null;
        }

        /// <summary>
        /// 激活委托
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="linkMessage"></param>
        private void InvokeDelegate(string eventName, ILinkMessage linkMessage)
        {
            //委托链表
            Delegate deleGate = (Delegate)delegateMap[eventName];
            if (deleGate != null)
            {
                try
                {
                    lock(deleGate)
                    {
                        if (deleGate != null)
                        {
                            //委托逐个解析
                            Delegate[] deleGateArray = deleGate.GetInvocationList();
                            // Each handler is invoked separately, so one handler that throws does
                            // not stop the others. The array is taken before the loop, so removals
                            // during the loop do not change which handlers this message reaches.
                            foreach (Delegate thisDeleGate in deleGateArray)
                            {
                                try
                                {
                                    thisDeleGate.DynamicInvoke(eventName, linkMessage);
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(string.Format("服务器端激活事件时异常，消息类型:{0},消息接收者：{1},消息发送者：{2}",eventName,linkMessage.Receiver,linkMessage.Sender),ex);
                                    // A handler that throws is unsubscribed and will not receive
                                    // later messages of this type. Exceptions from DynamicInvoke
                                    // arrive wrapped in TargetInvocationException.
                                    UnSubscribeEvent(eventName, (EventClient.EventProcessingHandler)thisDeleGate);
                                    logger.Info(string.Format("消息总线服务端为网络层移出消息类型：{0}", eventName));
                                }
                            }
                        }
                    }
                 }
                catch(Exception ex)
                {
                    logger.Error("服务器端遍历委托列表时出错",ex);
                }
            }
        }

        /// <summary>
        /// A null or empty receiver list means broadcast and counts as inner. Otherwise a receiver
        /// must equal hostName exactly, case-sensitively: {"A","B"} on host "B" is inner, and on
        /// host "C" it is not.
        /// </summary>
        private bool CheckIsInner(string[] receiver)
        {
            bool isInner = false;

            if (receiver != null)
            {
                if (receiver.Length > 0)
                {
                    for (int i = 0; i < receiver.Length; i++)
                    {
                        if (receiver[i] == hostName)
                        {
                            isInner = true;
                            break;
                        }
                    }
                }
                else
                {
                    isInner = true;
                }
            }
            else
            {
                isInner = true;
            }
            return isInner;
        }
        #endregion

        #region "消息总线服务端向网络层加入消息"
        /// <summary>
        /// 定义网络节点异步接收网络层消息的方法的委托
        /// </summary>
        /// <param name="message"></param>
        private delegate void RaiseNetworkMessageHandler(ILinkMessage message);
        /// <summary>
        /// 声明网络节点异步接收网络层消息的方法的委托
        /// </summary>
        private RaiseNetworkMessageHandler asyncRaiseNetwork;

        /// <summary>
        /// 通过Tcp客户端将消息发送到网络层
        /// </summary>
        /// <param name="linkmessage"></param>
        private void RaiseNetwork(ILinkMessage linkmessage)
        {
            // Validation is repeated here because the network path also receives messages that
            // skip RaiseEvent.
            if (!ValidateMessage(linkmessage)) return;
            LinkTcpClient.SendMessage(linkmessage);
        }
        #endregion

        /// <summary>
        /// 发布消息验证
        /// </summary>
        /// <param name="linkmessage"></param>
        /// <returns></returns>
        private bool ValidateMessage(ILinkMessage linkmessage)
        {
            // The contract type is required because it is the key into delegateMap and
            // MessageTypeCache; an empty string is rejected the same as null.
            if (linkmessage == null)
            {
                logger.Error("消息验证出错：消息为NUll");
                return false;
            }
            else if (string.IsNullOrEmpty(linkmessage.MessageContractType))
            {
                logger.Error(string.Format("{0}消息验证出错：消息MessageContractType为NUll", linkmessage.GetType().ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            //清空缓存，删除与Server的连接，暂时未考虑到异常情况
            ReleaseNetwork();
            // The network is released first, so the monitor thread can still dequeue and dispatch
            // messages after the TCP server stops, until it sees the cleared flag.
            ReleaseEventServer();
        }

        private void ReleaseEventServer()      
        {
            // Only the flag is cleared; Dispose returns without waiting, and the thread ends after
            // its current pass, including a possible 1 ms sleep.
            messageMonitorFlag = false;

            logger.Debug("释放事件服务器资源：监视线程，线程池停止");
        }

        /// <summary>
        /// 释放网络层资源
        /// </summary>
        public void ReleaseNetwork()
        {
            // Stops this instance's manager, detaches this instance's handler, stops the shared
            // static TCP server and clears the shared node cache. The static server object is
            // kept, so a later InitNetwork reuses it and starts it again.
            if (nodeManager != null) nodeManager.Stop();
            if (tcpServer != null)
            {
                // Removing with a new delegate instance works because delegate equality compares
                // target and method.
                tcpServer.ReceiverNetMessage -= new NetMessageDelegate(tcpServer_ReceiverNetMessage);
                tcpServer.Stop();
            }

            nodeCache.ClearCache();
            logger.Debug("释放网络层资源：节点管理停止，Tcp服务器停止，清空节点缓存");
        }
    }
}
