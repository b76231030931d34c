/*
 * Pairs a tile's position with its encoded image bytes and decodes them on demand through
 * Image.FromStream. Null bytes yield a null image, and MergerTiles skips such tiles, leaving
 * white.
 */
using System.Drawing;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    public class TileImage
    {
        public TileImage()
        {

        }

        public TileImage(byte[] tile, TileInfo tileInfo)
        {
            // Stores the given array reference; the bytes are not copied.
            Tile = tile;
            TileInfo = tileInfo;
        }
        private TileInfo tileInfo;

        /// <summary>
        /// 瓦块信息
        /// </summary>
        public TileInfo TileInfo
        {
            get { return tileInfo; }
            set { tileInfo = value; }
        }
        private byte[] tile;
        /// <summary>
        /// 瓦块二进制数据
        /// </summary>
        public byte[] Tile
        {
            get { return tile; }
            set { tile = value; }
        }

        /// <summary>
        /// 将压缩字节数据转成图片格式
        /// </summary>
        /// <returns></returns>
        public Image GetTileImage()
        {
            Image image = null;
            if (Tile != null)
            {
                image = GetTileImage(Tile); 
            }
            return image;
        }

        /// <summary>
        /// Every call decodes again and returns a new Image, which the caller then owns. Bytes that
        /// are not a valid image make Image.FromStream throw ArgumentException.
        /// </summary>
        public Image GetTileImage(byte[] tileBytes)
        {
            Image image = null;
            if (tileBytes != null)
            {
                // The image reads from this stream for its whole lifetime, so the stream stays open.
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(tileBytes);
                image = System.Drawing.Image.FromStream(memoryStream);
            }
            return image;
        }
    }
}
