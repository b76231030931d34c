using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 命令队列
    /// </summary>
    public class MessageBusQueue
    {
        private static object asny = new object();
        private static MessageBusQueue cInstance = new MessageBusQueue();
        /// <summary>
        /// 优先级高的队列
        /// </summary>
        private Queue _highQueues;
        /// <summary>
        /// 优先级普通的队列
        /// </summary>
        private Queue _normalQueues;
        /// <summary>
        /// 优先级低的队列
        /// </summary>
        private Queue _lowQueues;

        public Int64 InMessageCount
        {
            get
            {
                if (inMessageCount > 100000000)
                    inMessageCount = 0;
                return inMessageCount;
            }
        }
        public Int64 OutMessageCount
        {
            get
            {
                if (outMessageCount > 100000000)
                  outMessageCount = 0;
                return outMessageCount;
            }
        }

        private Int64 inMessageCount = 0;
        private Int64 outMessageCount = 0;

        private MessageBusQueue()
        {
            _highQueues     =   Queue.Synchronized(new Queue());
            _normalQueues   =   Queue.Synchronized(new Queue());
            _lowQueues      =   Queue.Synchronized(new Queue());
        }
        /// <summary>
        /// 队列实例
        /// </summary>
        public static MessageBusQueue Instance
        {
            get
            {
                return cInstance;
            }
        }
        /// <summary>
        /// 消息入队列
        /// </summary>
        /// <param name="Message"></param>
        internal void Enqueue(ILinkMessage Message)
        {
            switch (Message.Priority)
            {
                case MessagePriority.High:
                    _highQueues.Enqueue(Message);
                    break;
                case MessagePriority.Normal:
                    _normalQueues.Enqueue(Message);
                    break;
                case MessagePriority.Low:
                    _lowQueues.Enqueue(Message);
                    break;
                default:
                    _normalQueues.Enqueue(Message);
                    break;
            }
            Interlocked.Increment(ref inMessageCount);
        }

        /// <summary>
        /// 优先级高的队列出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage DequeueHigh()
        {
            ILinkMessage ret = null;
            lock (_highQueues.SyncRoot)
            {
                if (_highQueues.Count > 0)
                {
                    ret = _highQueues.Dequeue() as ILinkMessage;
                }
            }
            if (ret != null) outMessageCount++;
            return ret;
        }

        /// <summary>
        /// 优先级普通的队列出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage DequeueNormal()
        {
            ILinkMessage ret = null;
            lock (_normalQueues.SyncRoot)
            {
                if (_normalQueues.Count > 0)
                {
                    ret = _normalQueues.Dequeue() as ILinkMessage;
                }
            }
            if (ret != null) outMessageCount++;
            return ret;
        }

        /// <summary>
        /// 优先级低的队列出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage DequeueLow()
        {
            ILinkMessage ret = null;
            lock (_lowQueues.SyncRoot)
            {
                if (_lowQueues.Count > 0)
                {
                    ret = _lowQueues.Dequeue() as ILinkMessage;
                }
            }
             if (ret != null) outMessageCount++;
            return ret;

        }

        /// <summary>
        /// 优先级高的队列命名数
        /// </summary>
        public int HighCount
        {
            get
            {
                return _highQueues.Count;
            }
        }
        /// <summary>
        /// 优先级普通的队列命名数
        /// </summary>
        public int NormalCount
        {
            get
            {
                return _normalQueues.Count;
            }
        }
        /// <summary>
        /// 优先级低的队列命名数
        /// </summary>
        public int LowCount
        {
            get
            {
                return _lowQueues.Count;
            }
        }

        /// <summary>
        /// 清空优先级高的队列
        /// </summary>
        public void ClearHigh()
        {
            _highQueues.Clear();
        }
        /// <summary>
        /// 清空优先级普通的队列
        /// </summary>
        public void ClearNormal()
        {
            _normalQueues.Clear();
        }
        /// <summary>
        /// 清空优先级低的队列
        /// </summary>

        public void ClearLow()
        {
            _lowQueues.Clear();
        }
        /// <summary>
        /// 优先级高的队列全部出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage[] DequeueHighAll()
        {
            ILinkMessage[] ret = null;
            if (_highQueues.Count > 0)
            {
                lock (_highQueues.SyncRoot)
                {
                    ret = new ILinkMessage[_highQueues.Count];
                    _highQueues.CopyTo(ret, 0);
                    _highQueues.Clear();
                }
            }
            if (ret != null)
            {
                outMessageCount += ret.Length;  
            }
            return ret;
        }

        /// <summary>
        /// 优先级普通的队列全部出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage[] DequeueNormalAll()
        {
            ILinkMessage[] ret = null;
            if (_normalQueues.Count > 0)
            {
                lock (_normalQueues.SyncRoot)
                {
                    ret = new ILinkMessage[_normalQueues.Count];
                    _normalQueues.CopyTo(ret, 0);
                    _normalQueues.Clear();
                }
            }
            if (ret != null)
            {
                outMessageCount += ret.Length;
            }
            return ret;
        }

        /// <summary>
        /// 优先级低的队列全部出列
        /// </summary>
        /// <returns></returns>
        internal ILinkMessage[] DequeueLowAll()
        {
            ILinkMessage[] ret = null;
            if (_lowQueues.Count > 0)
            {
                lock (_lowQueues.SyncRoot)
                {
                    ret = new ILinkMessage[_lowQueues.Count];
                    _lowQueues.CopyTo(ret, 0);
                    _lowQueues.Clear();
                }
            }
            if (ret != null)
            {
                outMessageCount += ret.Length;
            }
            return ret;
        }
    }


}
