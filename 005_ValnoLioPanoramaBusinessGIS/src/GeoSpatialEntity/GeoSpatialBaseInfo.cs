/*
 * Base for drawable spatial entities. It carries the feature's unique index, mapped as the key
 * field MI_PRINX, and an ordered list of coordinate points.
 */
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    /// <summary>
    /// GeoSpatial基类
    /// </summary>
    /// <remarks>
    /// 所有要绘制的图形类都应该从本类派生。
    ///</remarks>
    public class GeoSpatialBaseInfo : IGeoSpatialBaseInfo
    {
        public GeoSpatialBaseInfo()
        {
            // Starting with an empty list lets derived entities append coordinates without a null
            // check.
            OrdinateCollection = new List<IOrdinate>();
        }

        /// <summary>
        /// 获取或设置ArcGIS Engine应用层的需要绘制的图像对应的唯一索引值
        /// </summary>
        /// <remarks>该属性为本框架所有图形的必备属性</remarks>
        [GeoSpatial("MI_PRINX", true)]
        public long IndexId { get; set; }

        /// <summary>
        /// 点、线、面图形的绘制的经纬度坐标
        /// </summary>
        /// <value>
        /// 格式为XY对组成的集合
        /// <para>如：[(116.40,39.9),(117.41,40.0)]</para>
        /// </value>
        public IList<IOrdinate> OrdinateCollection { get; set; }
    }
}
