/*
 * Signals failures raised in the GIS engine. It can carry the target layer name and the geometry
 * entity being drawn so the failing shape can be traced.
 */
using System;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;

namespace ValnoLio.Panorama.Business.GIS.Exceptions
{
    /// <summary>
    /// GIS引擎专用异常，用以标示产生在GIS引擎中的异常
    /// </summary>
    public class GISEngineException : System.Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="innerEx">内部异常对象</param>
        public GISEngineException(string message, System.Exception innerEx)
            : base(message, innerEx)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">异常信息</param>
        public GISEngineException(string message)
            : this(string.Empty, null, message)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="layer">绘制图层名</param>
        /// <param name="geoEntity">用于跟踪异常图形</param>
        /// <param name="message">异常信息</param>
        public GISEngineException(string layer,
            IGeoSpatialBaseInfo geoEntity, string message)
            : base(message)
        {
            // The message-only constructor chains here with an empty layer name and a null entity.
            // The message-plus-inner constructor sets neither, so both stay null. The setters are
            // protected, so derived exceptions can change them.
            LayerName = layer;
            GeoEntity = geoEntity;
        }

        #region 自定义属性

        /// <summary>
        /// 需绘制的图层名
        /// </summary>
        public string LayerName { get; protected set; }

        /// <summary>
        /// 需绘制的图形对象
        /// </summary>
        public IGeoSpatialBaseInfo GeoEntity { get; protected set; }

        #endregion
    }
}
