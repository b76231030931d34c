/*
 * Marks an entity property with the name of the spatial-layer field it maps to, and whether that
 * field is a key used in filter conditions. It applies only to properties.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{   
    /// <summary>
    /// 用于读取GeoSpatial实体字段的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GeoSpatialAttribute : System.Attribute
    {
        /// <summary>
        /// 构造函数1
        /// </summary>
        /// <param name="geoSpatialFieldName"></param>
        /// <param name="isKey">是否作为Where过滤条件的类别字段</param>
        public GeoSpatialAttribute(string geoSpatialFieldName, bool isKey)
        {
            GeoSpatialFieldName = geoSpatialFieldName;
            IsKey = isKey;
        }

        public GeoSpatialAttribute(string geoSpatialFieldName)
        {
            GeoSpatialFieldName = geoSpatialFieldName;
            // The single-argument form always treats the field as a non-key column.
            IsKey = false;
        }

        /// <summary>
        /// GeoSpatial字段名称
        /// </summary>
        public string GeoSpatialFieldName { get; private set; }

        /// <summary>
        /// 获取或设置一个值，用来验证当前属性是否作为GeoSpatial的主键字段
        /// </summary>
        public bool IsKey { get; private set; }
    }
}
