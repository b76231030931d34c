/*
 * Converts WGS84 latitude and longitude to web-mercator coordinates, then to pixel positions at a
 * zoom level, then to TMS tile indexes, which are flipped into Google tile rows for download
 * lists. Pixel and TMS rows grow northward from the projection's south-west corner, while Google
 * rows count from the north, so the tile-list methods always flip each tile last. GetZoom picks a
 * level by comparing the needed mercator units per output pixel with each level's resolution. The
 * Vincenty methods read PixelInfo as longitude (PixelX) and latitude (PixelY) in degrees. All
 * members are static and share only the read-only unit table.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    /// <summary>
    /// Stateless helpers; each conversion has an inverse, so a value can be run forward and back
    /// through the same zoom.
    /// </summary>
    public class EarthMercator
    {
        /// <summary>
        /// Wgs84ToWebMercator
        /// </summary>
        /// <param name="wgs84Datum">1</param>
        /// <returns></returns>
        public static WebMercatorDatum Wgs84ToWebMercator(WGS84Datum wgs84Datum)
        {
            WebMercatorDatum webMercatorDatum = new WebMercatorDatum();
            // Longitude scales linearly, so 180 degrees maps to OriginShift and 90 degrees to half
            // of it.
            webMercatorDatum.X = wgs84Datum.Longitude * MercatorParam.OriginShift / 180m;
            // Mercator stretch in degrees: latitude 0 gives ln(tan(pi/4)) = 0. At latitude -90 the
            // logarithm of zero cannot be converted to decimal.
            webMercatorDatum.Y = (decimal)Math.Log(Math.Tan((double)(90 + wgs84Datum.Latitude) * Math.PI / 360)) / (decimal)(Math.PI / 180.0);
            // Rescales the degree-like value onto the same OriginShift scale as X.
            webMercatorDatum.Y = webMercatorDatum.Y * MercatorParam.OriginShift / 180.0m;
            return webMercatorDatum;
        }

        /// <summary>
        /// 墨卡托转换成 Wgs84
        /// </summary>
        /// <param name="webMercatorDatum"></param>
        /// <returns></returns>
        public static WGS84Datum WebMercatorToWgs84(WebMercatorDatum webMercatorDatum)
        {
            WGS84Datum wGS84Datum = new WGS84Datum();
            // Exact inverse of the linear longitude step in Wgs84ToWebMercator.
            wGS84Datum.Longitude = webMercatorDatum.X / MercatorParam.OriginShift * 180.0m;
            wGS84Datum.Latitude = webMercatorDatum.Y / MercatorParam.OriginShift * 180.0m;
            // Inverse Mercator: Y = 0 gives 2*atan(1) - pi/2 = 0, so latitude 0.
            wGS84Datum.Latitude = (decimal)(180.0 / Math.PI * (2 * Math.Atan(Math.Exp((double)(wGS84Datum.Latitude * (decimal)Math.PI / 180.0m))) - Math.PI / 2.0));
            return wGS84Datum;
        }
        /// <summary>
        /// 根据分辨，大约下 zoom （从第1级开始）
        /// </summary>
        /// <param name="zoom">级别</param>
        /// <returns></returns>
        public static decimal GetTileResolutionByZoom(int zoom)
        {
            // Each level halves the resolution; zoom 3 gives TileInitialResolution / 8.
            // WebMercatorToPixel, PixelToWebMercator and GetZoom all use this value.
            return MercatorParam.TileInitialResolution / (decimal)Math.Pow(2, zoom);
        }
        /// <summary>
        /// 根据分辨，大约下 zoom （从第1级开始）
        /// </summary>
        /// <param name="size">1</param>
        /// <param name="zoom">1</param>
        /// <returns></returns>
        public static decimal GetTileResolutionByZoomAndSize(int size, int zoom)
        {
            // Same halving, but the level-0 value comes from MercatorParam.GetTileResolution for
            // the given tile size.
            return MercatorParam.GetTileResolution(size) / (decimal)Math.Pow(2, zoom);
        }

        /// <summary>
        /// ConvertMercatorToPixelByZoom
        /// </summary>
        /// <param name="webMercatorDatum">1</param>
        /// <param name="zoom">1</param>
        /// <returns></returns>
        public static PixelInfo WebMercatorToPixel(WebMercatorDatum webMercatorDatum, int zoom)
        {
            PixelInfo pixelInfo = new PixelInfo();

            // Holds the resolution (mercator units per pixel) at this zoom, not a tile edge
            // length.
            decimal tileSize = GetTileResolutionByZoom(zoom);
            // Adding OriginShift moves the origin to the south-west corner, so pixels are never
            // negative inside the projection, and Y grows northward as TMS expects.
            pixelInfo.PixelX = ((webMercatorDatum.X + MercatorParam.OriginShift) / tileSize);
            pixelInfo.PixelY = ((webMercatorDatum.Y + MercatorParam.OriginShift) / tileSize);
            return pixelInfo;
        }

        /// <summary>
        /// ConvertMercatorToPixelByZoom
        /// </summary>
        /// <param name="pixelInfo"></param>
        /// <param name="zoom">1</param>
        /// <returns></returns>
        public static WebMercatorDatum PixelToWebMercator(PixelInfo pixelInfo, int zoom)
        {
            WebMercatorDatum webMercatorDatum = new WebMercatorDatum();
            decimal tileSize = GetTileResolutionByZoom(zoom);
            // Reverses WebMercatorToPixel; the zoom must match the one used to produce the pixel.
            webMercatorDatum.X = pixelInfo.PixelX * tileSize - MercatorParam.OriginShift;
            webMercatorDatum.Y = pixelInfo.PixelY * tileSize - MercatorParam.OriginShift;
            return webMercatorDatum;
        }
        /// <summary>
        /// ConvertPixelToTmsTileByZoom
        /// </summary>
        /// <param name="pixelInfo">1</param>
        /// <returns></returns>
        public static TileInfo PixelToTmsTile(PixelInfo pixelInfo)
        {
            TileInfo tileInfo = new TileInfo();

            // Ceiling then minus one puts a pixel on a tile's upper edge into the lower tile: with
            // tile size T, pixel 2.5T gives ceil 3, so tile 2; pixel exactly 2T gives tile 1;
            // pixel 0 gives -1.
            tileInfo.TX = (int)(Math.Ceiling(pixelInfo.PixelX / MercatorParam.TileSize));
            tileInfo.TY = (int)(Math.Ceiling(pixelInfo.PixelY / MercatorParam.TileSize));

            tileInfo.TX -= 1;
            tileInfo.TY -= 1;
            return tileInfo;
        }
        /// <summary>
        /// GetTmsPixelRangeByTileAndZoom
        /// </summary>
        /// <param name="tile">1</param>
        /// <returns></returns>
        public static PixelRange GetTmsTilePixelRange(TileInfo tile)
        {
            PixelRange pixelRange = new PixelRange();
            // Tile TX covers pixels from TX*T up to (TX+1)*T on each axis.
            pixelRange.MinPixel.PixelX = tile.TX * MercatorParam.TileSize;
            pixelRange.MinPixel.PixelY = tile.TY * MercatorParam.TileSize;
            pixelRange.MaxPixel.PixelX = (tile.TX + 1) * MercatorParam.TileSize;
            pixelRange.MaxPixel.PixelY = (tile.TY + 1) * MercatorParam.TileSize;

            return pixelRange;
        }

        /// <summary>
        /// Flips the row between TMS (counted from the south) and Google (counted from the north)
        /// using the tile's Zoom, which must already be set. At zoom 2, TMS row 0 becomes Google
        /// row 3; X is unchanged.
        /// </summary>
        public static TileInfo TmsTileToGoogleTile(TileInfo tmsTile)
        {
            TileInfo googleTile = tmsTile;
            googleTile.TX = tmsTile.TX;
            googleTile.TY =  (int)(Math.Pow(2, tmsTile.Zoom) - 1) - tmsTile.TY;
            return googleTile;
        }

        /// <summary>
        /// Same formula as TmsTileToGoogleTile, since the flip is its own inverse.
        /// </summary>
        public static TileInfo GoogleTileToTmsTile(TileInfo googleTile)
        {
            TileInfo tmsTile = googleTile;
            tmsTile.TX = googleTile.TX;
            tmsTile.TY =  (int)(Math.Pow(2, googleTile.Zoom) - 1) - googleTile.TY;
            return tmsTile;
        }

        /// <summary>
        /// 此方法通过 wgs84 的经纬度直接返回一个 TMS 标准的tile
        /// </summary>
        /// <param name="wgs84Datum"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public static TileInfo Wgs84DatumToTmsTile(WGS84Datum wgs84Datum, int zoom)
        {
            WebMercatorDatum webMercatorDatum = Wgs84ToWebMercator(wgs84Datum);
            PixelInfo pixelInfo = WebMercatorToPixel(webMercatorDatum, zoom);
            TileInfo tile = PixelToTmsTile(pixelInfo);
            // Zoom is set here because PixelToTmsTile does not know it, and the row flip needs it.
            tile.Zoom = zoom;
            return tile;
        }

        /// <summary>
        /// Returns the deepest level whose resolution is still coarser than the needed resolution,
        /// or with isHD the next finer level. Zoom is at most 19.
        /// </summary>
        public static Zoom GetZoom(WGS84DatumRange wgs84DatumRange, decimal pixelXCount, decimal pixelYCount, bool isHD)
        {
            int z = 0;
            Zoom zoom = new Zoom();
            decimal pixelCount = 0;
            decimal range = 0;

            decimal mDiffX = Wgs84ToWebMercator(wgs84DatumRange.MaxWGS84Datum).X - Wgs84ToWebMercator(wgs84DatumRange.MinWGS84Datum).X;
            decimal mDiffY = Wgs84ToWebMercator(wgs84DatumRange.MaxWGS84Datum).Y - Wgs84ToWebMercator(wgs84DatumRange.MinWGS84Datum).Y;

            // The wider mercator span decides the resolution, so the whole range fits the
            // requested pixel count on that axis.
            if (mDiffX >= mDiffY)
            {
                pixelCount = pixelXCount;
                range = mDiffX;
            }
            else
            {
                pixelCount = pixelYCount;
                range = mDiffY;
            }

            // Needed mercator units per output pixel; a pixelCount of zero throws
            // DivideByZeroException.
            decimal currentResolution = range / pixelCount;
            decimal r = GetTileResolutionByZoom(0);

            // Records level z, then looks ahead to level z+1. The first pass records zoom 0 with
            // its own resolution. On exit, zoom holds the last level coarser than currentResolution, and
            // z and r hold the first level at or below it, or z is 20.
            do
            {
                zoom.zoom = z;
                zoom.CurrentResolution = currentResolution;
                zoom.Resolution = r;
                z = z + 1;
                r = GetTileResolutionByZoom(z);
            } while (z <= 19 && r > currentResolution);

            // When currentResolution lies between levels 15 and 16, the loop leaves zoom at 15 and
            // z at 16. Here r minus currentResolution is at most zero while the recorded gap is
            // positive, so isHD moves to 16. If only level 0 was recorded, the same test can move
            // to level 1.
            if (isHD && z <= 19 && (r - currentResolution) < (zoom.Resolution - currentResolution))
            {
                zoom.zoom = z;
                zoom.CurrentResolution = currentResolution;
                zoom.Resolution = r;
            }
            return zoom;
        }
        public static Zoom GetZoom(WGS84DatumRange wgs84DatumRange, decimal pixelXCount, decimal pixelYCount)
        {
            // Defaults to the finer, HD choice.
            return GetZoom(wgs84DatumRange, pixelXCount, pixelYCount, true);
        }

        public static PixelRange Wgs84RangeToPixelRange(WGS84DatumRange wgs84DatumRange, int zoom)
        {
            WebMercatorDatum min = Wgs84ToWebMercator(wgs84DatumRange.MinWGS84Datum);
            WebMercatorDatum max = Wgs84ToWebMercator(wgs84DatumRange.MaxWGS84Datum);

            PixelInfo minPixel = WebMercatorToPixel(min, zoom);
            PixelInfo maxPixel = WebMercatorToPixel(max, zoom);

            // Min and max latitude give the smaller and larger pixel Y, because pixel Y grows
            // northward.
            return new PixelRange(minPixel, maxPixel);
        }

        /// <summary>
        /// Lists every tile in the inclusive TMS index box between the two corners, as Google
        /// tiles. Min must be the south-west corner, or the loops run zero times and the list is
        /// empty.
        /// </summary>
        public static List<TileInfo> Wgs84RangeToGooogleTiles(WGS84DatumRange wgs84DatumRange, int zoom)
        {
            WGS84Datum min = wgs84DatumRange.MinWGS84Datum;
            WGS84Datum max = wgs84DatumRange.MaxWGS84Datum;

            List<TileInfo> tiles = new List<TileInfo>();
            TileInfo mind = Wgs84DatumToTmsTile(min, zoom);
            TileInfo maxd = Wgs84DatumToTmsTile(max, zoom);
            for (int y = mind.TY; y < maxd.TY + 1; y++)
            {
                for (int x = mind.TX; x < maxd.TX + 1; x++)
                {
                    TileInfo tile = new TileInfo(x, y, zoom);
                    // Keeps the TMS indexes on the tile before the row flip changes TY.
                    tile.TmsX = x;
                    tile.TmsY = y;
                    tiles.Add(TmsTileToGoogleTile(tile));
                }
            }
            return tiles;
        }

        /// <summary>
        /// Same enumeration as Wgs84RangeToGooogleTiles but starting from pixels. The zoom must be
        /// the one the pixels were computed at, because only the row flip uses it.
        /// </summary>
        public static List<TileInfo> PixelRangeToGoogleTiles(PixelRange pixelRange, int zoom)
        {
            List<TileInfo> tiles = new List<TileInfo>();
            TileInfo mind = PixelToTmsTile(pixelRange.MinPixel);
            TileInfo maxd = PixelToTmsTile(pixelRange.MaxPixel);
            for (int y = mind.TY; y < maxd.TY + 1; y++)
            {
                for (int x = mind.TX; x < maxd.TX + 1; x++)
                {
                    TileInfo tile = new TileInfo(x, y, zoom);
                    tile.TmsX = x;
                    tile.TmsY = y;
                    tiles.Add(TmsTileToGoogleTile(tile));
                }
            }
            return tiles;
        }

        /// <summary>
        /// Inches in one of each unit; the keys are case-sensitive strings.
        /// </summary>
        private static Dictionary<string, Double> INCHES_PER_UNIT = new Dictionary<string, Double>()
        {
            {"inches", 1.0},
            {"ft", 12.0},
            {"mi", 63360.0},
            {"m", 39.3701},
            {"km", 39370.1},
            {"dd", 4374754.0},
            {"yd", 36.0}
        };
        public static Double ScaleFromResolution(double resolution, string units = "m")
        {
            // Multiplies by 72 dots per inch. A resolution of 1 with "m" gives 39.3701 * 72 =
            // 2834.6472. An unknown unit key throws KeyNotFoundException.
            return resolution * INCHES_PER_UNIT[units] * 72;
        }

        public static PixelInfo DestinationVincenty(PixelInfo pixelInfo, Double brng, Double dist)
        {
            // WGS84 ellipsoid in metres, so dist is in metres and brng in degrees clockwise from
            // north.
            var ellipse = new
            {
                maj = 6378137.0,
                min = 6356752.3142,
                f = 1 / 298.257223563
            };
            var a = ellipse.maj;
            var b = ellipse.min;
            var f = ellipse.f;

            var lon1 = (Double)pixelInfo.PixelX;
            var lat1 = (Double)pixelInfo.PixelY;
            var s = dist;
            // The start point is read as PixelX longitude and PixelY latitude in degrees.
            var alpha1 = rad(brng);
            var sinAlpha1 = Math.Sin(alpha1);
            var cosAlpha1 = Math.Cos(alpha1);

            // Reduced latitude on the auxiliary sphere, used throughout the series below.
            var tanU1 = (1 - f) * Math.Tan(rad(lat1));
            var cosU1 = 1 / Math.Sqrt((1 + tanU1 * tanU1));
            var sinU1 = tanU1 * cosU1;
            var sigma1 = Math.Atan2(tanU1, cosAlpha1);
            var sinAlpha = cosU1 * sinAlpha1;
            var cosSqAlpha = 1 - sinAlpha * sinAlpha;
            var uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            var A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            var B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            var sinSigma = 0.0;
            var cosSigma = 0.0;
            var cos2SigmaM = 0.0;
            // First guess for the angular distance. dlMax starts at 2*pi, so the loop below runs
            // at least once.
            var sigmaP = s / (b * A);
            var dlMax = 2 * Math.PI;
            // Refines sigma until two passes differ by at most 1E-12. No pass limit applies,
            // unlike DistVincenty.
            while (Math.Abs(sigmaP - dlMax) > 1E-12)
            {
                cos2SigmaM = Math.Cos(2 * sigma1 + sigmaP);
                sinSigma = Math.Sin(sigmaP);
                cosSigma = Math.Cos(sigmaP);
                var deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                - B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
                dlMax = sigmaP;
                sigmaP = s / (b * A) + deltaSigma;
            }
            var tmp = sinU1 * sinSigma - cosU1 * cosSigma * cosAlpha1;
            var lat2 = Math.Atan2(sinU1 * cosSigma + cosU1 * sinSigma * cosAlpha1,
                (1 - f) * Math.Sqrt(sinAlpha * sinAlpha + tmp * tmp));
            var lambda = Math.Atan2(sinSigma * sinAlpha1, cosU1 * cosSigma - sinU1 * sinSigma * cosAlpha1);
            var c = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
            // Longitude change on the ellipsoid. The result longitude is lon1 plus this change and
            // is not wrapped to ±180.
            var l = lambda - (1 - c) * f * sinAlpha * (sigmaP + c * sinSigma * (cos2SigmaM + c * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            PixelInfo info = new PixelInfo()
            {
                PixelX = (decimal)(lon1 + deg(l)),
                PixelY = (decimal)deg(lat2)
            };
            return info;
        }

        /// <summary>
        /// Inverse Vincenty distance between two points given as PixelX longitude and PixelY
        /// latitude in degrees. Returns kilometres.
        /// </summary>
        public static Double DistVincenty(PixelInfo p1, PixelInfo p2)
        {
            var ellipse = new
            {
                maj = 6378137.0,
                min = 6356752.3142,
                f = 1 / 298.257223563
            };
            var a = ellipse.maj;
            var b = ellipse.min;
            var f = ellipse.f;

            var L = rad((Double)(p2.PixelX - p1.PixelX));
            var U1 = Math.Atan((1 - f) * Math.Tan(rad((Double)p1.PixelY)));
            var U2 = Math.Atan((1 - f) * Math.Tan(rad((Double)p2.PixelY)));
            var sinU1 = Math.Sin(U1);
            var cosU1 = Math.Cos(U1);
            var sinU2 = Math.Sin(U2);
            var cosU2 = Math.Cos(U2);

            // 反复迭代
            var l = L;
            var ml = 2 * Math.PI;
            // The pre-decrement allows at most 19 passes. The counter drops only while the
            // convergence test still fails, so limit reaching 0 means no convergence.
            var limit = 20;
            var sinSigma = 0.0;
            var cosSigma = 0.0;
            var sigma = 0.0;
            var cosSqAlpha = 0.0;
            var cos2SigmaM = 0.0;
            while (Math.Abs(l - ml) > 1E-12 && --limit > 0)
            {
                var sinLambda = Math.Sin(l);
                var cosLambda = Math.Cos(l);
                sinSigma = Math.Sqrt((cosU2 * sinLambda) * (cosU2 * sinLambda) + (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
                if (sinSigma == 0)
                {
                    // Zero here and on non-convergence, so a result of 0 covers both cases as well
                    // as a true zero distance.
                    return 0;//co-incident points
                }
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                var alpha = Math.Asin(cosU1 * cosU2 * sinLambda / sinSigma);
                cosSqAlpha = Math.Cos(alpha) * Math.Cos(alpha);
                cos2SigmaM = cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
                var C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
                ml = l;
                l = L + (1 - C) * f * Math.Sin(alpha) * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            }

            if (limit == 0)
            {
                return 0;//formula failed to converge
            }

            var uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            var A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            var B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            var deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                - B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            var result = b * A * (sigma - deltaSigma);
            // Rounds the metres to three decimals, then converts to kilometres: 1234567.8915 m
            // becomes 1234567.892, then 1234.567892.
            var toFixedNum = Math.Round(result, 3, MidpointRounding.AwayFromZero) / 1000;

            return toFixedNum;
        }

        private static double deg(double x)
        {
            // Radians to degrees; used by DestinationVincenty for its output point.
            return x * 180 / Math.PI;
        }

        private static double rad(double x)
        {
            // Degrees to radians; every latitude, longitude difference and bearing passes through
            // this before the trigonometry.
            return x * Math.PI / 180;
        }
    }
}
