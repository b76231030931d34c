using System;
using System.Xml.Serialization;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// NetMessage类
    /// 包括NetMessageHeader和NetMessageBody两部分组成
    /// </summary>
    [Serializable]
    public class NetMessage
    {
        private NetMessageHeader header;
        private object tag;
        public NetMessageHeader Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }
        private byte[] body = null;
        private int bodyOffset = 0;
        public byte[] Body
        {
            get
            {
                return body;
            }
            set
            {
                body = value;
            }
        }
        /// <summary>
        /// Body所在偏移
        /// </summary>
        public int BodyOffset
        {
            get
            {
                return bodyOffset;
            }
            set
            {
                bodyOffset = value;
            }
        }
      
        /// <summary>
        /// 客户端balance时用
        /// </summary>
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public NetMessage()
        {
        }

        public NetMessage(NetMessageHeader header, byte[] body)
        {
            Header = header;
            Body = body;
            if (Body == null)
            {
                Header.MessageBodyLength = 0;
            }
            else
            {
                Header.MessageBodyLength = Body.Length;
            }
        }

        public NetMessage(NetMessageHeader header, byte[] body, int bodyOffset, int bodyLen)
        {
            Header = header;
            Body = body;
            BodyOffset = bodyOffset;
            Header.MessageBodyLength = bodyLen;
        }
        
        /// <summary>
        /// 转换为流
        /// </summary>
        /// <returns></returns>
        public byte[] ToStream()
        {
            if (Body == null)
            {
                return Header.ToStream();
            }
            else
            {
                int headerLength = Header.GetStreamLength();
                byte[] tmp = new byte[headerLength + Header.MessageBodyLength];
                Header.ToStream(tmp, 0);
                for (int i = 0; i < Header.MessageBodyLength; i++)
                {
                    tmp[headerLength + i] = Body[BodyOffset + i];
                }
                return tmp;
            }
        }

        /// <summary>
        /// 网络消息的长度
        /// </summary>
        public int Length
        {
            get
            {
                return (Header.GetStreamLength() + Header.MessageBodyLength);
            }

        }

    }

    internal class NetMessageBody : IContract
    {

        public int GetStreamLength()
        {
            return this.ToStream().Length;
        }

        public byte[] ToStream()
        {
            return SerializeHelper.SerializeObject(this);
        }

        public void ToStream(byte[] buff, int offset)
        {
        }

    }
}
