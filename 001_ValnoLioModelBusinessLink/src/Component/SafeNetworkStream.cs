using System;
using System.Net.Sockets;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 网络流的封装
    /// </summary>
    public class SafeNetworkStream
    {
        private NetworkStream stream = null;
        private bool isDisposed = false;
        private ILogger logger = LinkLog.Logger;
        private static object lockForRead = new object();
        private static object lockForWrite = new object();

        public SafeNetworkStream()
        {

        }

        /// <summary>
        /// SafeNetworkStream
        /// </summary>
        /// <param name="netStream"></param>
        public SafeNetworkStream(NetworkStream netStream)
        {
            stream = netStream;
        }

        /// <summary>
        /// 写数据操作
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        public void Write(byte[] buffer, int offset, int size)
        {
            if (!isDisposed)
            {
                    stream.Write(buffer, offset, size);
            }
        }

        /// <summary>
        /// 读数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public int Read(byte[] buffer, int offset, int size)
        {
            if (!isDisposed)
            {
                    return stream.Read(buffer, offset, size);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Flush
        /// </summary>
        public void Flush()
        {
            stream.Flush();
        }

        /// <summary>
        /// 获取NetworkStream
        /// </summary>
        public NetworkStream NetworkStream
        {
            get
            {
                return stream;
            }
        }
        public bool DataAvailable
        {
            get
            {
                bool result = false;
                try
                {
                    result = stream.DataAvailable;
                }
                catch (Exception)
                {
                    result = false;
                }
                return result;
            }
        }
    }

    public class ReadObject
    {
        public int ByteCount;
    }
}
