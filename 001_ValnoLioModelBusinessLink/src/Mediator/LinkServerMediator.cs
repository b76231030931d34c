using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using ValnoLio.Model.Business.Link.Ipc;
using System.Runtime.Serialization.Formatters;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Frameworks.Logger;

namespace ValnoLio.Model.Business.Link.Mediator
{
    /// <summary>
    /// 表示通信服务器端中介者
    /// </summary>
    internal class LinkServerMediator : MediatorBase
    {
        private static ILogger logger = LinkLog.Logger;
        private static readonly object messagelock = new object();
        private static LinkServerMediator instance;
        private static IpcChannel serverChannel;
        private static Hashtable serverCollection = new Hashtable();
        private EventServer remoteServer;//服务端消息远程管理对象
        /// <summary>
        /// 服务端消息远程管理对象
        /// </summary>
        public EventServer RemoteServer
        {
            get { return remoteServer; }
        }

        /// <summary>
        /// 获取 本对像（采用双检锁确保线程安全）
        /// </summary>
        /// <returns></returns>
        internal static LinkServerMediator GetInstance()
        {
            if (instance == null)
            {
                lock (messagelock)
                {
                    if (instance == null)
                    {
                        instance = new LinkServerMediator();
                    }
                }
            }
            return instance;
        }

        private LinkServerMediator()
        {
            RegisterIpcServerChannel();
        }

        /// <summary>
        /// 开始启动消息服务
        /// </summary>
        internal void StartMessageServer()
        {
            if (serverChannel == null)
            {
                RegisterIpcServerChannel();
            }
            RegisterServerType(typeof(EventServer));
        }

        /// <summary>
        /// 停止消息服务管理远程对象
        /// </summary>
        internal void StopMessageServer()
        {
            UnRegisterServerType(typeof(EventServer));
            UnRegisterIpcServerChannel();
        }

        #region 通用方法
        /// <summary>
        /// 创建并注册IPC通讯管道服务器端
        /// </summary>
        private void RegisterIpcServerChannel()
        {
            try
            {
                //为IpcChannel指明类型过滤器
                BinaryServerFormatterSinkProvider serverFormatterSinkProvider = new BinaryServerFormatterSinkProvider();
                serverFormatterSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
                //实例化管道对象
                serverChannel = new IpcChannel(ServerChannelProperties, null, serverFormatterSinkProvider);
                //注册通道管道
                ChannelServices.RegisterChannel(serverChannel, false);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("注册服务期端IPC通道出错:{0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// 注销IPC通讯管道服务器端
        /// </summary>
        private void UnRegisterIpcServerChannel()
        {
            if (serverChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(serverChannel);
                    serverChannel = null;
                }
                catch (Exception ex)
                {
                    logger.Error("注销IPC管道出错:", ex);
                }
            }
        }

        /// <summary>
        /// 注册服务器端类型
        /// </summary>
        /// <param name="serverType">远程类型</param>
        private void RegisterServerType(Type serverType)
        {
            try
            {
                MarshalByRefObject marshalByRefObject;

                if (!serverCollection.ContainsKey(serverType.ToString()))
                {
                    marshalByRefObject = Activator.CreateInstance(serverType) as MarshalByRefObject;
                    serverCollection.Add(serverType.ToString(), marshalByRefObject);
                }
                else
                {
                    marshalByRefObject = serverCollection[serverType.ToString()] as MarshalByRefObject;
                }

                RemotingServices.Marshal(marshalByRefObject, ObjectUrl);//公开远程管理对象
                remoteServer = marshalByRefObject as EventServer;
            }
            catch (Exception exc)
            {
                logger.Error(string.Format("注册服务器端远程对象出错，具体原因：{0}", exc.Message));
            }
        }

        /// <summary>
        /// 注销服务器端类型
        /// </summary>
        /// <param name="serverType"></param>
        private void UnRegisterServerType(Type serverType)
        {
            if (serverCollection.ContainsKey(serverType.ToString()))
            {
                MarshalByRefObject marshalByRefObject = serverCollection[serverType.ToString()] as MarshalByRefObject;

                if (marshalByRefObject != null)
                {
                    EventServer eventSrv = marshalByRefObject as EventServer;
                    eventSrv.Dispose();
                    RemotingServices.Disconnect(marshalByRefObject);
                }
                serverCollection.Remove(serverType.ToString());
            }
        }
        #endregion
    }
}
