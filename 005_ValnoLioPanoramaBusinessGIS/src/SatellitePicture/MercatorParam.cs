/*
 * Supplies the spherical Mercator constants used by the tile maths. Every value is recomputed on
 * each read from the 6378137 m radius and the 256-pixel tile size.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    internal class MercatorParam
    {
        /// <summary>
        /// 地球半径(米)
        /// </summary>
        public static decimal EarthRadius
        {
            get
            {
                return 6378137;
            }
        }

        /// <summary>
        /// 地球周长(米)
        /// </summary>
        public static decimal EarthCircumference
        {
            get
            {
                // 2π × 6378137 ≈ 40,075,016.69 m; Math.PI is a double, so this decimal carries
                // only double precision.
                return (decimal)Math.PI * 2 * EarthRadius;
            }
        }

        /// <summary>
        /// 地球原点偏移(米)
        /// </summary>
        public static decimal OriginShift
        {
            get
            {
                // Half the circumference, about 20,037,508.34 m.
                return EarthCircumference / 2;
            }
        }

        /// <summary>
        /// 瓦块大小
        /// </summary>
        public static int TileSize
        {
            get
            {
                return 256;
            }
        }

        /// <summary>
        /// 瓦块初始分辨率
        /// </summary>
        public static decimal TileInitialResolution
        {
            get
            {
                return GetTileResolution(TileSize);
            }
        }

        /// <summary>
        /// 获取瓦块的分辨率
        /// </summary>
        /// <param name="tileSize"></param>
        /// <returns></returns>
        public static decimal GetTileResolution(int tileSize)
        {
            // Metres per pixel when the whole circumference spans tileSize pixels: 40,075,016.69 /
            // 256 ≈ 156,543.03. A tileSize of 0 throws DivideByZeroException.
            return MercatorParam.EarthCircumference / tileSize;
        }


    }
}
