/*
 * Value types for satellite tiles: WGS84 longitude/latitude pairs held as decimal, a range
 * spanning two such points, Web Mercator X/Y and a zoom level with two resolutions. It also holds
 * the ITileImageProvider contract, which maps tile descriptions to tile images. The range stores
 * whatever two points it is given, without checking or reordering them.
 */
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    /// <summary>
    /// WGS84经纬度坐标
    /// </summary>
    public class WGS84Datum
    {
        /// <summary>
        /// Leaves both coordinates at 0 until they are set.
        /// </summary>
        public WGS84Datum()
        {
        }

        public WGS84Datum(decimal longitude, decimal latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        public decimal Longitude { get; set; }

        public decimal Latitude { get; set; }
    }

    /// <summary>
    /// WGS84经纬度范围（最小为西南角，最大为东北角）
    /// </summary>
    public class WGS84DatumRange
    {
        public WGS84DatumRange(WGS84Datum minWGS84Datum, WGS84Datum maxWGS84Datum)
        {
            MinWGS84Datum = minWGS84Datum;
            MaxWGS84Datum = maxWGS84Datum;
        }

        public WGS84Datum MinWGS84Datum { get; set; }

        public WGS84Datum MaxWGS84Datum { get; set; }
    }

    /// <summary>
    /// Web墨卡托坐标（米）
    /// </summary>
    public class WebMercatorDatum
    {
        public decimal X { get; set; }

        public decimal Y { get; set; }
    }

    /// <summary>
    /// 级别及其分辨率
    /// </summary>
    public class Zoom
    {
        public int zoom;

        public decimal CurrentResolution { get; set; }

        public decimal Resolution { get; set; }
    }

    /// <summary>
    /// 瓦块图提供者
    /// </summary>
    public interface ITileImageProvider
    {
        List<TileImage> GetTileImages(List<TileInfo> tileInfos);
    }
}
