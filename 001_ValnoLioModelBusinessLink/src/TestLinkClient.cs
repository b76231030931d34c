/*
 * A static front end that hands published messages, single or batched, and the channel release to
 * the mediator from LinkClientMediator.GetInstance(). It fetches the mediator anew on every call
 * and keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Model.Business.Link.Mediator;
namespace ValnoLio.Model.Business.Link
{
    /// <summary>
    /// 链路通讯客户端API集合
    /// </summary>
    public sealed class TestLinkClient
    {
        public static void SubscribeMessage(Type t, Ipc.EventClient.EventProcessingHandler s)
        {
            
        }
        public static void UnSubscribeMessage(Type t, Ipc.EventClient.EventProcessingHandler s)
        {
            
        }
        /* 发布消息到链路
         * 参数：消息系统消息对象
         * 无返回值 
         */
        public static void PublishMessage(IMessage message)
        {
            // The message goes straight to the mediator with no checks in this class.
            LinkClientMediator.GetInstance().PublishEvent(message);
        }
        /* 发布消息到链路
         * 参数：消息系统消息列表
         * 无返回值 
         */
        public static void PublishMessage(List<IMessage> messageList)
        {
            // This overload needs a List<IMessage>. A List<SomeMessage> matches neither overload,
            // because List<T> is not covariant.
            LinkClientMediator.GetInstance().PublishEvent(messageList);
        }
        //反注册ipc客户端
        public static void UnRegisterIpcClientChannel()
        {
            // Later publishing depends on how the mediator handles a released channel.
            LinkClientMediator.GetInstance().UnRegisterIpcClientChannel();
        }
       
    }
}
