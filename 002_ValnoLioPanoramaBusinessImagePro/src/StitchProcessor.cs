using System;
using System.Diagnostics;
using System.ServiceModel;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Frameworks.Commons.Interfaces;
using ValnoLio.Frameworks.Configuration;
using System.IO;
using ValnoLio.Model.Business.CloudProcess;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class StitchProcessor : INodeProcessor, IService
    {
        /// <summary>
        /// 服务端主机
        /// </summary>
        private ServiceHost serviceHost = null;
        /// <summary>
        /// 服务器UIR地址
        /// </summary>
        private Uri uri = null;

        private StitchService stitchService = new StitchService();
        /// <summary>
        /// 绑定方式
        /// </summary>
        private NetTcpBinding binding = new NetTcpBinding("netTcpBindingConfiguration");

        #region IService 成员

        /// <summary>
        /// 全局的节点Id
        /// </summary>
        private string id;

        public void Dispose()
        {
            Stop();
        }

        public void Initialize()
        {
        }

        public bool IsActive { get; private set; }

        public String Name
        {
            get { return "缝合服务"; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 消息输出机制
        /// </summary>
        public event OnMessageHandler OnMessage;

        /// <summary>
        /// 服务启动
        /// </summary>
        public void Start()
        {
   

            if (!IsActive)
            {
   
                string work_space = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stitch\\WorkingDir\\");
                if (Directory.Exists(work_space))
                {
                    Directory.Delete(work_space, true);
                }
                Directory.CreateDirectory(work_space);

                string port = AppOperatorFace.Instance.GetValue("StitchPort");

                uri = new Uri(string.Format("net.tcp://localhost:{0}/", port));

                serviceHost = new ServiceHost(stitchService);
                serviceHost.AddServiceEndpoint(typeof(IStitchService), binding, uri);
                serviceHost.Open();
                IsActive = true;
            }

        }

        /// <summary>
        /// 服务停止
        /// </summary>
        public void Stop()
        {
            if (IsActive)
            {

                serviceHost.Close();
                serviceHost = null;
                IsActive = false;
            }
        }

        #endregion 

        #region INodeProcessor 成员

        public string URI
        {
            get
            {
                string port = AppOperatorFace.Instance.GetValue("StitchPort");
                string ip = AppOperatorFace.Instance.GetValue("StitchIP");
                var u = string.Format("net.tcp://{0}:{1}/", ip, port);

                return u;
            }
        }

        public string BindingName
        {
            get { return "netTcpBindingConfiguration"; }
        }

        public string BindingTypeString
        {
            get { return string.Format("{0}^{1}", typeof(NetTcpBinding).FullName, typeof(NetTcpBinding).Assembly.FullName); }
        }

        public string ServiceContractTypeName
        {
            get
            {
                return ReflectHelper.GetServiceContractTypeName(typeof(IStitchService));
            }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 节点当前状态
        /// </summary>
        public NodeProcessorState NodeProcessorState
        {
            get
            {
                return stitchService.NodeProcessorState;
            }
            set
            {
                stitchService.NodeProcessorState = value;
            }
        }

        /// <summary>
        /// 动态负载均衡时用来进行客户端选择的 第一次选择时超时为0
        /// </summary>
        Stopwatch readyTimeout;

        public Stopwatch ReadyTimeout
        {
            get { return readyTimeout; }
            set { readyTimeout = value; }
        }

        /// <summary>
        /// 服务对应的参数
        /// </summary>
        private string _params;

        public string Params
        {
            get { return _params; }
            set { _params = value; }
        }

        #endregion
    }
}
