/*
 * Sends bus messages over TCP and keeps process-wide send statistics. SendMessage turns an
 * ILinkMessage into a NetMessage and rejects any larger than LinkConfig.MessageMaxSize. It then
 * passes the message to InnerSendMessage for every cached node when no receiver is named, or for
 * each named receiver otherwise. InnerSendMessage writes through a TcpContext picked from the
 * node's connections, requeues the message on MessageBusQueue by priority, addressed to that node
 * alone, when no context is returned, and counts each failure in static counters. Bytes written
 * are added per network (A or B) under a shared lock, and a timer started by the static
 * constructor turns them into a per-second rate once a second.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Frameworks.Threading.ThreadPool;

using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.NodeManage;


namespace ValnoLio.Model.Business.Link.Tcp
{
    /// <summary>
    /// 负责系统的Tcp发送
    /// </summary>
    public class LinkTcpClient
    {
        #region 公共属性

        /// <summary>
        /// 错误消息数量
        /// </summary>
        public static long ErrorMessageCount
        {
            get
            {
                // Each counter getter resets its counter to 0 once it passes 100,000,000, so the
                // reset happens on read: a counter at 100,000,001 reads as 0.
                if (LinkTcpClient.errorMessageCount > 100000000)
                {
                    LinkTcpClient.errorMessageCount = 0;
                }
                return LinkTcpClient.errorMessageCount;
            }
        }

        public static long TimeoutMessageCout
        {
            get
            {
                if (LinkTcpClient.timeoutMessageCount > 100000000)
                {
                    LinkTcpClient.timeoutMessageCount = 0;
                }
                return LinkTcpClient.timeoutMessageCount;
            }
        }

        /// <summary>
        /// 所有Tcp在使用的消息数量
        /// </summary>
        public static long AllTcpUsingMessageCount
        {
            get
            {
                if (LinkTcpClient.allTcpUsingMessageCount > 100000000)
                {
                    LinkTcpClient.allTcpUsingMessageCount = 0;
                }
                return LinkTcpClient.allTcpUsingMessageCount;
            }
        }

        /// <summary>
        /// Socket产生错误数量
        /// </summary>
        public static long SocketErrorMessageCount
        {
            get
            {
                if (LinkTcpClient.socketErrorMessageCount > 100000000)
                {
                    LinkTcpClient.socketErrorMessageCount = 0;
                }
                return LinkTcpClient.socketErrorMessageCount;
            }
        }

        /// <summary>
        /// A网流量每秒
        /// </summary>
        public static string ANetFluxPerMin
        {
            get
            {
                // The rate is the byte count from the last one-second timer tick, shown in
                // megabytes above 1 MB and in kilobytes otherwise: 3,145,728 gives "3M/秒" and
                // 512,000 gives "500K/秒".
                if (anetFluxPerMin > LinkTcpClient.MbLength)
                {
                    return Convert.ToString(Math.Round(anetFluxPerMin / LinkTcpClient.MbLength, 3)) + "M/秒";
                }
                else
                    return Convert.ToString(Math.Round(anetFluxPerMin / LinkTcpClient.KbLength, 3)) + "K/秒";
            }
        }
        /// <summary>
        /// B网流量每秒
        /// </summary>
        public static string BNetFluxPerMin
        {
            get
            {
                if (bnetFluxPerMin > LinkTcpClient.MbLength)
                {
                    return Convert.ToString(Math.Round(bnetFluxPerMin / LinkTcpClient.MbLength, 3)) + "M/秒";
                }
                else
                    return Convert.ToString(Math.Round(bnetFluxPerMin / LinkTcpClient.KbLength, 3)) + "K/秒";
            }
        }
        #endregion

        #region 静态成员
        /// <summary>
        /// Byte counts for the current one-second window per network; the rate is end minus start,
        /// and IncreaseEndLength only adds to the end values.
        /// </summary>
        private static long astartLength;
        private static long aendLength;
        private static long bstartLength;
        private static long bendLength;

        private static long anetFluxPerMin;
        private static long bnetFluxPerMin;

        private static long errorMessageCount;
        private static long timeoutMessageCount;
        private static long allTcpUsingMessageCount;
        private static long socketErrorMessageCount;

        /// <summary>
        /// Guards both the length fields and the rate fields, so a timer tick never runs in the
        /// middle of an update.
        /// </summary>
        private static object calculateLock = new object();

        private static Timer calculateTimer;

        private static double MbLength = 1048576.0;
        private static double KbLength = 1024.0;
        #endregion

        private static string hostName = Dns.GetHostName();

        static ILogger logger = LinkLog.Logger;

        private static IThreadPool stp = CustomThreadPool.Instance;

        static LinkTcpClient()
        {
            // Due time 0 and period 1000 ms: the first rate is computed at once, then every second
            // for the life of the process.
            calculateTimer = new Timer(DoTimerCallback, null, 0, 1000);
        }

        private static void DoTimerCallback(object state)
        {
            lock (calculateLock)
            {
                // The rate is read and the window reset under one lock, so bytes added by
                // IncreaseEndLength land either in this second's rate or the next, and none fall
                // between the read and the reset.
                anetFluxPerMin = aendLength - astartLength;
                bnetFluxPerMin = bendLength - bstartLength;

                astartLength = 0;
                aendLength = 0;
                bstartLength = 0;
                bendLength = 0;
            }
        }

        ~LinkTcpClient()
        {
            // The timer is static, so finalizing any instance stops the rate updates for every
            // caller.
            if (calculateTimer != null)
                calculateTimer.Dispose();
        }

        /// <summary>
        /// 将消息发送到目标逻辑节点
        /// </summary>
        /// <param name="linkmessage"></param>
        internal static void SendMessage(ILinkMessage linkmessage)
        {
            if (linkmessage == null)
                return;
            NetMessage netMessage = NetMessageHelper.PopulateNetMessage(linkmessage);
            if (netMessage == null)
                return;
            // An oversized message is logged with its type, sender and size, then dropped for
            // every receiver without touching the error counters.
            if (netMessage.Length > LinkConfig.MessageMaxSize)
            {
                logger.Warn(string.Format("消息总线发现超出最大消息限制大小的Message，类型：{0},来源：{1},大小：{2}", netMessage.Header.MessageType, netMessage.Header.Sender, netMessage.Length));
                return;
            }
            // No receivers means broadcast: every cached node is tried, and InnerSendMessage
            // itself skips nodes not subscribed to the message type. Each node is sent in its own
            // try block so one failing node does not stop the rest.
            if (linkmessage.Receiver == null || linkmessage.Receiver.Length == 0)
            {
                NodeInfo[] nodes = NodeCache.Instance.GetNodeCloneCache();
                if (nodes == null || nodes.Length == 0)
                {
                    return;
                }
                foreach (NodeInfo n in nodes)
                {
                    try
                    {
                        InnerSendMessage(netMessage, n, linkmessage);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("轮循节点，发送消息内部处理方法出错：", ex);
                    }
                }
            }
            else
            {
                // Named receivers are sent without a try block, so an exception here ends the loop
                // and reaches the caller; names missing from NodeCache are skipped with no log.
                foreach (string nodeName in linkmessage.Receiver)
                {
                    // One NetMessage is shared by all receivers, and its Receiver header is
                    // rewritten for each node before serialization.
                    netMessage.Header.Receiver = nodeName;
                    NodeInfo node = NodeCache.Instance.GetNodeInfo(nodeName);
                    if (node != null)
                    {
                        InnerSendMessage(netMessage, node, linkmessage);
                    }
                }
            }
        }

        /// <summary>
        /// 将消息发送至一个节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="netMessage">基础消息</param>
        /// <param name="linkmessage">层消息</param>
        private static void InnerSendMessage(NetMessage netMessage, NodeInfo node, ILinkMessage linkmessage)
        {
            if (netMessage == null)
            {
                logger.Error("网络层发送消息出错：netMessage对象为空值！");
                return;
            }
            if (node == null)
            {
                logger.Error("网络层发送消息出错：node对象为空值！");
                return;
            }
            if (linkmessage == null)
            {
                logger.Error("网络层发送消息出错：message对象为空值！");
                return;
            }
            // Nothing is sent or counted when the node is not subscribed to this contract type or
            // is not connected.
            if (node.MessageTypes.Contains(linkmessage.MessageContractType) && node.IsConnected)
            {
                // A null from GetContextKey is taken to mean no free connection for this node and
                // leads to the requeue branch below; a context that is returned but disposed is
                // reported as a failure instead.
                TcpContext context = TcpContextManager.Instance.GetContextKey(node.CloneConnectionList);
                if (context != null && !context.IsDispose)
                {
                    bool isLength = false;
                    try
                    {
                        DateTime start = DateTime.Now;
                        // IsDataSending stays set for the duration of the write and is cleared in
                        // finally, even when Write throws.
                        context.IsDataSending = true;
                        netMessage.Header.Receiver = node.NodeName;
                        context.Write(netMessage.ToStream(), 0, netMessage.ToStream().Length);
                        DateTime end = DateTime.Now;
                        TimeSpan time = end - start;
                        // Writes slower than two seconds are logged at Info level with the node,
                        // type, body size and elapsed milliseconds.
                        if (time.TotalMilliseconds > 2000)
                        {
                            logger.Info(String.Format("消息总线向节点{0}发送消息类型：{1},消息大小：{2},花费时间：{3}", node.NodeName, linkmessage.MessageContractType, netMessage.Body.Length.ToString(), time.TotalMilliseconds));
                        }
                        // Set only after Write returns, so a failed write adds nothing to the
                        // traffic counters.
                        isLength = true;
                    }
                    catch (Exception ex)
                    {
                        // Only exceptions wrapping a SocketException are counted: WouldBlock is
                        // counted as a timeout, and any other code as a socket error that is also
                        // stored on the context.
                        SocketException sox = ex.InnerException as SocketException;
                        if (sox != null)
                        {
                            switch (sox.ErrorCode)
                            {
                                case (int)SocketError.WouldBlock:
                                    Interlocked.Increment(ref errorMessageCount);
                                    Interlocked.Increment(ref timeoutMessageCount);
                                    logger.Error(String.Format("消息总线向节点{0}发送消息出错：发送超时，请检查网络是否稳定", node.NodeName));
                                    break;
                                default:
                                    Interlocked.Increment(ref errorMessageCount);
                                    Interlocked.Increment(ref socketErrorMessageCount);
                                    logger.Error(String.Format("消息总线向节点{0}发送消息出错:{1}，Socket错误码{2}", node.NodeName, ((SocketException)ex.InnerException).Message, ((SocketException)ex.InnerException).ErrorCode));
                                    // Storing the code lets a later failure on this same context
                                    // report it in the disposed-context branch.
                                    context.ErrorCode = sox.ErrorCode;
                                    break;
                            }
                        }
                        else
                        {
                            logger.Error(String.Format("消息总线向节点{0}发送消息出错", node.NodeName), ex);
                        }
                    }
                    finally
                    {
                        context.IsDataSending = false;
                    }
                    if (isLength)
                    {
                        // Traffic is counted by the body length in the header, not by the length
                        // of the full serialized stream.
                        IncreaseEndLength(context.NetType, netMessage.Header.MessageBodyLength);
                    }
                }
                else
                {
                    if (context == null)
                    {
                        // Requeue rule, the same for each priority with its own limit: while
                        // RetryTimes is below the limit it is incremented and the message goes back
                        // on MessageBusQueue addressed to this node alone (see GetRequeueMessage), so
                        // receivers that already got it do not get it again; once it reaches the
                        // limit, the message is dropped and counted. With HighRetryTimes 3, the first
                        // three misses requeue it with RetryTimes 1, 2 and 3, and the fourth drops it.
                        switch (linkmessage.Priority)
                        {
                            case MessagePriority.High:
                                // Locking the message makes the check and increment of RetryTimes
                                // atomic against other threads handling the same message; in a
                                // broadcast, every node with no free context spends one retry from
                                // the shared count.
                                lock (linkmessage)
                                {
                                    if (linkmessage.RetryTimes < LinkConfig.HighRetryTimes)
                                    {
                                        linkmessage.RetryTimes++;
                                        MessageBusQueue.Instance.Enqueue(GetRequeueMessage(netMessage, node, linkmessage));
                                        logger.Info(string.Format("向节点{0}发送高级别消息：重新入队,重试{1}次,消息类型{2}", node.NodeName, linkmessage.RetryTimes.ToString(), linkmessage.MessageContractType));
                                    }
                                    else
                                    {
                                        // A limit of 0 or less means the message is never
                                        // requeued; the two warnings differ only in that this one
                                        // leaves out the retry count.
                                        if (LinkConfig.HighRetryTimes > 0)
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：重试{2}次后所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType, linkmessage.RetryTimes.ToString()));
                                        }
                                        else
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                                        }
                                    }
                                }
                                break;
                            case MessagePriority.Normal:
                                lock (linkmessage)
                                {
                                    if (linkmessage.RetryTimes < LinkConfig.NormalRetryTimes)
                                    {
                                        linkmessage.RetryTimes++;
                                        MessageBusQueue.Instance.Enqueue(GetRequeueMessage(netMessage, node, linkmessage));
                                        logger.Info(string.Format("向节点{0}发送中级别消息：重新入队,重试{1}次,消息类型{2}", node.NodeName, linkmessage.RetryTimes.ToString(), linkmessage.MessageContractType));
                                    }
                                    else
                                    {
                                        if (LinkConfig.NormalRetryTimes > 0)
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：重试{2}次后所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType, linkmessage.RetryTimes.ToString()));
                                        }
                                        else
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                                        }
                                    }
                                }
                                break;
                            case MessagePriority.Low:
                                lock (linkmessage)
                                {
                                    if (linkmessage.RetryTimes < LinkConfig.LowRetryTimes)
                                    {
                                        linkmessage.RetryTimes++;
                                        MessageBusQueue.Instance.Enqueue(GetRequeueMessage(netMessage, node, linkmessage));
                                        logger.Info(string.Format("向节点{0}发送低级别消息：重新入队,重试{1}次,消息类型{2}", node.NodeName, linkmessage.RetryTimes.ToString(), linkmessage.MessageContractType));
                                    }
                                    else
                                    {
                                        if (LinkConfig.LowRetryTimes > 0)
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：重试{2}次后所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType, linkmessage.RetryTimes.ToString()));
                                        }
                                        else
                                        {
                                            Interlocked.Increment(ref errorMessageCount);
                                            Interlocked.Increment(ref allTcpUsingMessageCount);
                                            logger.Warn(string.Format("向节点{0}发送消息失败：所有TcpContext对象在使用中，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Reached only for a context that is already disposed; the cause is taken
                        // from a recorded socket error first, then an unwritable stream, then
                        // disposal itself.
                        if (context.ErrorCode > 0)
                        {
                            Interlocked.Increment(ref errorMessageCount);
                            Interlocked.Increment(ref socketErrorMessageCount);
                            logger.Warn(string.Format("向节点{0}发送消息失败：Socket错误码：{2}，消息类型：{1}", node.NodeName, linkmessage.MessageContractType, context.ErrorCode.ToString()));
                        }
                        else if (!context.CanWrite)
                        {
                            Interlocked.Increment(ref errorMessageCount);
                            Interlocked.Increment(ref socketErrorMessageCount);
                            logger.Warn(string.Format("向节点{0}发送消息失败：TcpContext对象不可写，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                        }
                        else if (context.IsDispose)
                        {
                            Interlocked.Increment(ref errorMessageCount);
                            Interlocked.Increment(ref socketErrorMessageCount);
                            logger.Warn(string.Format("向节点{0}发送消息失败：TcpContext对象已经释放，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                        }
                        else
                        {
                            Interlocked.Increment(ref errorMessageCount);
                            Interlocked.Increment(ref socketErrorMessageCount);
                            logger.Warn(string.Format("向节点{0}发送消息失败：未知异常，消息类型：{1}", node.NodeName, linkmessage.MessageContractType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取得重新入队的消息：只发往这个未取得连接的节点，已收到消息的接收者(包括本机)不会重复收到；
        /// 只有一个接收者的消息原样入队
        /// </summary>
        /// <param name="netMessage">基础消息</param>
        /// <param name="node">节点</param>
        /// <param name="linkmessage">层消息</param>
        private static ILinkMessage GetRequeueMessage(NetMessage netMessage, NodeInfo node, ILinkMessage linkmessage)
        {
            if (linkmessage.Receiver != null && linkmessage.Receiver.Length == 1)
            {
                return linkmessage;
            }
            //由本消息自己的序列化内容复制一份，消息类型和内容不变
            ILinkMessage requeue = (ILinkMessage)SerializeHelper.DeserializeBytes(netMessage.Body, 0, netMessage.Body.Length, FormatterType.Binary);
            requeue.Receiver = new string[] { node.NodeName };
            requeue.RetryTimes = linkmessage.RetryTimes;
            return requeue;
        }

        /// <summary>
        /// 通讯包发送结束后的总字节数
        /// </summary>
        /// <param name="netType">A网/B网</param>
        /// <param name="_endLength">通讯包发送结束后的总字节数</param>
        private static void IncreaseEndLength(NetWorkType netType, long _endLength)
        {
            // Any network type other than A is counted as B.
            lock (calculateLock)
            {
                if (netType == NetWorkType.A)
                    aendLength += _endLength;
                else
                    bendLength += _endLength;
            }
        }
    }
}
