/*
 * Entry point that turns a Bounds into a WGS84 range and asks GoogleTileSystem's sized path for a
 * single base-map image with the requested size and margins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    public class SatellistePicService
    {
        /// <summary>
        /// 获取单张底图，图片直接返回，不缓存
        /// </summary>
        /// <param name="lonlatBounds"></param>
        /// <param name="picSize"></param>
        /// <param name="baseMapMargins"></param>
        /// <returns></returns>
        public static Image GetSingleImage(Bounds lonlatBounds, SizeF picSize, BaseMapMargins baseMapMargins)
        {
            WGS84DatumRange wgs84DatumRange = GetWGS84DatumRange(lonlatBounds);
            // Width and height are converted from float to decimal; a null baseMapMargins means no
            // margins.
            Image satellitePic = GoogleTileSystem.GetGoogleBaseMap(wgs84DatumRange, (decimal)picSize.Width, (decimal)picSize.Height, baseMapMargins);
            return satellitePic;
        }
        /// <summary>
        /// 根据区间计算所需级别的瓦块
        /// </summary>
        /// <param name="lonlatBounds"></param>
        /// <param name="zoomLevels"></param>
        public static void DownLoad(Bounds lonlatBounds, int[] zoomLevels)
        {
            // A null zoomLevels makes Count() throw ArgumentNullException; an empty array does
            // nothing.
            if (zoomLevels.Count() > 0)
            {
                WGS84DatumRange wgs84DatumRange = GetWGS84DatumRange(lonlatBounds);
                foreach (int z in zoomLevels)
                {
                    List<TileInfo> tileInfos = EarthMercator.Wgs84RangeToGooogleTiles(wgs84DatumRange, z);
                }
            }
        }


        #region private method
        private static WGS84DatumRange GetWGS84DatumRange(Bounds lonlatBounds)
        {
            // Left and Bottom form the minimum corner, and Right and Top the maximum. No
            // reordering is done, so reversed bounds reach the tile maths as given.
            return new WGS84DatumRange(new WGS84Datum((decimal)lonlatBounds.Left, (decimal)lonlatBounds.Bottom),
                                                new WGS84Datum((decimal)lonlatBounds.Right, (decimal)lonlatBounds.Top));
        } 
        #endregion
    }
}
