using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using ValnoLio.Model.Business.Link.Ipc;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Frameworks.Logger;

namespace ValnoLio.Model.Business.Link.Mediator
{
    /// <summary>
    /// 表示通信客户端中介者，消息客户端通过本对像完成消息订阅，取消订阅及发布
    /// </summary>
    internal class LinkClientMediator : MediatorBase
    {
        private static ILogger logger = LinkLog.Logger;
        private static readonly object syncObject = new object();
        private static LinkClientMediator instance;
        private static IpcChannel clientChannel;

        /// <summary>
        /// 获取 本对像（采用双检锁确保线程安全）
        /// </summary>
        /// <returns></returns>
        internal static LinkClientMediator GetInstance()
        {
            if (instance == null)
            {
                lock (syncObject)
                {
                    if (instance == null)
                    {
                        instance = new LinkClientMediator();
                    }
                }
            }
            return instance;
        }

        private LinkClientMediator()
        {

        }

        /// <summary>
        /// 创建并注册IPC客户端信道
        /// </summary>
        private void RegisterIpcClientChannel()
        {
            if (clientChannel == null)
            {
                lock (syncObject)
                {
                    if (clientChannel == null)
                    {
                        BinaryClientFormatterSinkProvider clientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();
                        try
                        {
                            clientChannel = new IpcChannel(ClientChannelProperties, clientFormatterSinkProvider, null);
                            ChannelServices.RegisterChannel(clientChannel, false);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(string.Format("注册IPC客户端信道出现异常：{0}", ex.Message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 注销IPC客户端信道
        /// </summary>
        internal void UnRegisterIpcClientChannel()
        {
            if (clientChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(clientChannel);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("注销IPC客户端信道出现异常，具体原因：{0}", ex.Message));
                }
                clientChannel = null;
            }
        }

        #region 外部接口

        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <typeparam name="T">消息类型</typeparam>
        /// <param name="handler">订阅消息方法</param>
        internal void SubscribeEvent<T>(MessageAvailableHandler handler) where T : class
        {
            RegisterIpcClientChannel();//注册客户端信道
            EventClientInstance.SubscribeEvent<T>(handler);
        }

        /// <summary>
        /// 取消订阅事件
        /// </summary>
        /// <typeparam name="T">消息类型</typeparam>
        /// <param name="handler">订阅消息方法</param>
        internal void UnSubscribeEvent<T>(MessageAvailableHandler handler)
            where T : class
        {
            RegisterIpcClientChannel();//注册客户端信道	
            EventClientInstance.UnSubscribeEvent<T>(handler);
        }

        /// <summary>
        /// 发布单个消息
        /// </summary>
        /// <param name="message"></param>
        internal void PublishEvent(IMessage message)
        {
            RegisterIpcClientChannel();//注册客户端信道	
            EventClientInstance.RaiseEvent(message);
        }

        /// <summary>
        /// 发布多个消息
        /// </summary>
        /// <param name="messageList"></param>
        internal void PublishEvent(List<IMessage> messageList)
        {
            foreach (IMessage message in messageList)
            {
                PublishEvent(message);
            }
        }
        #endregion
    }
}
