using System.Collections.Generic;
using ValnoLio.Model.Business.Link.Mediator;
using ValnoLio.Model.Business.Link.Ipc;

namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// 消息总线客户程序
    /// 这里需要特别注意的是在同一个进程内，订阅了一千个消息和订阅一个消息所花费的开销基本看不出差别，
    /// 差别在操作系统上花销的时间会小很多，但是当跨进程的时候，调用IPC的方式中间就有一种连接确立的过程，
    /// 这个时候会耗费很多时间
    /// 替代方案：
    /// 现象：订阅一个消息和订阅多个消息的时候是否带来资源的开销？经过测试得知，消息总线客户端订阅多个消息和订阅一个消息所消耗的时间基本一致、相差无几。
    /// 思考：观察上述的方法实现发现是采用了委托的形式，将每个不同消息类型的消息都保存在delegateMap中，当有消息产生的时候，
    /// 逐个遍历delegateMap中的委托方法。整改为设置订阅方法实现局部处理，局部tmp_DelegateMap哈希表，作为过渡存储Cache,
    /// 当消息客户端需要取消订阅的时候递归遍历tmp_DelegateMap取消订阅。
    /// decorate pattern
    /// </summary>
    public sealed class LinkClient
    {
        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m"></param>
        public static void SubscribeMessage<T>(MessageAvailableHandler m) where T : class
        {
            LinkClientMediator.GetInstance().SubscribeEvent<T>(m);
        }

        /// <summary>
        /// 取消订阅的方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m"></param>
        public static void UnSubscribeMessage<T>(MessageAvailableHandler m) where T : class
        {
            LinkClientMediator.GetInstance().UnSubscribeEvent<T>(m);
        }

        /// <summary>
        /// 消息总线客户端发布消息
        /// </summary>
        /// <param name="message"></param>
        public static void PublishMessage(IMessage message)
        {
            LinkClientMediator.GetInstance().PublishEvent(message);
        }

        /// <summary>
        /// 发布消息方法(将组装的消息按照顺序加入消息队列中)
        /// </summary>
        /// <param name="messageList"></param>
        public static void PublishMessage(List<IMessage> messageList)
        {
            LinkClientMediator.GetInstance().PublishEvent(messageList);
        }

        /// <summary>
        /// 注销IPC方式的相关消息的通道
        /// </summary>
        public static void UnRegisterIpcClientChannel()
        {
            LinkClientMediator.GetInstance().UnRegisterIpcClientChannel();
        }
    }
}
