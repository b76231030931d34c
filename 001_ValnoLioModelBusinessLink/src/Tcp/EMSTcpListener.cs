/*
 * Accepts incoming TCP connections and hands each one, with buffer sizes and timeouts from
 * LinkConfig, to the TcpConnectionEstablished handler. The constructor binds and starts the socket
 * listener and launches DoListen in the background, but DoListen only accepts once Start clears
 * StateIsStop; until then, connections wait in the listener's backlog. DoListen polls every 100
 * ms, begins one accept when a connection is pending, and waits for the callback to signal the
 * listener's own event before looking again. Dispose stops the listener and ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using ValnoLio.Frameworks.Logger;

using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;

namespace ValnoLio.Model.Business.Link.Tcp
{
    /// <summary>
    ///  Tcp监听类，监听到连接之后代理到注册的方法中
    /// </summary>
    public class EmsTcpListener:IDisposable
    {
        public event TcpClientDelegate TcpConnectionEstablished;
        /// <summary>
        /// Static, so this event is shared by every listener instance in the process.
        /// </summary>
        public static ManualResetEvent tcpClientConnected = new ManualResetEvent(false);
        private readonly ManualResetEvent acceptCompleted = new ManualResetEvent(false);
        public EmsTcpListener(int port):this(port,string.Empty)
        {        
        }
        private TcpListener tcpListener = null;
        private volatile bool StateIsStop = true;
        public ILogger logger = LinkLog.Logger;
        /// <summary>
        /// Volatile, like StateIsStop, because DoListen reads these flags on another thread.
        /// </summary>
        private volatile bool toDispose = false;
        public EmsTcpListener(int port, string ip)
        {
            IPAddress bindToAddress = IPAddress.Any;
            if (!string.IsNullOrEmpty(ip))
            {
                // IPAddress.Parse throws on text that is not an address, so a bad ip fails the
                // constructor before anything starts.
                bindToAddress = IPAddress.Parse(ip);
            }
            tcpListener = new TcpListener(bindToAddress, port);
            tcpListener.Start();
            SimpleDelegate sd = new SimpleDelegate(DoListen);
            // BeginInvoke runs DoListen asynchronously on a thread-pool thread, so the constructor
            // returns at once.
            sd.BeginInvoke(null, null);
        }
        /// <summary>
        /// 开始监听
        /// </summary>
        private void DoListen()
        {
            while (!toDispose)
            {
                if (StateIsStop)
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                if (!tcpListener.Pending())
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                acceptCompleted.Reset();
                tcpListener.BeginAcceptTcpClient(new AsyncCallback(DoAcceptTcpClientCallback), tcpListener);
                // Waits at most LinkConfig.ConnectTimeout milliseconds for the callback; on
                // timeout it logs a warning and goes back to polling.
                if (!acceptCompleted.WaitOne(LinkConfig.ConnectTimeout, false))
                {
                    logger.Warn("TcpListener监听回调创建Socket连接时，出现超时现象，请检查网络");
                    continue;
                }
            }
        }

       /// <summary>
       /// 连接回调函数
       /// </summary>
       /// <param name="ar"></param>
        private void DoAcceptTcpClientCallback(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;
            TcpClient client = null;
            try
            {
                client = listener.EndAcceptTcpClient(ar);
                // With no handler attached, the accepted client is neither configured nor passed
                // on.
                if (TcpConnectionEstablished != null)
                {
                    if (!client.Connected)
                    {
                        logger.Warn("TcpListener监听的TcpClient出现Connected为false");
                        return;
                    }
                    client.ReceiveBufferSize = LinkConfig.ReceiveBufferSize;
                    client.ReceiveTimeout = LinkConfig.ReceiveTimeout;
                    client.SendBufferSize = LinkConfig.SendBufferSize;
                    client.SendTimeout = LinkConfig.SendTimeout;
                    TcpClient accepted = client;
                    client = null;
                    TcpConnectionEstablished(accepted);
                }
            }
            catch (Exception ex)
            {
                logger.Error("TcpListener监听回调出错", ex);
            }
            finally
            {
                // Signalled on every path, errors included, so DoListen goes on as soon as a
                // callback finishes instead of waiting out the timeout.
                if (client != null)
                    client.Close();
                acceptCompleted.Set();
            }
        }
        /// <summary>
        /// 开启监听
        /// </summary>
        public void Start()
        {
            if (!StateIsStop)
                return;
            tcpListener.Start();
            StateIsStop = false;
        }
        /// <summary>
        /// 停止监听
        /// </summary>
        public void Stop()
        {
            if (StateIsStop)
                return;
            tcpListener.Stop();
            StateIsStop = true;
        }


        public void Dispose()
        {
            this.Stop();
            tcpListener.Stop();
            // Setting toDispose after Stop ends the DoListen loop within about 100 ms, since in
            // the stopped state the loop only sleeps and rechecks.
            this.toDispose = true;
        }
    }
}
