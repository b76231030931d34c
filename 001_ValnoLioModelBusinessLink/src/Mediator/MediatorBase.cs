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
        private IDictionary propc;
        private IDictionary props;
        private string objectUrl;
        public IDictionary Props
        {
            get { return props; }
            set { props = value; }
        }

        /// <summary>
        /// 通信客户端属性
        /// </summary>
        public IDictionary Propc
        {
            get { return propc; }
            set { propc = value; }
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

            this.propc = new System.Collections.Hashtable();
            propc["name"] = "ipcclient" + Process.GetCurrentProcess().Id.ToString();
            propc["portName"] = propc["portName"] +  Process.GetCurrentProcess().Id.ToString();
            propc["authorizedGroup"] = LinkConfig.AuthorizedGroup;
            propc["exclusiveAddressUse"] = LinkConfig.ExclusiveAddressUse;

            this.props = new System.Collections.Hashtable();
            props["connectionTimeout"] = -1;//-1代表永不超时
            props["name"] = "ipcserver" + Process.GetCurrentProcess().Id.ToString();
            props["portName"] = LinkConfig.ServerPortName;
            props["authorizedGroup"] = LinkConfig.AuthorizedGroup;
            props["exclusiveAddressUse"] = LinkConfig.ExclusiveAddressUse;
        }
    }
}
