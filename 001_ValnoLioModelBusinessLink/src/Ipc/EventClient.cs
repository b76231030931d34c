using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net;
using System.Collections;
using System.Runtime.Remoting;

using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.DataEntity;


namespace ValnoLio.Model.Business.Link.Ipc
{
    /// <summary>
    /// 消息总线客户端，向远程消息服务器订阅、发布消息
    /// </summary>
    public class EventClient : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// 定义客户端向消息总线服务端(EventServer)订阅消息的HandleMessage方法的委托
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="content"></param>
        public delegate void EventProcessingHandler(string eventName, ILinkMessage content);

        /// <summary>
        /// 声明线程池
        /// </summary>
        private static IThreadPool stp = CustomThreadPool.Instance;
        /// <summary>
        /// 日志类
        /// </summary>
        ILogger logger = LinkLog.Logger;
        /// <summary>
        /// 本机名称
        /// </summary>
        private static string hostName = Dns.GetHostName();
        /// <summary>
        /// 远程消息服务端EventServer对象
        /// </summary>
        private static EventServer es;
        /// <summary>
        /// 消息处理委托
        /// </summary>
        private Hashtable repeatDelegate = new Hashtable();
        /// <summary>
        /// 下行消息监控线程
        /// </summary>
        private Thread threadMessageMonitor;
        /// <summary>
        /// 上行消息监控线程
        /// </summary>
        private Thread threadEventMonitor;
        /// <summary>
        /// 下行消息监控启动标志
        /// </summary>
        private bool downMessageMonitorFlag = true;
        /// <summary>
        /// 上行消息监控启动标志
        /// </summary>
        private bool upMessageMonitorFlag = true;
        /// <summary>
        /// 存储消息类型名称，消息类型
        /// </summary>
        private Dictionary<string, Type> dictType = new Dictionary<string, Type>();
        private static List<IMessage> messageList = new List<IMessage>();

        /// <summary>
        /// 构造方法(完成远程消息服务EventServer对象实例化，启动上/下行消息监控线程)
        /// </summary>
        /// <param name="url"></param>
        public EventClient(string url)
        {
            try
            {
                InitDownMessageMonitor();
                InitUpMessageMonitor();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            try
            {
                es = (EventServer)Activator.GetObject(typeof(EventServer), url);
                es.GetLifetimeService();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("获取服务器端EventServer远程对象出错:{0}",ex.Message),ex);
            }
        }

        /// <summary>
        /// 初始化下行消息监控线程，开启线程从客户端消息队列(ClientMessageQueue)中取出全部下行消息，
        /// 然后在线程池中通过消息总线服务端(EventServer)的RaiseEvent方法将消息发送到消息总线服务端
        /// </summary>
        private void InitDownMessageMonitor()
        {
            ThreadStart ts = new ThreadStart(DoDownMessageMonitor);
            threadMessageMonitor = new Thread(ts);
            threadMessageMonitor.IsBackground = true;
            threadMessageMonitor.Start();
        }

        /// <summary>
        /// 消息总线客户端向消息总线服务端发送下行消息
        /// </summary>
        private void DoDownMessageMonitor()
        {
            while (downMessageMonitorFlag)
            {
                IMessage[] iMessageArray = ClientMessageQueue.Instance.DequeueDownAll();
                if (iMessageArray != null)
                {
                    foreach (IMessage iMessage in iMessageArray)
                    {
                        try
                        {
                            stp.QueueWorkItem(new WorkItemCallback(DoRaiseEventDelegate), iMessage);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("线程池消息出队时出错", ex);
                        }
                    }
                }
                else
                    Thread.Sleep(1);
            }
        }

        /// <summary>
        /// RaiseEvent线程方法
        /// </summary>
        /// <param name="args"></param>
        private object DoRaiseEventDelegate(object args)
        {
            IMessage iMessage = args as IMessage;
            try
            {
                iMessage.Sender = hostName;
                ILinkMessage linkMessage = MessageHelper.Populate(iMessage);
                es.RaiseEvent(linkMessage);
            }
            catch (Exception ex)
            {
                if (ex is RemotingException)
                {
                    logger.Error("向消息总线发布消息出错,请检查消息总线运行是否正常", ex);
                }
                else {
                    logger.Error(string.Format("向消息总线发布消息出错,消息类型：{0}", iMessage == null?"消息对象为Null":iMessage.GetType().ToString()), ex);
                }
            }
            return null;
        }

        /// <summary>
        /// 初始化上行消息监控线程(开启线程从上行消息队列ClientMessageQueue中不断的读取上行消息,
        /// 然后在线程池中调用消息处理方法)
        /// </summary>
        private void InitUpMessageMonitor()
        {
            ThreadStart ts = new ThreadStart(DoUpMessageMonitor);
            threadEventMonitor = new Thread(ts);
            threadEventMonitor.IsBackground = true;
            threadEventMonitor.Start();
        }

        /// <summary>
        /// 处理上行消息
        /// </summary>
        private void DoUpMessageMonitor()
        {
            while (upMessageMonitorFlag)
            {
                ILinkMessage[] iMessageArray = ClientMessageQueue.Instance.DequeueUpAll();
                if (iMessageArray != null)
                {
                    foreach (ILinkMessage iMessage in iMessageArray)
                    {
                        try
                        {
                            stp.QueueWorkItem(new WorkItemCallback(DoExecuteDelegate), iMessage);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("线程池消息入队时出错", ex);
                        }
                    }
                }
                if (iMessageArray == null) Thread.Sleep(1);
            }
        }

        /// <summary>
        /// 使用线程池执行应用端订阅消息方法
        /// </summary>
        /// <param name="args"></param>
        private object DoExecuteDelegate(object args)
        {
            try
            {
                ILinkMessage str = args as ILinkMessage;

                //根据消息类型名(因为存在命名空间的问题，类型名称也会存在差异)
                string name = str.MessageContractType;
                Type type; //需要消息类型
                lock (repeatDelegate.SyncRoot)
                {
                    type = dictType[name];
                }

                IMessage iMessage = MessageHelper.Convert(type, str);
                MessageAvailableHandler handler = (MessageAvailableHandler)repeatDelegate[name];
                if(handler != null)
                {
                    handler(name, iMessage, iMessage.subType);
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("消息总线激活应用层委托时出现问题：{0}", ex.ToString()));
            }
            return null;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        ~EventClient()
        {
            logger.Warn(string.Format("EventClient对象被释放，释放时间:{0}",DateTime.Now.ToString()));
        }

        /// <summary>
        /// 初始化租用服务
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// 客户端订阅消息方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        public void SubscribeEvent<T>(MessageAvailableHandler handler) where T : class
        {
            try
            {
                //消息类型名对应的应用程序激活的委托
                string name = ReflectHelper.GetDataContractTypeName(typeof(T));

                lock (repeatDelegate.SyncRoot)
                {
                    Delegate deleGateOld = (Delegate)repeatDelegate[name];
                    if (deleGateOld != null)
                    {
                        deleGateOld = Delegate.Combine(deleGateOld, handler);
                        repeatDelegate[name] = deleGateOld;
                    }
                    else
                    {
                        if (repeatDelegate.ContainsKey(name))
                        {
                            repeatDelegate.Remove(name);
                        }
                        repeatDelegate.Add(name, handler);
                    }

                    if (!dictType.ContainsKey(name))
                    {
                        dictType.Add(name, typeof(T)); 
                    }
                }

                EventProcessingHandler newHandler = new EventProcessingHandler(Repeat);
                es.SubscribeEvent(name, newHandler);

                logger.Info(string.Format("订阅消息成功:{0}", name));
            }
            catch (Exception e)
            {
                logger.Error(string.Format("订阅消息出现错误：{0}", e.Message), e);
            }
        }

        /// <summary>
        /// 客户端取消订阅消息方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        public void UnSubscribeEvent<T>(MessageAvailableHandler handler)
        {
            try
            {
                Delegate deleGate = null;
                //消息类型名对应的应用程序激活的委托，消息类型名
                string name = ReflectHelper.GetDataContractTypeName(typeof(T)); 
                
                lock (repeatDelegate.SyncRoot)
                {
                    if (repeatDelegate.ContainsKey(name))
                    {
                        deleGate = (Delegate)repeatDelegate[name];
                        if (deleGate != null)
                        {
                            deleGate = Delegate.Remove(deleGate, handler);
                            repeatDelegate[name] = deleGate;
                        }
                    }
                }
                if (deleGate == null)
                {
                    EventProcessingHandler newHandler = new EventProcessingHandler(Repeat);
                    es.UnSubscribeEvent(name, newHandler);
                }

                logger.Info(string.Format("取消订阅消息:{0}", name));
            }
            catch (Exception e)
            {
                logger.Error(string.Format("取消订阅出现错误:{0}", e.Message), e);
            }
        }

        /// <summary>
        /// 触发事件 将当前消息类型的所有消息入上行队列
        /// </summary>
        /// <param name="eventName">消息类型名称</param>
        /// <param name="content">消息资源</param>
        public void Repeat(string eventName, ILinkMessage content)
        {
            try
            {
                ClientMessageQueue.Instance.EnqueueUp(content);
            }
            catch (Exception e)
            {
                logger.Error("加入上行消息队列失败：", e);
            }
        }

        /// <summary>
        /// 向消息总线发布消息
        /// </summary>
        /// <param name="message"></param>
        public void RaiseEvent(IMessage message)
        {
            try
            {
                ClientMessageQueue.Instance.EnqueueDown(message);
            }
            catch (Exception e)
            {
                logger.Error("线程池下行消息入队时出错", e);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            downMessageMonitorFlag = false;
            upMessageMonitorFlag = false;  
        }
    }
}
