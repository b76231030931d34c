using ValnoLio.Model.Business.Link.Mediator;
using ValnoLio.Model.Business.Link.Ipc;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// 消息总线服务端，为第三方提供消息总线服务端管理的方法
    /// </summary>
    public sealed class LinkServer
    {
        /// <summary>
        /// 启动消息总线服务端
        /// </summary>
        public static void StartMessageServer()
        {
            LinkServerMediator.GetInstance().StartMessageServer();
            LinkConfig.PluginServices.ForEach(s => s.Start());
        }

        /// <summary>
        /// 停止消息总线服务端
        /// </summary>
        public static void StopMessageServer()
        {
            LinkConfig.PluginServices.ForEach(s => s.Stop());
            LinkServerMediator.GetInstance().StopMessageServer();
        }

        /// <summary>
        /// 获取EventServer对象
        /// </summary>
        /// <returns></returns>
        public static EventServer GetRemoteServer()
        {
            return LinkServerMediator.GetInstance().RemoteServer;
        }
    }
}
