/*
 * Line feature joining a panorama point to a linked point, built by
 * PanoramaConnectLineFeatureOperator from one MasterSlave hotspot with both endpoints as
 * coordinates.
 */
using ValnoLio.Panorama.Business.GIS.Attribute;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    [GeoSpatialTable(Constants.GIS.PANORAMA_CONNETLINE_NAME, Constants.COMMON_PANORAMA_CONNETLINE_NAME, GeometryType.LineString)]
    public class PanoramaConnectLineGeoEntity : BaseGeoEntity
    {
        public int PanoramaTaskId { get; set; }

        public long PanoramaPointId { get; set; }

        public long LinkedPanoramaPointId { get; set; }

        public bool MasterSlave { get; set; }
    }
}
