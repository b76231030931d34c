/*
 * Turns a longitude/latitude area into one stitched bitmap. The area is converted to a pixel
 * window at a chosen zoom and the tiles covering that window are listed. Each tile's bytes are
 * read from the configured tile store, or rebuilt from an enlarged quarter of a lower-zoom tile.
 * The tiles are drawn onto one canvas, which is cropped to the window and, on the sized path,
 * scaled to the requested size. MergerTiles, GetTilesPixelRange and ClipBaseMap must get the same
 * tile list, because the crop offsets are measured from that block's own pixel bounds. Stored
 * tiles use one id scheme, SMap/GMapZZ/X-Y.png, shared by the read and save methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using ValnoLio.Frameworks.FileStorage.Commons;
using ValnoLio.Frameworks.FileStorage;
using System.Drawing.Imaging;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    public class GoogleTileSystem
    {
        /// <summary>
        /// 谷歌服务器路径
        /// </summary>
        public static readonly string sGoogleServerUrl = "http://khm[random].google.com/kh/v=109&x={0}&y={1}&z={2}";

        /// <summary>
        /// Shared static generator seeded from the current millisecond (0–999); only
        /// GetMapGoogleServerUrl reads it.
        /// </summary>
        private static readonly Random random = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// WGS84坐标转换为谷歌瓦块瓦片（当前级别下，某个经纬度坐标位置落在哪个瓦块）
        /// </summary>
        /// <param name="wgs84Datum">可接受的坐标为GCJ-02、百度米制坐标</param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public static TileInfo Wgs84ToGoogleTile(WGS84Datum wgs84Datum, int zoom)
        {
            // The point is first resolved to a TMS tile, which TmsTileToGoogleTile then turns into
            // the returned TileInfo.
            return EarthMercator.TmsTileToGoogleTile(EarthMercator.Wgs84DatumToTmsTile(wgs84Datum, zoom));
        }

        /// <summary>
        /// 获取当前区域在谷歌瓦块下的是的像素范围
        /// </summary>
        /// <param name="wgs84DatumRange"></param>
        /// <param name="pixelXCount"></param>
        /// <param name="pixelYCount"></param>
        /// <param name="zoom"></param>
        public static PixelRange GetBorderPixelRange(WGS84DatumRange wgs84DatumRange, decimal pixelXCount, decimal pixelYCount, int zoom)
        {
            // Returns a pixel window centred on the area whose width:height equals
            // pixelXCount:pixelYCount; only the ratio of the counts matters. The shape of the
            // request, not of the area, decides which axis is kept. A request at least as tall as
            // wide keeps X and resizes Y around its centre; otherwise Y is kept and X is resized,
            // so the resized axis can grow or shrink. A zero count throws DivideByZeroException.
            // PixelRange's constructor creates both corners, so their fields are set directly.
            PixelRange googlePixelRange = new PixelRange();
            PixelRange baseMapPixelRange = new PixelRange();
            baseMapPixelRange.MaxPixel = EarthMercator.WebMercatorToPixel(EarthMercator.Wgs84ToWebMercator(wgs84DatumRange.MaxWGS84Datum), zoom);
            baseMapPixelRange.MinPixel = EarthMercator.WebMercatorToPixel(EarthMercator.Wgs84ToWebMercator(wgs84DatumRange.MinWGS84Datum), zoom);

            decimal scalx, scaly;

            //根据比例从中间画区域
            if (pixelYCount >= pixelXCount)
            {
                googlePixelRange.MaxPixel.PixelX = baseMapPixelRange.MaxPixel.PixelX;
                googlePixelRange.MinPixel.PixelX = baseMapPixelRange.MinPixel.PixelX;
                scalx = googlePixelRange.MaxPixel.PixelX - googlePixelRange.MinPixel.PixelX;
                scaly = scalx * (pixelYCount / pixelXCount);

                // Example: the area is 1000 px wide and 400 tall and the request is 600×800. The
                // height becomes 1000×800/600 = 1333.33 and midOffset = 666.67 − 200 = 466.67, so
                // Y grows by 466.67 at each end.
                decimal midOffset = (scaly / 2) - ((baseMapPixelRange.MaxPixel.PixelY - baseMapPixelRange.MinPixel.PixelY) / 2);
                googlePixelRange.MaxPixel.PixelY = baseMapPixelRange.MaxPixel.PixelY + midOffset;
                googlePixelRange.MinPixel.PixelY = baseMapPixelRange.MinPixel.PixelY - midOffset;
            }
            else
            {
                googlePixelRange.MaxPixel.PixelY = baseMapPixelRange.MaxPixel.PixelY;
                googlePixelRange.MinPixel.PixelY = baseMapPixelRange.MinPixel.PixelY;
                scaly = googlePixelRange.MaxPixel.PixelY - googlePixelRange.MinPixel.PixelY;
                scalx = scaly * (pixelXCount / pixelYCount);

                // Example: the area is 1000×400 px and the request is 800×600. The width becomes
                // 400×800/600 = 533.33 and midOffset = 266.67 − 500 = −233.33, so X shrinks by
                // 233.33 at each end and part of the area is cut off.
                decimal midOffset = (scalx / 2) - ((baseMapPixelRange.MaxPixel.PixelX - baseMapPixelRange.MinPixel.PixelX) / 2);
                googlePixelRange.MaxPixel.PixelX = baseMapPixelRange.MaxPixel.PixelX + midOffset;
                googlePixelRange.MinPixel.PixelX = baseMapPixelRange.MinPixel.PixelX - midOffset;
            }

            return googlePixelRange;
        }

        /// <summary>
        /// 获取瓦块地图（获取的瓦块地图可能会有多余的范围）
        /// </summary>
        /// <param name="wgs84DatumRange"></param>
        /// <param name="pixelXCount"></param>
        /// <param name="pixelYCount"></param>
        /// <returns></returns>
        public static List<TileInfo> GetGoogleTileInfos(WGS84DatumRange wgs84DatumRange, decimal pixelXCount, decimal pixelYCount)
        {
            // Chooses the zoom from the area and the requested size, then lists every tile
            // touching the reshaped window at that zoom; edge tiles usually reach past the window.
            int zoom = EarthMercator.GetZoom(wgs84DatumRange, pixelXCount, pixelYCount).zoom;
            PixelRange borderPixelRange = GetBorderPixelRange(wgs84DatumRange, pixelXCount, pixelYCount, zoom);
            return EarthMercator.PixelRangeToGoogleTiles(borderPixelRange, zoom);
        }

        /// <summary>
        /// 获取谷歌底图（取谷歌底图的图块，可能会有多余的，需要切掉）
        /// </summary>
        /// <param name="wgs84DatumRange"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public static Bitmap GetGoogleBaseMap(WGS84DatumRange wgs84DatumRange, int zoom)
        {
            // Fixed-zoom variant with no reshaping or scaling: the result is as large as the
            // area's own pixel extent at this zoom.
            Bitmap baseMap = null;

            //查找请求边界的全部图块，如果有多余的图块，则切掉两边，多余部分
            PixelRange borderPixelRange = new PixelRange();
            borderPixelRange = EarthMercator.Wgs84RangeToPixelRange(wgs84DatumRange, zoom);
            var tileInfos = EarthMercator.PixelRangeToGoogleTiles(borderPixelRange, zoom);
            // The same tile list feeds both the merge and the tile-block bounds, which keeps
            // ClipBaseMap's offsets aligned with the canvas.
            var imgs = GetTileImages(tileInfos);
            using (Bitmap mergedMap = MergerTiles(imgs))
            {
                PixelRange tileRange = GetTilesPixelRange(imgs);
                baseMap = ClipBaseMap(mergedMap, borderPixelRange, tileRange);
            }

            return baseMap;
        }

        /// <summary>
        /// 获取谷歌底图（传入工程边界、工程用图大小和底图周边边距）
        /// </summary>
        /// <param name="wgs84DatumRange"></param>
        /// <param name="pixelXCount"></param>
        /// <param name="pixelYCount"></param>
        /// <param name="baseMapMargins"></param>
        /// <returns></returns>
        public static Bitmap GetGoogleBaseMap(WGS84DatumRange wgs84DatumRange, decimal pixelXCount, decimal pixelYCount, BaseMapMargins baseMapMargins)
        {
            // Picks a zoom, widens the area by the margins and renders at factor times the output
            // size. The cropped result is then scaled back to the requested size plus margins. A
            // null baseMapMargins means no margins.
            Bitmap baseMap = null;
            Zoom zoomInfo = EarthMercator.GetZoom(wgs84DatumRange, pixelXCount, pixelYCount);

            // factor is the ratio of the two resolutions GetZoom returns. Above 1, the map is
            // drawn with more pixels than requested and scaled down later.
            decimal factor = zoomInfo.CurrentResolution / zoomInfo.Resolution;

            decimal marginWidth = baseMapMargins != null ? baseMapMargins.Left + baseMapMargins.Right : 0;
            decimal marginHeight = baseMapMargins != null ? baseMapMargins.Top + baseMapMargins.Bottom : 0;

            //如果像素数量过大会出现内存不足的错误,所以降低一个级别
            if ((factor > 1) && (pixelXCount + marginWidth)*factor * (pixelYCount + marginHeight)*factor > 12000000)
            {
                // Reached only when factor exceeds 1 and the rendered size, margins included, is
                // over 12,000,000 pixels. For example, 3000×2500 with factor 1.6 gives 4800×4000 =
                // 19,200,000. The zoom is then chosen again with the false argument and factor
                // recomputed; the check is not repeated.
                zoomInfo = EarthMercator.GetZoom(wgs84DatumRange, pixelXCount, pixelYCount,false);
                factor = zoomInfo.CurrentResolution / zoomInfo.Resolution;
            }


            // Each margin becomes a fraction of the requested size and widens the
            // longitude/latitude box by that fraction of its span. Width 800 with a left margin of
            // 80 gives 0.1, so with a 0.2° longitude span the minimum longitude moves 0.02° west.
            // Margins of zero or less leave the box unchanged.
            if (baseMapMargins != null)
            {
                //向外扩大法
                decimal right = baseMapMargins.Right > 0 ? baseMapMargins.Right / pixelXCount : 0;
                decimal top = baseMapMargins.Top > 0 ? baseMapMargins.Top / pixelYCount : 0;
                decimal left = baseMapMargins.Left > 0 ? baseMapMargins.Left / pixelXCount : 0;
                decimal bottom = baseMapMargins.Bottom > 0 ? baseMapMargins.Bottom / pixelYCount : 0;

                decimal offsetLon = wgs84DatumRange.MaxWGS84Datum.Longitude - wgs84DatumRange.MinWGS84Datum.Longitude;
                decimal offsetLat = wgs84DatumRange.MaxWGS84Datum.Latitude - wgs84DatumRange.MinWGS84Datum.Latitude;

                wgs84DatumRange.MaxWGS84Datum.Longitude = wgs84DatumRange.MaxWGS84Datum.Longitude + offsetLon * right;
                wgs84DatumRange.MaxWGS84Datum.Latitude = wgs84DatumRange.MaxWGS84Datum.Latitude + offsetLat * top;
                wgs84DatumRange.MinWGS84Datum.Longitude = wgs84DatumRange.MinWGS84Datum.Longitude - offsetLon * left;
                wgs84DatumRange.MinWGS84Datum.Latitude = wgs84DatumRange.MinWGS84Datum.Latitude - offsetLat * bottom;

                // The pixel counts grow by the same margins, so the widened box and the output
                // size keep matching proportions.
                pixelXCount += baseMapMargins.Left + baseMapMargins.Right;
                pixelYCount += baseMapMargins.Top + baseMapMargins.Bottom;
            }

            // The final output size, margins included, captured before scaling by factor.
            decimal targetPixelXCount = pixelXCount;
            decimal targetPixelYCount = pixelYCount;
            //获取指定分辨率下的图片
            pixelXCount *= factor;
            pixelYCount *= factor;

            //计算picSize的指定区域在谷歌地图瓦块下的起始像素位置和截止像素位置
            PixelRange borderPixelRange = GetBorderPixelRange(wgs84DatumRange, pixelXCount, pixelYCount, zoomInfo.zoom);

            // Lists the tiles covering the window, then loads, merges and crops them as in the
            // fixed-zoom variant.
            List<TileInfo> tileInfos = EarthMercator.PixelRangeToGoogleTiles(borderPixelRange, zoomInfo.zoom);
            List<TileImage> tileImages = GetTileImages(tileInfos);
            using (Bitmap mergedMap = MergerTiles(tileImages))
            {
                PixelRange tileRange = GetTilesPixelRange(tileImages);
                baseMap = ClipBaseMap(mergedMap, borderPixelRange, tileRange);
            }

            //将底图缩放到目标大小
            using (Bitmap clippedMap = baseMap)
            {
                baseMap = ZoomMapBaseMap(clippedMap, targetPixelXCount, targetPixelYCount);
            }

            return baseMap;
        }

        /// <summary>
        /// 获取谷歌底图（传入瓦块图提供者）
        /// </summary>
        /// <param name="wgs84DatumRange"></param>
        /// <param name="zoom"></param>
        /// <param name="tileImageProvider"></param>
        /// <returns></returns>
        public static Bitmap GetGoogleBaseMap(WGS84DatumRange wgs84DatumRange, int zoom, ITileImageProvider tileImageProvider)
        {
            //获取请求边界的瓦块
            var tileInfos = EarthMercator.Wgs84RangeToGooogleTiles(wgs84DatumRange, zoom);
            //根据坐标和级别通过瓦块图提供者获取所需瓦块
            var tileImages = tileImageProvider.GetTileImages(tileInfos);

            //将获取到的瓦块拼接成底图
            Bitmap baseMap = MergerTiles(tileImages);

            //查找请求边界的全部图块，如果有多余的图块，则切掉两边，多余部分
            PixelRange tileRange = GetTilesPixelRange(tileImages);
            // Here the tiles come from the caller's provider instead of the store, and the crop
            // window is the area's exact pixel extent with no reshaping. The provider's list must
            // not be empty, because merging and bounds use Min and Max over it.
            PixelRange borderPixelRange = EarthMercator.Wgs84RangeToPixelRange(wgs84DatumRange, zoom);

            using (Bitmap mergedMap = baseMap)
            {
                baseMap = ClipBaseMap(mergedMap, borderPixelRange, tileRange);
            }

            return baseMap;
        }

        /// <summary>
        /// 从数据库获取瓦块图数据
        /// </summary>
        public static byte[] GetGoogleTiteBytes(int tx, int ty, int tz, string dbName = "", string mogoConStr = "")
        {
            // When both dbName and mogoConStr are blank, the store comes from the
            // GoogleTileDataBase setting. Otherwise both are passed to StorageFactory as given,
            // even if only one is filled. Callers treat a null result as a missing tile.
            IFileStorage fileStorage = null;
            if (string.IsNullOrWhiteSpace(dbName) && string.IsNullOrWhiteSpace(mogoConStr))
            {
                dbName = FileStorageConfig.AllConfigItems["GoogleTileDataBase"];
                fileStorage = StorageFactory.MongodbOfficialStorageCreate(dbName);
            }
            else
            {
                fileStorage = StorageFactory.MongodbOfficialStorageCreate(mogoConStr, dbName);
            }
            string directory = "SMap";
            // Zoom is padded to two digits, so tx 12, ty 34, tz 5 gives the id
            // SMap/GMap05/12-34.png in category GMap05.
            string category = string.Format("GMap{0}", tz.ToString("00"));
            string fileName = string.Format("{0}-{1}.png", tx, ty);
            byte[] bytes = fileStorage.FindById(category, string.Format("{0}/{1}/{2}", directory, category, fileName));

            return bytes;
        }

        /// <summary>
        /// 获取缺少的瓦块
        /// </summary>
        /// <param name="gx"></param>
        /// <param name="gy"></param>
        /// <param name="gz"></param>
        /// <param name="dbName"></param>
        /// <param name="mogoConStr"></param>
        /// <returns></returns>
        public static byte[] GetZoomGoogleTiteBytes(int gx,int gy,int gz,string dbName = "", string mogoConStr = "")
        {
            // Rebuilds a missing tile by enlarging one quarter of its lower-zoom parent, going
            // further down in zoom while parents are missing. Returns null when gz is 0 or less,
            // or when no ancestor down to zoom 0 is stored. The rebuilt PNG is returned but not
            // saved.
            byte[] bytes = null;
            if (gz>0)
            {
                // Integer halving gives the parent: tile (5, 6) at zoom 10 has parent (2, 3) at
                // zoom 9.
                int parentTileX = gx / 2;
                int parentTileY = gy / 2;
                int zoom = gz-1;

                //上一级的瓦块瓦
                byte[] perentTile = GetGoogleTiteBytes(parentTileX, parentTileY, zoom, dbName, mogoConStr);
                if (perentTile == null)
                {
                    // A rebuilt parent is itself cut from its own parent, so each missing level
                    // halves the detail again; zoom 0 is the deepest level tried.
                    if (zoom > 0)
                    {
                        //上一级也没有，递归获取更上级的
                        perentTile = GetZoomGoogleTiteBytes(parentTileX, parentTileY, zoom, dbName, mogoConStr); 
                    }
                }
                if (perentTile != null)
                {
                    //获取上级瓦块图
                    Image img = null;
                    MemoryStream parentStream = new MemoryStream(perentTile);
                    img = Image.FromStream(parentStream);

                    int offSetX = 0;
                    int offSetY = 0;
                    // An odd child column or row takes the parent's second half along that axis.
                    // For tile (5, 6), x is odd, so offSetX is 128; y is even, so offSetY stays 0.
                    if (gx > 2 * parentTileX)
                    {
                        offSetX += 128;
                    }
                    if (gy > 2 * parentTileY)
                    {
                        offSetY += 128;
                    }

                    //截取上一级瓦块的4分之1
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // The 128-pixel square is stretched to a full 256×256 tile and returned as
                        // PNG bytes, whatever the parent's format.
                        var currt = CutOutTileImage(img, new Rectangle(offSetX, offSetY, 128, 128));
                        currt.Save(memoryStream, ImageFormat.Png);
                        currt.Dispose();
                        bytes = memoryStream.ToArray();
                    }
                    img.Dispose();
                    parentStream.Dispose();
                }
            }
            return bytes;
        }

        /// <summary>
        /// 将图块切成256×256
        /// </summary>
        public static Bitmap CutOutTileImage(System.Drawing.Image image, Rectangle srcRect)
        {
            // Draws the srcRect part of image over a new 256×256 bitmap with high-quality
            // settings. Any srcRect size is scaled to fill it, and the caller owns the returned
            // bitmap.
            Rectangle descRect = new Rectangle(0, 0, MercatorParam.TileSize, MercatorParam.TileSize);
            Bitmap map = new Bitmap(MercatorParam.TileSize, MercatorParam.TileSize);
            Graphics graphics = Graphics.FromImage(map);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.DrawImage(image, descRect, srcRect, GraphicsUnit.Pixel);
            graphics.Dispose();
            return map;

        }

        /// <summary>
        /// 保存谷歌瓦块二进制数据到数据库
        /// </summary>
        public static void SaveGoogleTite(int tx, int ty, int tz, byte[] tite)
        {
            // Uses the same id scheme as GetGoogleTiteBytes, with the GoogleTileDataBase setting.
            // Any failure is logged and swallowed, so the caller cannot tell whether the tile was
            // stored.
            try
            {
                //通过配置类来获取瓦块图存储的数据库
                string dbName = FileStorageConfig.AllConfigItems["GoogleTileDataBase"];

                //通过数据库名称创建实例
                IFileStorage fileStorage = StorageFactory.MongodbOfficialStorageCreate(dbName);

                //规定目录、分类、文件名
                string directory = "SMap";
                string category = string.Format("GMap{0}", tz.ToString("00"));
                string fileName = string.Format("{0}-{1}.png", tx, ty);

                //调用存储介质实例方法进行数据存储
                fileStorage.Save(category, string.Format("{0}/{1}/{2}", directory, category, fileName), tite);
            }
            catch (Exception ex)
            {
                GisLog.Logger.Error("保存瓦块图是发生异常", ex);
            }
        }

        /// <summary>
        /// 获取在线的谷歌瓦块地图
        /// </summary>
        public static byte[] GetOnlineBaseMap(int tx, int ty, int tz, string style)
        {
            // Returns the tile bytes only when the response type is exactly image/jpeg or
            // image/png. Any other content type, and every failure, yields null. The style
            // argument only reaches GetMapGoogleServerUrl.
            string oUrl = string.Format(GetMapGoogleServerUrl(style), tx, ty, tz);
            Uri oUri = new Uri(oUrl);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(oUri);
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1)"; //设置User-Agent模拟浏览器访问 
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    //获取响应，若为image说明访问成功，输出图片，否则返回null 
                    if (response.ContentType == "image/jpeg" || response.ContentType == "image/png")
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                            {
                                responseStream.CopyTo(memoryStream);
                                byte[] bytes = memoryStream.ToArray();
                                return bytes;
                            }
                        }
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // A WebException whose message contains (404) returns null without logging;
                // every other exception is logged first.
                if (ex.Message.IndexOf("(404)") != -1 && ex is WebException)
                {
                    return null;
                }
 
                GisLog.Logger.Error("获取在线瓦块时发生异常", ex); 
                return null;
            }
        }


        #region 私有方法
        /// <summary>
        /// 获取谷歌地图服务器的路径
        /// </summary>
        /// <param name="mapStyle"></param>
        /// <returns></returns>
        internal static string GetMapGoogleServerUrl(string mapStyle)
        {
            // [random] is replaced by 0, 1 or 2, chosen at random; the {0}–{2} placeholders are
            // left for the caller to fill.
            string url = sGoogleServerUrl;
            switch (mapStyle)
            {
                case "s":
                    break;

            }
            return url.Replace("[random]", random.Next(3).ToString());
        }

        /// <summary>
        /// 截取底图
        /// </summary>
        /// <param name="baseMap"></param>
        /// <param name="borderPixelRange"></param>
        /// <param name="tileRange"></param>
        /// <returns></returns>
        internal static Bitmap ClipBaseMap(Bitmap baseMap, PixelRange borderPixelRange, PixelRange tileRange)
        {
            // Copies the window out of the merged canvas. Offsets are measured from the tile
            // block's bounds: X from its left edge, and Y down from its top, since a larger PixelY
            // lies higher on the image.
            int srcX = (int)(borderPixelRange.MinPixel.PixelX - tileRange.MinPixel.PixelX);

            // Example: a tile-block top of 40960 and a window top of 40900.2 give srcY = 59.8,
            // truncated to 59. Likewise, a tile left of 51200 and a window left of 51300.7 give
            // srcX 100.
            int srcY = (int)(tileRange.MaxPixel.PixelY - borderPixelRange.MaxPixel.PixelY);

            // Width and height are truncated to whole pixels; any part of the source rectangle
            // outside the canvas stays white.
            int width = (int)(borderPixelRange.MaxPixel.PixelX - borderPixelRange.MinPixel.PixelX);
            int height = (int)(borderPixelRange.MaxPixel.PixelY - borderPixelRange.MinPixel.PixelY);

            // A zero or negative width or height makes new Bitmap throw ArgumentException before
            // the try.
            Bitmap map = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(map);
            g.Clear(Color.White);
            
            try
            {
                g.DrawImage(baseMap,0,0, new Rectangle(srcX, srcY, width, height), GraphicsUnit.Pixel);
            }
            catch (Exception)
            { 
                // Any drawing failure is replaced by a generic exception with a low-server-memory
                // message, without the original as the inner exception.
                throw new Exception("服务器内存不足，请稍后再试！");
            }
            finally
            {
                g.Dispose();
            }
            return map;
        }

        /// <summary>
        /// 将底图缩放成目实标大小
        /// </summary>
        /// <param name="baseMap"></param>
        /// <param name="targetPixelXCount"></param>
        /// <param name="targetPixelYCount"></param>
        /// <returns></returns>
        internal static Bitmap ZoomMapBaseMap(Bitmap baseMap, decimal targetPixelXCount, decimal targetPixelYCount)
        {
            // Returns a new bitmap resized to the target size, with the decimals truncated; the
            // input bitmap is left as it is.
            Bitmap map = new Bitmap(baseMap, (int)targetPixelXCount, (int)targetPixelYCount);
            return map;
        }

        /// <summary>
        /// 根据瓦块获取瓦块图
        /// </summary>
        /// <param name="tileInfos"></param>
        /// <returns></returns>
        internal static List<TileImage> GetTileImages(List<TileInfo> tileInfos)
        {
            // Produces one TileImage per TileInfo, in input order; a null or empty list gives an
            // empty list. The store is opened once from the GoogleTileDataBase setting and reused
            // for every tile.
            List<TileImage> tileImages = new List<TileImage>();
            //使用错误瓦块来填补获取不到的瓦块
            byte[] errorTileBytes = GetErrorTileBytes();

            if (tileInfos != null && tileInfos.Count > 0)
            {
                //通过配置类来获取瓦块图存储的数据库
                string dbName = FileStorageConfig.AllConfigItems["GoogleTileDataBase"];

                //通过数据库名称创建实例
                IFileStorage fileStorage = StorageFactory.MongodbOfficialStorageCreate(dbName);

                //规定目录、版本、文件名
                string directory = "SMap";

                foreach (var tileInfo in tileInfos)
                {
                    string category = string.Format("GMap{0}", tileInfo.Zoom.ToString("00"));
                    string fileName = string.Format("{0}-{1}.png", tileInfo.TX, tileInfo.TY);
                    byte[] tileBytes = fileStorage.FindById(category, string.Format("{0}/{1}/{2}", directory, category, fileName));
                    
                    // A tile missing from the store is rebuilt from a lower zoom through
                    // GetZoomGoogleTiteBytes, using the default store.
                    if (tileBytes == null)
                    {
                        //自动缩放一个瓦块瓦片
                        tileBytes = GetZoomGoogleTiteBytes(tileInfo.TX, tileInfo.TY, tileInfo.Zoom);
                    }

                    TileImage tileImage = new TileImage();

                    tileImage.TileInfo = tileInfo;
                    if (tileBytes != null)
                    {
                        tileImage.Tile = tileBytes;
                    }
                    else
                    {
                        // The fallback comes from GetErrorTileBytes; when these bytes are null,
                        // MergerTiles leaves this tile's area white.
                        tileImage.Tile = errorTileBytes;
                    }

                    tileImages.Add(tileImage);
                }
            }

            return tileImages;
        }

        public static byte[] GetErrorTileBytes()
        {
            return null;
        }

        /// <summary>
        /// 获取图片组象素范围
        /// </summary>
        /// <param name="bitmaps"></param>
        /// <returns></returns>
        internal static PixelRange GetTilesPixelRange(List<TileImage> bitmaps)
        {
            // Finds the pixel bounds of the whole tile block from its two corner tiles in TMS
            // numbering. The tile with the lowest TmsX and TmsY gives the minimum corner, and the
            // one with the highest gives the maximum.
            PixelRange borderPixelRange = new PixelRange();
            int minTmsTileX = bitmaps.Min(t => t.TileInfo.TmsX);
            int minTmsTileY = bitmaps.Min(t => t.TileInfo.TmsY);
            // The corner tile must be in the list. If no tile has both minima, FirstOrDefault
            // returns null and reading TileInfo throws NullReferenceException; an empty list
            // throws from Min.
            TileInfo tileInfo1 = bitmaps.Where(t => t.TileInfo.TmsX.Equals(minTmsTileX) && t.TileInfo.TmsY.Equals(minTmsTileY)).FirstOrDefault().TileInfo;
            // The TMS numbers go into the TX/TY slots of a fresh TileInfo, which is what
            // GetTmsTilePixelRange receives.
            TileInfo tmsTileInfo1 = new TileInfo(tileInfo1.TmsX, tileInfo1.TmsY, tileInfo1.Zoom);
            PixelRange minPixelRange = EarthMercator.GetTmsTilePixelRange(tmsTileInfo1);
            borderPixelRange.MinPixel.PixelX = minPixelRange.MinPixel.PixelX;
            borderPixelRange.MinPixel.PixelY = minPixelRange.MinPixel.PixelY;

            int maxTmsTileX = bitmaps.Max(t => t.TileInfo.TmsX);
            int maxTmsTileY = bitmaps.Max(t => t.TileInfo.TmsY);
            TileInfo tileInfo2 = bitmaps.Where(t => t.TileInfo.TmsX.Equals(maxTmsTileX) && t.TileInfo.TmsY.Equals(maxTmsTileY)).FirstOrDefault().TileInfo;
            TileInfo tmsTileInfo2 = new TileInfo(tileInfo2.TmsX, tileInfo2.TmsY, tileInfo2.Zoom);
            PixelRange maxPixelRange = EarthMercator.GetTmsTilePixelRange(tmsTileInfo2);
            borderPixelRange.MaxPixel.PixelX = maxPixelRange.MaxPixel.PixelX;
            borderPixelRange.MaxPixel.PixelY = maxPixelRange.MaxPixel.PixelY;

            return borderPixelRange;
        }

        /// <summary>
        /// 将多个谷歌瓦块图拼接成底图
        /// </summary>
        /// <param name="tiles"></param>
        /// <returns></returns>
        internal static Bitmap MergerTiles(List<TileImage> tiles)
        {
            // Draws all tiles onto one white canvas laid out by TX/TY, with the smallest TY at the
            // top. The canvas has 256 pixels per tile on each axis, so TX 10–12 and TY 20–21 give
            // 768×512. An empty list throws from Min.
            int minY = tiles.Min(t => t.TileInfo.TY);
            int minX = tiles.Min(t => t.TileInfo.TX);
            int maxY = tiles.Max(t => t.TileInfo.TY);
            int maxX = tiles.Max(t => t.TileInfo.TX);

            //创建画布
            Bitmap mapAll = new Bitmap(MercatorParam.TileSize * (maxX - minX + 1), MercatorParam.TileSize * (maxY - minY + 1));
            Graphics g = Graphics.FromImage(mapAll);
            g.Clear(Color.White);

            for (int y = minY; y < (maxY + 1); y++)
            {

                for (int x = minX; x < (maxX + 1); x++)
                {
                    // Each grid cell is looked up by TX and TY. Cells with no tile or with null
                    // bytes stay white, and any duplicate after the first is ignored.
                    TileImage tileImage = tiles.Where(t => t.TileInfo.TX == x && t.TileInfo.TY == y).FirstOrDefault();
                    if (tileImage != null && tileImage.TileInfo != null && tileImage.Tile != null)
                    {
                        using (Image tile = tileImage.GetTileImage())
                        {
                            g.DrawImage(tile, (x - minX) * MercatorParam.TileSize, (y - minY) * MercatorParam.TileSize);
                        }
                    }
                }
            }
            g.Dispose();

            return mapAll;
        }

        /// <summary>
        /// 设置底图的4个边距，因为GetBorderPixelRange出来的应该是得到图像的边缘的，
        /// 所以需要缩小，才能得到真正的底图范围
        /// </summary>
        /// <param name="borderPixelRange"></param>
        /// <param name="baseMapMargins"></param>
        /// <param name="factor"></param>
        /// <param name="zoomResolution"></param>
        internal static void SetBaseMapMargins(PixelRange borderPixelRange, BaseMapMargins baseMapMargins, decimal factor, decimal zoomResolution)
        {
            // Pushes the window outward in place by each margin times factor times zoomResolution.
            // Left lowers the minimum X, Bottom lowers the minimum Y, and Right and Top raise the
            // maxima.
            borderPixelRange.MinPixel.PixelX -= (baseMapMargins.Left * factor * zoomResolution);
            borderPixelRange.MinPixel.PixelY -= (baseMapMargins.Bottom * factor * zoomResolution);
            borderPixelRange.MaxPixel.PixelX += (baseMapMargins.Right * factor * zoomResolution);
            borderPixelRange.MaxPixel.PixelY += (baseMapMargins.Top * factor * zoomResolution);
        } 
        #endregion
    }
}
