/*
 * Converts a WGS84 coordinate to a Baidu tile number at a given zoom. It first projects to Web
 * Mercator, then divides by the level resolution 2^(18-zoom) and by the tile size, and truncates
 * the result.
 */
using System;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    public class BaiduTileSystem
    {
        /// <summary>
        /// Wgs84转百度瓦片
        /// </summary>
        /// <param name="wgs84Datum">Wgs84数据源</param>
        /// <param name="zoom">缩放大小</param>
        /// <returns></returns>
        public static TileInfo Wgs84ToBaiduTile(WGS84Datum wgs84Datum, int zoom)
        {
            TileInfo tileInfo = new TileInfo();

            WebMercatorDatum webDatum = EarthMercator.Wgs84ToWebMercator(wgs84Datum);

            decimal temp = GetBaiduRes(zoom);

            // 此处百度瓦片编号是以左下角（西南）为坐标原点，与其他瓦片坐标系左上角不同，谷歌Y坐标也为左上角
            tileInfo.TX = (int)(webDatum.X / temp / MercatorParam.TileSize);
            tileInfo.TY = (int)(webDatum.Y / temp / MercatorParam.TileSize);
            tileInfo.Zoom = zoom;

            return tileInfo;
        }

        /// <summary>
        /// 根据地图级别获取百度地图比例尺
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public static decimal GetBaiduRes(int zoom)
        {
            // Zoom 18 gives 1, zoom 16 gives 4 and zoom 20 gives 0.25. Higher zooms mean fewer
            // meters per pixel.
            return (decimal)Math.Pow(2, 18 - zoom);
        }
    }
}
