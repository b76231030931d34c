/*
 * Point feature for one panorama point, filled field by field by PanoramaPointFeatureOperator with
 * one coordinate.
 */
using ValnoLio.Panorama.Business.GIS.Attribute;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialEntity
{
    [GeoSpatialTable(Constants.GIS.PANORAMA_POINT_NAME, Constants.COMMON_PANORAMA_POINT_NAME, GeometryType.Point)]
    public class PanoramaPointGeoEntity : BaseGeoEntity
    {
        public int PanoramaTaskId { get; set; }

        public string URL { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Linked point ids joined with commas in ascending order, such as "4,9".
        /// </summary>
        public string ConnectPoint { get; set; }

        public double Xh { get; set; }

        public double Yaw { get; set; }

        public string EditerUrl { get; set; }

        public bool IsRemove { get; set; }

    }
}
