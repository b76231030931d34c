/*
 * Wraps one pooled connection: its TcpClient and stream, a receive buffer sized at construction,
 * the remote IP, network and direction tags, and a random GUID key. Write and Read are serialized
 * by separate locks and do nothing once the context is disposed. The volatile flags IsDataManaging
 * and IsDataSending are set by readers and senders to keep others off a busy connection. ErrorCode
 * holds the last socket error recorded by the receive path or by the heartbeat probe.
 */
using System;
using System.Net.Sockets;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Component;

namespace ValnoLio.Model.Business.Link.Tcp
{
    /// <summary>
    /// 在Tcp池中管理的上下文
    /// </summary>
    public class TcpContext:IDisposable
    {
        /// <summary>
        /// 网络流
        /// </summary>
        SafeNetworkStream netStream = null;
        TcpClient tcpClient = null;
        /// <summary>
        /// 消息接收缓存
        /// </summary>
        byte[] buffer;
        /// <summary>
        /// 正在处理消息
        /// </summary>
        private volatile bool isDataManaging = false;
        /// <summary>
        /// 正在发送消息
        /// </summary>
        private volatile bool isDataSending = false;
        private volatile MessagePriority priority = MessagePriority.Normal;
        /// <summary>
        /// A new GUID for every instance, so one remote IP can own several entries in the pool.
        /// </summary>
        private string tcpKey = Guid.NewGuid().ToString();
        private string remoteIP;
        private NetWorkType netType;
        private TcpContextType tcpContextType;
        /// <summary>
        /// Socket错误码
        /// </summary>
        private int errorCode; 

        #region 构造函数
        public TcpContext(TcpClient _tcpClient, int buffSize, string _remoteIP, NetWorkType _netType, TcpContextType _tcpContextType)
        {
            tcpClient = _tcpClient;
            // The stream is obtained at construction, so the client must already be connected.
            netStream = new SafeNetworkStream(_tcpClient.GetStream());
            // Holds the header and any body that fits; ReceiveData reuses it for every message on
            // this connection.
            buffer = new byte[buffSize];
            remoteIP = _remoteIP;
            netType = _netType;
            tcpContextType = _tcpContextType;
            errorCode = 0;
        }
        ~TcpContext()
        {
            Dispose();
        }
        #endregion
        public string Key
        {
            get
            {
                return tcpKey;
            }
        }
        public int ErrorCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
            }
        }
        public SafeNetworkStream NetStream
        {
            get
            {
                return netStream;
            }
        }
        /// <summary>
        /// Reports true unless querying NetworkStream.DataAvailable throws, so it tells whether the
        /// stream can still be queried, not whether bytes are waiting.
        /// </summary>
        public bool DataAvailable
        {
            get
            {

                bool available = true;
                try
                {
                    bool isData = NetStream.NetworkStream.DataAvailable;
                }
                catch (Exception e)
                {
                    e.GetHashCode();
                    available = false;
                }
                return available;
            }
        }
        public bool IsConnected
        {
            get
            {
                return tcpClient.Connected;
            }
        }
        public bool CanWrite
        {
            get
            {
                // Returns false once disposed without touching the stream; the heartbeat uses this
                // to drop dead contexts.
                return isDispose ? false : netStream.NetworkStream.CanWrite;
            }
        }
        public bool CanRead
        {
            get
            {
                return isDispose ? false : netStream.NetworkStream.CanRead;
            }
        }


        public string RemoteIP
        {
            get
            {
                return remoteIP;
            }
        }

        /// <summary>
        /// 报文缓冲区
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return buffer;
            }
        }

        /// <summary>
        /// 发送锁定
        /// </summary>
        private object syncWriteObj = new object();
        /// <summary>
        /// 接收锁定
        /// </summary>
        private object syncReadObj = new object();

        public bool IsDataManaging
        {
            get { return isDataManaging; }
            set { isDataManaging = value; }
        }
        public bool IsDataSending
        {
            get { return isDataSending; }
            set { isDataSending = value; }
        }

        public MessagePriority Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public TcpContextType ContextType
        {
            get { return tcpContextType; }
            set { tcpContextType = value; }
        }
        public NetWorkType NetType
        {
            get { return netType; }
            set { netType = value; }
        }

        #region 方法
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        public void Write(byte[] buffer, int offset, int size)
        {
            if (isDispose)
                return;
            lock (syncWriteObj)
            {
                NetStream.Write(buffer, offset, size);
            }
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public int Read(byte[] buffer, int offset, int size)
        {
            if (isDispose)
                return 0;
            lock (syncReadObj)
            {
                return NetStream.Read(buffer, offset, size);
            }

        }
        #endregion

        #region IDispose
        private bool isDispose = false;
        public bool IsDispose
        {
            get
            {
                return isDispose;
            }
        }

        /// <summary>
        /// Runs once under a lock on this instance; the flag is set in finally, so even if Close
        /// throws the context counts as disposed and the exception still reaches the caller.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (!isDispose)
                {
                    try
                    {
                        if (tcpClient != null)
                        {
                            tcpClient.Close();
                        }
                    }
                    finally
                    {
                        isDispose = true;
                    }

                }
            }
        }
        #endregion
    }
}
