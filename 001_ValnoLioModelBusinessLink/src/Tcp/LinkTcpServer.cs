/*
 * Accepts inbound TCP connections and polls every pooled connection for incoming framed messages.
 * The constructor builds the listener and subscribes to its connection event. Each accepted socket
 * is tagged as network A, B or subnet by its remote address, wrapped in a TcpContext, and kept in
 * the shared TcpContextManager singleton only if the node cache knows that IP. Start launches a
 * background loop that walks snapshots of the pool and dispatches an asynchronous read for each
 * connection with pending data; the context's IsDataManaging flag keeps a second reader off a
 * connection that is already being drained. Each read parses a header, checks its token and total
 * size, reads the body and raises ReceiverNetMessage.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.Cache;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Frameworks.Threading.ThreadPool;

namespace ValnoLio.Model.Business.Link.Tcp
{
    /// <summary>
    /// 处理多Tcp监听与消息接收监听的类
    /// </summary>
    internal class LinkTcpServer
    {
        /// <summary>
        /// Backing delegate for ReceiverNetMessage, invoked by ReceiveMessage on whichever thread
        /// is running ReceiveData.
        /// </summary>
        private event NetMessageDelegate receiverNetMessage;
        private EmsTcpListener tcplistener;
        /// <summary>
        /// The port and address the current listener was built with.
        /// </summary>
        private int listenerPort;
        private string listenerAddress;
        private string ipAddress;
        /// <summary>
        /// The process-wide pool, shared with the outbound connect path, so disposing this server
        /// closes every pooled connection, not only accepted ones.
        /// </summary>
        private TcpContextManager tcpContextManager;
        /// <summary>
        /// Created in Init but started only by Start; marked as a background thread so it does not
        /// keep the process alive.
        /// </summary>
        private Thread taskThread;
        /// <summary>
        /// Makes Dispose do its work once; IsStopped alone is also set by Start and Stop.
        /// </summary>
        private bool isDispose;

        public event NetMessageDelegate ReceiverNetMessage
        {
            add { receiverNetMessage += value; }
            remove { receiverNetMessage -= value; }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get
            {
                return this.ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }
        /// <summary>
        /// TC端口
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }
        /// <summary>
        /// 消息最大长度
        /// </summary>
        public int MaxMessageSize
        {
            get
            {
                return maxMessageSize;
            }
            set
            {
                maxMessageSize = value;
            }
        }
        /// <summary>
        /// 消息缓冲区大小
        /// </summary>
        public int ReceiveBuffSize
        {
            get
            {
                return recieveBuffSize;
            }
            set
            {
                recieveBuffSize = value;
            }
        }
        /// <summary>
        /// 消息缓冲区大小
        /// </summary>
        private int recieveBuffSize = LinkConfig.ReceiveBufferSize;
        /// <summary>
        /// 消息最大缓冲区
        /// </summary>
        private int maxMessageSize = LinkConfig.MessageMaxSize;
        /// <summary>
        /// 端口
        /// </summary>
        private int port = LinkConfig.TcpPort;
        /// <summary>
        /// 启动标记
        /// </summary>
        private volatile bool IsStopped = true;
        /// <summary>
        /// 日志接口
        /// </summary>
        private ILogger logger = LinkLog.Logger;
        /// <summary>
        /// 任务睡眠时间
        /// </summary>
        private int receiveInterval = 1;
        private static IThreadPool stp = CustomThreadPool.Instance;

        #region 初始化方法
        public LinkTcpServer()
        {
            Init();
        }
        ~LinkTcpServer()
        {
            Dispose();
        }

        /// <summary>
        /// Runs from the constructor; Start rebuilds the listener when the port or address has
        /// changed since.
        /// </summary>
        private void Init()
        {
            taskThread = new Thread(TaskChecker);
            taskThread.IsBackground = true;
            // With no address set, the listener is created from the port alone, otherwise it is
            // bound to the given address as well.
            if (tcplistener == null)
            {
                if (string.IsNullOrEmpty(ipAddress))
                    tcplistener = new EmsTcpListener(this.port);
                else
                    tcplistener = new EmsTcpListener(this.port, this.ipAddress);
                listenerPort = this.port;
                listenerAddress = this.ipAddress;
            }
            if (tcpContextManager == null)
                tcpContextManager = TcpContextManager.Instance;
            // Every connection the listener accepts flows into
            // tcplistener_TcpConnectionEstablished.
            tcplistener.TcpConnectionEstablished += new TcpClientDelegate(tcplistener_TcpConnectionEstablished);
        }
        #endregion

        private void tcplistener_TcpConnectionEstablished(TcpClient tcpClient)
        {

            var ipPoint = tcpClient.Client.RemoteEndPoint;
            string ipAddress = NetHelper.GetAddressByIPEndPoint(ipPoint);
            // An empty address means the peer cannot be matched to a node, so nothing is wrapped
            // or pooled.
            if (string.IsNullOrEmpty(ipAddress))
            {
                logger.Warn(string.Format("TcpListener监听到IP空的试图连接,RemoteEndPoint : {0}", tcpClient.Client.RemoteEndPoint.ToString()));
                tcpClient.Close();
                return;
            }
            TcpContext keyContext = null;
            // Scopes are tried in order, so an address matching both ANet and BNet is tagged A;
            // anything matching neither becomes Subnet.
            if (NetHelper.CheckSpecailNetScope(ipAddress, LinkConfig.ANet))
            {
                keyContext = new TcpContext(tcpClient, recieveBuffSize, ipAddress, NetWorkType.A, TcpContextType.Server);
            }
            else if (NetHelper.CheckSpecailNetScope(ipAddress, LinkConfig.BNet))
            {
                keyContext = new TcpContext(tcpClient, recieveBuffSize, ipAddress, NetWorkType.B, TcpContextType.Server);
            }
            else
            {
                keyContext = new TcpContext(tcpClient, recieveBuffSize, ipAddress, NetWorkType.Subnet, TcpContextType.Server);
            }
            // Only IPs registered in the node cache are pooled; InsertContext also records the
            // context's GUID key against the node name.
            NodeManage.NodeInfo nodeInfo = NodeManage.NodeCache.Instance.GetNodeByIP(ipAddress);
            if (nodeInfo != null)
            {
                string nodeName = nodeInfo.NodeName;
                if (keyContext != null)
                {
                    tcpContextManager.InsertContext(keyContext, nodeName);
                    logger.Debug(string.Format("TcpListener监听到IP为{0},通过NodeName {1}加入TcpManager", ipAddress, nodeName));
                }
            }
            else
            {
                // Unknown peers are closed immediately through the context's Dispose, which closes
                // the TcpClient.
                keyContext.Dispose();
                logger.Debug(string.Format("TcpListener监听到IP为{0},试图连接，但Node为空被抛弃", ipAddress));

            }
        }

        /// <summary>
        /// 开启监听
        /// </summary>
        public void Start()
        {
            // Calling Start while already running does nothing.
            if (!IsStopped)
                return;
            // The listener built in Init already holds the port, so it is replaced only when the
            // port or address changed since then, after the old one has released its socket.
            if (this.port != listenerPort || this.ipAddress != listenerAddress)
            {
                tcplistener.TcpConnectionEstablished -= new TcpClientDelegate(tcplistener_TcpConnectionEstablished);
                tcplistener.Dispose();
                tcplistener = string.IsNullOrEmpty(ipAddress) ? new EmsTcpListener(this.port) : new EmsTcpListener(this.port, this.ipAddress);
                listenerPort = this.port;
                listenerAddress = this.ipAddress;
                tcplistener.TcpConnectionEstablished += new TcpClientDelegate(tcplistener_TcpConnectionEstablished);
            }
            IsStopped = false;
            tcplistener.Start();
            taskThread.Start();
        }

        #region 任务管理器(接收消息)
        private int ReceiveInterval
        {
            get
            {
                return receiveInterval;
            }
            set
            {
                receiveInterval = value;
            }
        }
        /// <summary>
        /// 开启任务检查器
        /// </summary>
        private void TaskChecker()
        {
            // Polls until Stop or Dispose sets IsStopped; each pass works on a copied array so no
            // pool lock is held while reads are dispatched.
            while (!IsStopped)
            {
                // Returns null rather than an empty array when the pool is empty, hence both
                // checks below.
                TcpContext[] tcpContextList = TcpContextManager.Instance.GetTcpContextClone();
                if (tcpContextList != null && tcpContextList.Length > 0)
                {
                    foreach (TcpContext tc in tcpContextList)
                    {
                        if (IsStopped)
                        {
                            // Stopping mid-pass abandons the rest of the snapshot; the while
                            // condition then ends the loop.
                            ReceiveInterval = 1;
                            break;
                        }
                        try
                        {
                            // Disposed contexts and contexts already being drained by a reader are
                            // skipped, as are those with no bytes waiting.
                            if (tc != null && !tc.IsDispose && !tc.IsDataManaging && tc.NetStream.DataAvailable)
                            {
                                // Set before the asynchronous call so the next pass cannot
                                // dispatch a second reader; ReceiveData clears it when it
                                // finishes.
                                tc.IsDataManaging = true;
                                TcpContextDelegate tcc = new TcpContextDelegate(ReceiveData);
                                // BeginInvoke runs ReceiveData on a thread-pool thread, so the
                                // loop goes on without waiting for the read.
                                tcc.BeginInvoke(tc, null, null);
                                // The value is overwritten for every context, so the last one in
                                // the snapshot decides the sleep: with [data, no data] the loop
                                // still sleeps 1 ms, with [no data, data] it polls again at once.
                                ReceiveInterval = 0;
                            }
                            else
                                ReceiveInterval = 1;
                        }
                        catch (Exception e)
                        {
                            ReceiveInterval = 1;
                            logger.Error("TcpServer中任务管理器出错：", e);
                        }
                    }
                }
                else
                {
                    ReceiveInterval = 1;
                }
                if (ReceiveInterval > 0)
                {
                    Thread.Sleep(ReceiveInterval);
                }
            }
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="context"></param>
        private void ReceiveData(TcpContext context)
        {
            // The fixed header is read first; the body length comes out of it.
            int canReadLength = NetMessageHelper.MessageHeaderLength;//能接收的长度
            // Keeps reading while bytes remain, so a burst of several messages is drained in one
            // dispatch.
            while (context.NetStream.DataAvailable && !IsStopped)
            {
                
                byte[] bodyBuffer = null;
                try
                {
                    NetMessageHelper.ReceiveData(context, context.Buffer, 0, canReadLength);
                    NetMessageHeader msgHeader = NetMessageHelper.ParseMessageHeader(context.Buffer, 0);
                    // The token is checked before the header's body length is trusted.
                    if (!NetMessageHelper.ValidateMessageToken(msgHeader))
                    {
                        logger.Error("TcpServer接收消息时，验证消息头时出错！");
                        break;
                    }
                    // Summed as long so a huge declared length cannot wrap: a body length of
                    // int.MaxValue would overflow an int sum to a negative number and pass the
                    // size check, but as long it exceeds MaxMessageSize.
                    long totalLength = (long)canReadLength + msgHeader.MessageBodyLength;
                    if (totalLength > MaxMessageSize)
                    {
                        // Oversized messages are logged and not delivered.
                        logger.Warn(string.Format("TcpServer接收消息，发现消息超出限制大小，消息长度 {0} 大于 最大消息长度 {1},消息类型为{2}", totalLength.ToString(), MaxMessageSize.ToString(), msgHeader.MessageType));
                        long remaining = msgHeader.MessageBodyLength;
                        while (remaining > 0)
                        {
                            int chunk = (int)Math.Min(remaining, (long)context.Buffer.Length);
                            NetMessageHelper.ReceiveData(context, context.Buffer, 0, chunk);
                            remaining -= chunk;
                        }
                    }
                    else
                    {
                        NetMessage netMessage = new NetMessage();
                        netMessage.Header = msgHeader;
                        if (msgHeader.MessageBodyLength > 0)
                        {//需要判断消息的长度，如果消息长度大于总线的缓冲区，则需要重新开辟内存
                            // A body that fits is read into the context buffer at offset 0, over
                            // the header bytes already parsed; Body is then the whole buffer, so
                            // its length is the buffer size and MessageBodyLength tells the real
                            // length. The same buffer is refilled by the next message, so handlers
                            // must finish with it before returning.
                            if (totalLength <= recieveBuffSize)
                            {
                                NetMessageHelper.ReceiveData(context, context.Buffer, 0, msgHeader.MessageBodyLength);
                                netMessage.Body = context.Buffer;
                            }
                            else
                            {
                                // Bodies larger than the receive buffer get a buffer from
                                // BufferPool instead.
                                bodyBuffer = BufferPool.RentBuffer(msgHeader.MessageBodyLength);
                                NetMessageHelper.ReceiveData(context, bodyBuffer, 0, msgHeader.MessageBodyLength);
                                netMessage.Body = bodyBuffer;
                            }
                        }
                        if(netMessage != null)
                            ReceiveMessage(netMessage);
                    }
                }
                catch (Exception e)
                {

                    // A socket failure carried as the inner exception stores its code on the
                    // context and ends this read; other errors are logged and the loop goes on
                    // while data remains.
                    SocketException se = e.InnerException as SocketException;
                    if (se != null)
                    {
                        context.ErrorCode = se.ErrorCode;
                        break;
                    }
                    else
                    {
                        logger.Error("网络层接收数据时出错", e);
                    }
                }
            }
            // Lets the polling loop dispatch a new reader for this connection.
            context.IsDataManaging = false;
        }

        /// <summary>
        /// Raises the event synchronously, so the next message is not read until every handler has
        /// returned.
        /// </summary>
        private void ReceiveMessage(NetMessage msg)
        {
            if (receiverNetMessage != null)
            {
                receiverNetMessage(msg);
            }
        }
        #endregion
        /// <summary>
        /// 关闭监听
        /// </summary>
        public void Stop()
        {
            // Does nothing when already stopped; otherwise shuts down through Dispose.
            if (IsStopped)
                return;
            Dispose();
        }

        /// <summary>
        /// 释放监听
        /// </summary>
        public void Dispose()
        {
            // Set first so the polling loop and any running readers stop on their next check.
            IsStopped = true;
            if (!isDispose)
            {
                if (tcplistener != null)
                {
                    tcplistener.Stop();
                }
                if (tcpContextManager != null)
                {
                    // Disposes the manager's heartbeat timer and every pooled context.
                    tcpContextManager.Close();
                }
                isDispose = true;
                // The finalizer only repeats this work, so it is skipped once disposal has run.
                GC.SuppressFinalize(this);
            }
        }
    }
}
