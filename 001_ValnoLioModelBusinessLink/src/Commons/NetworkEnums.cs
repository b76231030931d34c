/*
 * Enumerations for commanding components to start, stop or restart, and for tagging data as node
 * presence, heartbeat, normal or XML.
 */
namespace ValnoLio.Model.Business.Link.Commons
{
    /// <summary>
    /// The values are implicitly numbered Start 0, Stop 1, Restart 2. An unset ControlMode
    /// therefore reads as Start.
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// 启动
        /// </summary>
        Start,
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// 重启
        /// </summary>
        Restart,
    }

    /// <summary>
    /// 数据类型
    /// </summary>
    public enum DataTypeEnum
    {
        /// <summary>
        /// 节点上线
        /// </summary>
        NodeOnline,
        /// <summary>
        /// 节点下线
        /// </summary>
        NodeOffline,
        /// <summary>
        /// 节点心跳
        /// </summary>
        NodeHeart,
        /// <summary>
        /// 普通数据
        /// </summary>
        NormalData,
        /// <summary>
        /// Xml数据
        /// </summary>
        XmlData,
    }
}
