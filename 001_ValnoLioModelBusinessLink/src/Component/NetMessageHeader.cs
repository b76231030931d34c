using System;
using System.Text;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// NetMessageHeader类
    /// </summary>
    [Serializable]
    public class NetMessageHeader : IContract
    {
        /// <summary>
        /// 是否压缩
        /// </summary>
        private bool zipMe;
        /// <summary>
        /// 消息体长度
        /// </summary>
        private int messageBodyLength;
        /// <summary>
        /// 发送方
        /// </summary>
        private string sender;
        /// <summary>
        /// 接收方
        /// </summary>
        private string receiver;
        /// <summary>
        /// 校验字段，默认"@@@@"
        /// </summary>
        private string token;
        /// <summary>
        /// 消息类型
        /// </summary>
        private string messageType;
        /// <summary>
        /// 对象类型
        /// </summary>
        /// 
        private DataTypeEnum dataType;
        /// <summary>
        /// 传输优先级
        /// </summary>
        private MessagePriority priority;

        public MessagePriority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }
        public int MessageBodyLength
        {
            get
            {
                return messageBodyLength;
            }
            set
            {
                messageBodyLength = value;
            }
        }
        public string MessageType
        {
            get
            {
                return messageType;
            }
            set
            {
                messageType = value;
            }
        }
        public string Sender
        {
            get
            {
                return sender;
            }
            set
            {
                sender = value;
            }
        }
        public string Receiver
        {
            get
            {
                return receiver;
            }
            set
            {
                receiver = value;
            }
        }
        public string Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }

        public NetMessageHeader()
        {
            this.token = "@@@@";
        }

        /// <summary>
        /// 颠倒发送方向
        /// </summary>
        public void OverturnSourceDest()
        {
            string oldSender = this.sender;
            this.sender = this.receiver;
            this.receiver = oldSender;
        }
        public bool ZipMe
        {
            get
            {
                return zipMe;
            }
            set
            {
                zipMe = value;
            }
        }
        public DataTypeEnum DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }

        public int GetStreamLength()
        {
            return NetMessageHelper.MessageHeaderLength;
        }
        /// <summary>
        /// 转换为流
        /// </summary>
        /// <returns></returns>
        public byte[] ToStream()
        {
            byte[] tmp = new byte[GetStreamLength()];

            int offset = 0;
            byte[] tokenBytes = NetMessageHelper.GetBytesFromStr(this.Token);
            for (int i = 0; i < tokenBytes.Length; i++)
            {
                tmp[offset + i] = tokenBytes[i];
            }
            offset += 4;
            byte[] receiverBytes = NetMessageHelper.GetBytesFromStr(this.Receiver);
            for (int i = 0; i < receiverBytes.Length; i++)
            {
                tmp[offset + i] = receiverBytes[i];
            }
            offset += 20;
            byte[] senderBytes = NetMessageHelper.GetBytesFromStr(this.Sender);
            for (int i = 0; i < senderBytes.Length; i++)
            {
                tmp[offset + i] = senderBytes[i];
            }
            offset += 20;
            byte[] zipMe = BitConverter.GetBytes(this.ZipMe);
            for (int i = 0; i < zipMe.Length; i++)
            {
                tmp[offset + i] = zipMe[i];
            }
            offset += 4;
            byte[] dataType = BitConverter.GetBytes((int)this.DataType);
            for (int i = 0; i < dataType.Length; i++)
            {
                tmp[offset + i] = dataType[i];
            }
            offset += 4;
            byte[] priority = BitConverter.GetBytes((int)this.Priority);
            for (int i = 0; i < priority.Length; i++)
            {
                tmp[offset + i] = priority[i];
            }
            offset += 4;
            byte[] messageBodyLength = BitConverter.GetBytes(this.MessageBodyLength);
            for (int i = 0; i < messageBodyLength.Length; i++)
            {
                tmp[offset + i] = messageBodyLength[i];
            }
            offset += 8;
            byte[] messageType = NetMessageHelper.GetBytesFromStr(this.MessageType);
            for (int i = 0; i < messageType.Length; i++)
            {
                tmp[offset + i] = messageType[i];
            }
            offset += 150;
            return tmp;
        }

        /// <summary>
        /// 转成流
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="offset"></param>
        public void ToStream(byte[] buff, int offset)
        {
            byte[] tmp = ToStream();
            for (int i = 0; i < tmp.Length; i++)
            {
                buff[offset + i] = tmp[i];
            }
        }

        /// <summary>
        /// 填充自身
        /// </summary>
        /// <param name="data"></param>
        public void FillMyself(byte[] data, int offset)
        {
            int nCurOffset = offset;
            this.Token = NetMessageHelper.GetStrFromStream(data, nCurOffset, 4);
            nCurOffset += 4;

            this.Receiver = NetMessageHelper.GetStrFromStream(data, nCurOffset, 20).TrimEnd('\0');
            nCurOffset += 20;
            this.Sender = NetMessageHelper.GetStrFromStream(data, nCurOffset, 20).TrimEnd('\0');
            nCurOffset += 20;
            this.ZipMe = BitConverter.ToBoolean(data, nCurOffset);
            nCurOffset += 4;
            this.DataType = (DataTypeEnum)BitConverter.ToInt32(data, nCurOffset);
            nCurOffset += 4;
            this.Priority = (MessagePriority)BitConverter.ToInt32(data, nCurOffset);
            nCurOffset += 4;
            this.MessageBodyLength = BitConverter.ToInt32(data, nCurOffset);
            nCurOffset += 8;
            this.MessageType = NetMessageHelper.GetStrFromStream(data, nCurOffset, 150).TrimEnd('\0');
            nCurOffset += 150;
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            NetMessageHeader copyObject = new NetMessageHeader();
            copyObject.MessageBodyLength = this.messageBodyLength;
            copyObject.Receiver = this.receiver;
            copyObject.Sender = this.sender;
            copyObject.Priority = this.priority;
            copyObject.DataType = this.dataType;
            copyObject.Token = this.token;
            copyObject.ZipMe = this.zipMe;
            copyObject.MessageType = this.messageType;
            return copyObject;
        }
    }


}
