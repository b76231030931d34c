/*
 * Marks an entity class with the spatial table it is stored in, its element name and, through the
 * longer constructor, its geometry type; the point and connection-line entities carry it. Only one
 * instance is allowed per class, and subclasses inherit it. Setters are private, so values are
 * fixed once constructed, and with the two-argument constructor GeoType keeps the enum's default
 * value.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS.Attribute
{
    /// <summary>
    /// 空间表特性，标识实体对应的空间表、元素名称及几何类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GeoSpatialTableAttribute : System.Attribute
    {
        /// <summary>
        /// 实例化空间表特性
        /// </summary>
        /// <param name="geoSpatialTableName">空间表名称</param>
        /// <param name="elementName">元素名称</param>
        public GeoSpatialTableAttribute(string geoSpatialTableName, string elementName)
        {
            this.GeoSpatialTableName = geoSpatialTableName;
            this.ElementName = elementName;
        }

        /// <summary>
        /// 实例化空间表特性
        /// </summary>
        /// <param name="geoSpatialTableName">空间表名称</param>
        /// <param name="elementName">元素名称</param>
        /// <param name="geometryType">几何类型</param>
        public GeoSpatialTableAttribute(string geoSpatialTableName, string elementName, GeometryType geometryType)
            : this(geoSpatialTableName, elementName)
        {
            // Runs after the chained constructor has already set both names.
            this.GeoType = geometryType;
        }

        /// <summary>
        /// 空间表名称
        /// </summary>
        public string GeoSpatialTableName { get; private set; }

        /// <summary>
        /// 元素名称
        /// </summary>
        public string ElementName { get; private set; }

        /// <summary>
        /// 几何类型
        /// </summary>
        public GeometryType GeoType { get; private set; }
    }
}
