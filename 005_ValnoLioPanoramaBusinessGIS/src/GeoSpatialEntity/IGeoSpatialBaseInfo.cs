/*
 * Shapes of spatial features: each feature carries an index ID and a coordinate list. ILine and
 * IPanoramaPoint add line and panorama-point fields but do not extend the base interface, so an
 * entity needs both interfaces to carry coordinates.
 */
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    /// <summary>
    /// 空间图形：唯一索引与坐标集合
    /// </summary>
    public interface IGeoSpatialBaseInfo
    {
        long IndexId { get; set; }

        IList<IOrdinate> OrdinateCollection { get; set; }
    }

    /// <summary>
    /// 连接线
    /// </summary>
    public interface ILine
    {
        bool MasterSlave { get; set; }

        long LinkedPanoramaPointId { get; set; }
    }

    /// <summary>
    /// 全景点
    /// </summary>
    public interface IPanoramaPoint
    {
        string ConnectPoint { get; set; }

        long Xh { get; set; }

        double Yaw { get; set; }

        bool IsRemove { get; set; }

        string EditerUrl { get; set; }
    }
}
