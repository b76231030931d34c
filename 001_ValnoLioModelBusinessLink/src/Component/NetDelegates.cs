/*
 * Callback signatures that network components use to report progress and to hand over raw bytes,
 * streams, messages, TCP clients, contexts and simple values.
 */
#region

using System;
using System.Net.Sockets;
using ValnoLio.Model.Business.Link.Tcp;

#endregion

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 返回执行的进度
    /// </summary>
    /// <param name="val">目前执行的进度</param>
    /// <param name="total">总共的需要执行的进度</param>
    public delegate void ProgressDelegate(int val, int total);

    /// <summary>
    /// 处理Socket通知里面要返回的流接口
    /// </summary>
    /// <param name="stream"></param>
    public delegate void StreamDelegate(byte[] stream);

    /// <summary>
    /// 简单的流协议委托
    /// </summary>
    /// <param name="stream"></param>
    public delegate void NetworkStreamDelegate(NetworkStream stream);

    /// <summary>
    /// 网络消息委托
    /// </summary>
    /// <param name="message">网络消息对象</param>
    public delegate void NetMessageDelegate(NetMessage message);

    /// <summary>
    /// Reference-type parameters are contravariant in method-group conversion. A method taking
    /// object can therefore bind to this delegate.
    /// </summary>
    public delegate void SimpleStrDelegate(string str);

    /// <summary>
    /// This matches any parameterless method that returns void.
    /// </summary>
    public delegate void SimpleDelegate();


    public delegate void SimpleStrIntDelegate(string str, int val);

    /// <summary>
    /// A method taking string cannot bind here, since the object argument may be any type.
    /// </summary>
    public delegate void SimpleObjDelegate(object obj);

    public delegate void DateTimeDelegate(DateTime dt);

    /// <summary>
    /// Because int is a value type, a method taking object cannot bind to this delegate by
    /// contravariance.
    /// </summary>
    public delegate void SimpleIntDelegate(int val);

    public delegate void SimpleBoolDelegate(bool val);
    /// <summary>
    /// 简单的传输TcpClient协议
    /// </summary>
    /// <param name="client">TcpClient序列</param>
    public delegate void TcpClientDelegate(TcpClient client);

    /// <summary>
    /// 传输客户端上下文委托
    /// </summary>
    /// <param name="context">Tcp上下文</param>
    public delegate void TcpContextDelegate(TcpContext context);

    /// <summary>
    /// 委托仿型
    /// </summary>
    /// <typeparam name="T">参数类型</typeparam>
    /// <param name="obj">委托传入的值</param>
    public delegate void GenericDelegate<T>(T obj);
}
