using ValnoLio.Panorama.Business.GIS.Attribute;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    /// <summary>
    /// 连接线
    /// </summary>
    [GeoSpatialTable("PANORAMACONNECTLINE", "连接线", GeometryType.Line)]
    public class PanoramaConnectLineGeoEntity : GeoSpatialBaseInfo, ILine
    {
        /// <summary>
        /// 全景点ID
        /// </summary>
        [GeoSpatial("PANORAMAPOINTID")]
        public long PanoramaPointId { get; set; }

        /// <summary>
        /// 全景工程ID
        /// </summary>
        [GeoSpatial("PANORAMATASKID")]
        public long PanoramaTaskId { get; set; }

        #region ILine 成员
        /// <summary>
        /// 主全景或副全景
        /// </summary>
        [GeoSpatial("MASTERSLAVE")]
        public bool MasterSlave { get; set; }

        /// <summary>
        /// 关联全景ID，用于画线
        /// </summary>
        [GeoSpatial("LINKEDPANORAMAPOINTID")]
        public long LinkedPanoramaPointId { get; set; }
        #endregion
    }

}
