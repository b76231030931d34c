namespace ValnoLio.Model.Business.Link.Commons
{
    /// <summary>
    /// TCP网络上下文类型
    /// </summary>
    public enum TcpContextType
    {
        /// <summary>
        /// Tcp客户端
        /// </summary>
        Client,

        /// <summary>
        /// Tcp服务端
        /// </summary>
        Server
    }
}
