using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Tcp;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// NetMessage操作类
    /// </summary>
    public class NetMessageHelper
    {
        private static ILogger logger = LinkLog.Logger;

        /// <summary>
        /// NetMessageHeader长度
        /// </summary>
        public static int MessageHeaderLength
        {
            get
            {
                return 214; 
            }
        }

        /// <summary>
        /// 解析报文头文件
        /// </summary>
        /// <returns></returns>
        public static NetMessageHeader ParseMessageHeader(byte[] data, int offset)
        {
            NetMessageHeader header = new NetMessageHeader();
            header.FillMyself(data, offset);
            return header;
        }

        /// <summary>
        /// 校验消息头
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public static bool ValidateMessageToken(NetMessageHeader header)
        {
            return header.Token == "@@@@";
        }

        /// <summary>
        /// 从流中获取字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string GetStrFromStream(byte[] stream, int offset, int len)
        {
            if (stream == null)
                return null;
            string ret = Encoding.Default.GetString(stream, offset, len);
            return ret;
        }

        /// <summary>
        /// 从字符串获取流
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        public static byte[] GetBytesFromStr(string ss)
        {
            if (ss == null)
            {
                return new byte[0];
            }
            return Encoding.Default.GetBytes(ss);
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static byte[] ReceiveData(TcpContext context, int size)
        {
            byte[] buff = new byte[size];
            ReceiveData(context, buff, 0, size);
            return buff;
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="buff"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        public static void ReceiveData(TcpContext context, byte[] buff, int offset, int size)
        {
            int bytesread = 0;
            int totalread = 0;
            int curOffset = offset;


            while (totalread < size)
            {
                int exceptSize = size - totalread;
                try
                {
                    if (exceptSize > 0)
                    {
                        bytesread = context.Read(buff, curOffset, exceptSize);
                        if (bytesread <= 0)
                        {
                            throw new IOException("连接已关闭", new SocketException((int)SocketError.ConnectionReset));
                        }
                    }
                    else
                    {
                        logger.Warn("ExceptSize小于零");
                    }
                    

                }catch(Exception e)
                {
                    logger.Error(string.Format("接收消息出错：Buff :{0} curOffset:{1} exceptSize:{2}", buff.Length,curOffset, exceptSize), e);
                    throw e;
                }
                curOffset += bytesread;
                totalread += bytesread;
            }
        }
        /// <summary>
        /// 将实体转换为流消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static NetMessage PopulateNetMessage(IMessage message)
        {
            NetMessageHeader header = new NetMessageHeader();
            header.DataType = DataTypeEnum.NormalData;
            if (message.Sender != null)
                header.Sender = message.Sender;
            header.Priority = message.Priority;
            
            byte[] data = SerializeHelper.SerializeObject(message);
            header.MessageBodyLength = data.Length;
            NetMessage netMessage = new NetMessage();
            netMessage.Header = header;
            netMessage.Body = data;
            return netMessage;
        }
    }
}
