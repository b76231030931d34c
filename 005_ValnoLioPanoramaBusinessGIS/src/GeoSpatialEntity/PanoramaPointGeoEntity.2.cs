using ValnoLio.Panorama.Business.GIS.Attribute;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    /// <summary>
    /// 全景点
    /// </summary>
    [GeoSpatialTable("PanoramaPoint", "全景点")]
    public class PanoramaPointGeoEntity : GeoSpatialBaseInfo, IPanoramaPoint
    {
        /// <summary>
        /// 全景点是否删除
        /// </summary>
        [GeoSpatial("ISDELETE")]
        public bool IsDelete { get; set; }

        /// <summary>
        /// 专题图中所属的特定专题的主键ID
        /// </summary>
        [GeoSpatial("PANORAMATASKID")]
        public long PanoramaTaskId { get; set; }

        /// <summary>
        /// 统一资源定位符
        /// </summary>
        [GeoSpatial("URL")]
        public string URL { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [GeoSpatial("NAME")]
        public string Name { get; set; }

        #region IPanoramaPoint 成员

        /// <summary>
        /// 全兴点热点连接点
        /// </summary>
        [GeoSpatial("CONNECTPOINT")]
        public string ConnectPoint { get; set; }

        /// <summary>
        /// 场景扫描的拍照次序路径位置
        /// </summary>
        [GeoSpatial("XH")]
        public long Xh { get; set; }

        /// <summary>
        /// 偏航角--用于显示
        /// </summary>
        [GeoSpatial("YAW")]
        public double Yaw { get; set; }

        /// <summary>
        /// 是否已剔除
        /// </summary>
        [GeoSpatial("ISREMOVE")]
        public bool IsRemove { get; set; }

        /// <summary>
        /// 预览路径
        /// </summary>
        [GeoSpatial("EDITERURL")]
        public string EditerUrl { get; set; }
        #endregion
    }
}
