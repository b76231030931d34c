using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Frameworks.Commons.Interfaces;
using System.Xml.Serialization;

namespace ValnoLio.Model.Business.Link.Commons
{
    /// <summary>
    /// 链接根配置
    /// </summary>
    public static class LinkConfig
    {
        /// <summary>
        /// 服务器IPC通道名称
        /// </summary>
        public static string ServerPortName { get;private set; }
        /// <summary>
        /// 客户端IPC通道名称
        /// </summary>
        public static string ClientPortName { get; private set; }
        /// <summary>
        /// 对象Uri
        /// </summary>
        public static string ObjectUri { get; private set; }
        /// <summary>
        /// 授权用户组
        /// </summary>
        public static string AuthorizedGroup { get; private set; }
        /// <summary>
        /// 唯一占用模式
        /// </summary>
        public static bool ExclusiveAddressUse { get; private set; }
        /// <summary>
        /// Tcp端口号
        /// </summary>
        public static int TcpPort { get; private set; }
        /// <summary>
        /// 广播端口号
        /// </summary>
        public static int UdpPort { get; private set; }
        /// <summary>
        /// 终端离线时间
        /// </summary>
        public static int OnlineTimeOut { get; private set; }
        /// <summary>
        /// Udp心跳包发送时间
        /// </summary>
        public static int UdpHeartInterval { get; private set; }
        /// <summary>
        /// Tcp心跳包发送时间
        /// </summary>
        public static int TcpHeartInterval { get; private set; }
        /// <summary>
        /// 高级消息重试次数
        /// </summary>
        public static int HighRetryTimes { get; private set; }
        /// <summary>
        /// 高于普通级别消息重试次数
        /// </summary>
        public static int AboveNormalRetryTimes { get; private set; }
        /// <summary>
        /// 普通消息重试次数
        /// </summary>
        public static int NormalRetryTimes { get; private set; }
        /// <summary>
        /// 低于普通级别消息重试次数
        /// </summary>
        public static int BelowNormalRetryTimes { get; private set; }
        /// <summary>
        /// 低级消息重试次数
        /// </summary>
        public static int LowRetryTimes { get; private set; }
        /// <summary>
        /// Socket默认可缓存数量
        /// </summary>
        public static int SocketDefaultCount { get; private set; }
        /// <summary>
        /// A网
        /// </summary>
        public static string ANet { get; private set; }
        /// <summary>
        /// B网
        /// </summary>
        public static string BNet { get; private set; }
        /// <summary>
        /// 消息最大值
        /// </summary>
        public static int MessageMaxSize { get; private set; }
        /// <summary>
        /// 接收缓存区大小
        /// </summary>
        public static int ReceiveBufferSize { get; private set; }
        /// <summary>
        /// 发送缓存区大小
        /// </summary>
        public static int SendBufferSize { get; private set; }
        /// <summary>
        /// 接收超时设置
        /// </summary>
        public static int ReceiveTimeout { get; private set; }
        /// <summary>
        /// 发送超时设置
        /// </summary>
        public static int SendTimeout { get; private set; }
        /// <summary>
        /// 连接超时设置
        /// </summary>
        public static int ConnectTimeout { get; private set; }
        /// <summary>
        /// 最大工作线程
        /// </summary>
        public static int MaxWorkerThreads { get; private set; }
        public static int IpcSendTimeout { get; private set; }
        /// <summary>
        /// 网段列表
        /// </summary>
        static List<string> nets = new List<string>();
        public static List<string> Nets
        {
            get
            {
                return nets;
            }
        }

        /// <summary>
        /// 已知类型
        /// </summary>
        static List<Type> linkKnownTypes = new List<Type>();
        public static List<Type> LinkKnownTypes
        {
            get
            {
                return linkKnownTypes;
            }
        }

        static List<IService> pluginServices = new List<IService>();
        public static List<IService> PluginServices
        {
            get
            {
                return pluginServices;
            }
        }
        static LinkConfig()
        {
            #region 基础配置
            XElement root = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\Link\\Link.xml"));
            IEnumerable<XElement> settings=root.Elements("Item");
            IEnumerable<XElement> nets = root.Elements("Nets").Elements<XElement>("Item");
                ServerPortName = settings.Where(i => i.Attribute("Key").Value.Equals("ServerPortName")).First().Attribute("Value").Value;
                ClientPortName= settings.Where(i => i.Attribute("Key").Value.Equals("ClientPortName")).First().Attribute("Value").Value;
                ObjectUri= settings.Where(i => i.Attribute("Key").Value.Equals("ObjectUri")).First().Attribute("Value").Value;
                AuthorizedGroup = settings.Where(i => i.Attribute("Key").Value.Equals("AuthorizedGroup")).First().Attribute("Value").Value;
                ExclusiveAddressUse = bool.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("ExclusiveAddressUse")).First().Attribute("Value").Value);
                TcpPort = int.Parse( settings.Where(i => i.Attribute("Key").Value.Equals("TcpPort")).First().Attribute("Value").Value);
                UdpPort = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("UdpPort")).First().Attribute("Value").Value);
                OnlineTimeOut = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("OnlineTimeOut")).First().Attribute("Value").Value);
                UdpHeartInterval = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("UdpHeartInterval")).First().Attribute("Value").Value);
                TcpHeartInterval = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("TcpHeartInterval")).First().Attribute("Value").Value);
                HighRetryTimes = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("HighRetryTimes")).First().Attribute("Value").Value);
                NormalRetryTimes = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("NormalRetryTimes")).First().Attribute("Value").Value);
                LowRetryTimes = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("LowRetryTimes")).First().Attribute("Value").Value);
                SocketDefaultCount = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("SocketDefaultCount")).First().Attribute("Value").Value);
                ANet = settings.Where(i => i.Attribute("Key").Value.Equals("ANet")).First().Attribute("Value").Value;
                BNet = settings.Where(i => i.Attribute("Key").Value.Equals("BNet")).First().Attribute("Value").Value;
                MessageMaxSize = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("MessageMaxSize")).First().Attribute("Value").Value);
                ReceiveBufferSize = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("ReceiveBufferSize")).First().Attribute("Value").Value);
                SendBufferSize = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("SendBufferSize")).First().Attribute("Value").Value);
            ReceiveTimeout = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("ReceiveTimeout")).First().Attribute("Value").Value);
            SendTimeout = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("SendTimeout")).First().Attribute("Value").Value);
            ConnectTimeout = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("ConnectTimeout")).First().Attribute("Value").Value);
            MaxWorkerThreads = int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("MaxWorkerThreads")).First().Attribute("Value").Value);
            IpcSendTimeout= int.Parse(settings.Where(i => i.Attribute("Key").Value.Equals("IpcSendTimeout")).First().Attribute("Value").Value);

            if (nets != null && nets.Count() > 0)
            {
                Nets.AddRange(nets.Attributes("Value").Select(n => n.Value));
            }     
            #endregion

            #region 已知类型
            XElement types = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\Link\\LinkKnownTypes.xml"));
            IEnumerable<XElement> knownTypes = types.Elements("Item");
            if (knownTypes != null && knownTypes.Count() > 0)
            {
                foreach (XAttribute item in knownTypes.Attributes("Value"))
                {
                    LinkKnownTypes.Add(ReflectHelper.GetType(item.Value));
                }
            }
            #endregion

            #region 业务插件配置
            XElement plugins = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\Link\\LinkPluginConfig.xml"));
            IEnumerable<XElement> businessPlugins = plugins.Elements("Item");
            if (businessPlugins != null && businessPlugins.Count() > 0)
            {
                foreach (XAttribute item in businessPlugins.Attributes("Value"))
                {
                    PluginServices.Add(ReflectHelper.GetPlugin<IService>(item.Value, null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins\\Link\\Business")));
                }
            } 
            #endregion
        }
    }

    /// <summary>
    /// 特殊节点
    /// </summary>
    [XmlRoot(ElementName = "SpecialNode")]
    public class SpecialNode
    {
        private string nodeName;//节点名称
        private int count;//重发次数
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName { get => nodeName; set => nodeName = value; }
        /// <summary>
        /// 重发次数
        /// </summary>
        public int Count { get => count; set => count = value; }
    }
}
