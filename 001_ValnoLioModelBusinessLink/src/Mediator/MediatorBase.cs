using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.Ipc;

namespace ValnoLio.Model.Business.Link.Mediator
{
    internal class MediatorBase
    {
        private IDictionary clientChannelProperties;
        private IDictionary serverChannelProperties;
        private string objectUrl;
        public IDictionary ServerChannelProperties
        {
            get { return serverChannelProperties; }
            set { serverChannelProperties = value; }
        }

        /// <summary>
        /// 通信客户端属性
        /// </summary>
        public IDictionary ClientChannelProperties
        {
            get { return clientChannelProperties; }
            set { clientChannelProperties = value; }
        }

        private string objectFullUrl;
        /// <summary>
        /// 远程消息服务对象的URL全地址
        /// </summary>
        public string ObjectFullUrl
        {
            get { return objectFullUrl; }
            set { objectFullUrl = value; }
        }

        /// <summary>
        /// 远程消息服务对象的URL
        /// </summary>
        public string ObjectUrl
        {
            get { return objectUrl; }
            set { objectUrl = value; }
        }

        private static object syncObject = new object();
        private static EventClient eventClientInstance;
        /// <summary>
        /// 消息客户端； 单例对像；双监锁
        /// </summary>
        protected EventClient EventClientInstance
        {
            get
            {
                if (eventClientInstance == null)
                {
                    lock (syncObject)
                    {
                        if (eventClientInstance == null)
                        {
                            eventClientInstance = new EventClient(ObjectFullUrl);
                            return eventClientInstance;
                        }
                        else
                            return eventClientInstance;
                    }
                }
                else
                    return eventClientInstance;
            }
        }

        protected MediatorBase()
        {
            Initialize();
        }

        /// <summary>
        /// 初始化属性
        /// </summary>
        private void Initialize()
        {
            this.objectFullUrl = string.Format("ipc://{0}/{1}", LinkConfig.ServerPortName, LinkConfig.ObjectUri);
            this.objectUrl = LinkConfig.ObjectUri;

            this.clientChannelProperties = new System.Collections.Hashtable();
            clientChannelProperties["name"] = "ipcclient" + Process.GetCurrentProcess().Id.ToString();
            clientChannelProperties["portName"] = clientChannelProperties["portName"] +  Process.GetCurrentProcess().Id.ToString();
            clientChannelProperties["authorizedGroup"] = LinkConfig.AuthorizedGroup;
            clientChannelProperties["exclusiveAddressUse"] = LinkConfig.ExclusiveAddressUse;

            this.serverChannelProperties = new System.Collections.Hashtable();
            serverChannelProperties["connectionTimeout"] = -1;//-1代表永不超时
            serverChannelProperties["name"] = "ipcserver" + Process.GetCurrentProcess().Id.ToString();
            serverChannelProperties["portName"] = LinkConfig.ServerPortName;
            serverChannelProperties["authorizedGroup"] = LinkConfig.AuthorizedGroup;
            serverChannelProperties["exclusiveAddressUse"] = LinkConfig.ExclusiveAddressUse;
        }
    }
}
