using System;
using System.Collections.Generic;
using System.Collections;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 客户端通讯队列
    /// </summary>
    internal class ClientMessageQueue
    {
        /// <summary>
        /// 下发命令队列
        /// </summary>
        private Queue _downQueues;
        /// <summary>
        /// 上行命令队列
        /// </summary>
        private Queue _upQueues;

        private static ClientMessageQueue cInstance = new ClientMessageQueue();

        private ClientMessageQueue()
        {
            _downQueues =   Queue.Synchronized(new Queue());
            _upQueues   =   Queue.Synchronized(new Queue());
        }

        /// <summary>
        /// 队列实例
        /// </summary>
        public static ClientMessageQueue Instance
        {
            get
            {
                return cInstance;
            }
        }
        /// <summary>
        /// 消息入下行队列
        /// </summary>
        /// <param name="ClientMessage"></param>
        public void EnqueueDown(IMessage ClientMessage)
        {
            lock (_downQueues.SyncRoot)
            {
                _downQueues.Enqueue(ClientMessage);
            }
        }
        /// <summary>
        /// 消息入上行队列
        /// </summary>
        /// <param name="upMessage"></param>
        public void EnqueueUp(ILinkMessage upMessage)
        {
            lock (_upQueues.SyncRoot)
            {
                _upQueues.Enqueue(upMessage);
            }
        }

        /// <summary>
        /// 下行队列出列
        /// </summary>
        /// <returns></returns>
        public IMessage DequeueDown()
        {
            IMessage ret = null;
            lock (_downQueues.SyncRoot)
            {
                if (_downQueues.Count > 0)
                {
                    ret = _downQueues.Dequeue() as IMessage;
                }
            }
            return ret;
        }
        /// <summary>
        /// 上行队列出列
        /// </summary>
        /// <returns></returns>
        public ILinkMessage DequeueUp()
        {
            ILinkMessage ret = null;
            lock (_upQueues.SyncRoot)
            {
                if (_upQueues.Count > 0)
                {
                    ret = _upQueues.Dequeue() as ILinkMessage;
                }
            }
            return ret;
        }

        /// <summary>
        /// 下行消息数
        /// </summary>
        public int DownCount
        {
            get
            {
                return _downQueues.Count;
            }
        }
        /// <summary>
        /// 上行消息数
        /// </summary>
        public int UpCount
        {
            get
            {
                return _upQueues.Count;
            }
        }
        /// <summary>
        /// 清空下行队列
        /// </summary>
        public void ClearDown()
        {
            lock (_downQueues.SyncRoot)
            {
                _downQueues.Clear();
            }
        }
        /// <summary>
        /// 清空上行队列
        /// </summary>
        public void ClearUp()
        {
            lock (_upQueues.SyncRoot)
            {
                _upQueues.Clear();
            }
        }


        /// <summary>
        /// 下行队列全部出列
        /// </summary>
        /// <returns></returns>
        public IMessage[] DequeueDownAll()
        {
            IMessage[] ret = null;
            if (_downQueues.Count > 0)
            {
                lock (_downQueues.SyncRoot)
                {
                    ret = new IMessage[_downQueues.Count];
                    _downQueues.CopyTo(ret, 0);
                    _downQueues.Clear();
                }
            }
            return ret;
        }
        /// <summary>
        /// 上行队列全部出列
        /// </summary>
        /// <returns></returns>
        public ILinkMessage[] DequeueUpAll()
        {
            ILinkMessage[] ret = null;
            if (_upQueues.Count > 0)
            {
                lock (_upQueues.SyncRoot)
                {
                    ret = new ILinkMessage[_upQueues.Count];
                    _upQueues.CopyTo(ret, 0);
                    _upQueues.Clear();
                }
            }
            return ret;
        }

    }
}
