/*
 * Holds a tile's zoom and two numberings of its position. TX/TY name the stored tile and place it
 * on the merged canvas, while the internal TmsX/TmsY let GetTilesPixelRange find pixel bounds. The
 * three-argument constructor sets only TX, TY and Zoom, so TmsX and TmsY stay 0 until assigned.
 */
namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    public class TileInfo
    {
        public TileInfo()
        {

        }

        public TileInfo(int tx, int ty, int zoom)
        {
            TX = tx;
            TY = ty;
            Zoom = zoom;
        }
        private int zoom;

        /// <summary>
        /// 瓦块的级别
        /// </summary>
        public int Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }
        private int tx;

        /// <summary>
        /// 瓦块的X坐标
        /// </summary>
        public int TX
        {
            get { return tx; }
            set { tx = value; }
        }
        private int ty;

        /// <summary>
        /// 瓦块的Y坐标
        /// </summary>
        public int TY
        {
            get { return ty; }
            set { ty = value; }
        }
        private int tmsX;

        /// <summary>
        /// 瓦块的X坐标(tms坐标)
        /// </summary>
        internal int TmsX
        {
            get { return tmsX; }
            set { tmsX = value; }
        }
        private int tmsY;

        /// <summary>
        /// 瓦块的Y坐标(Tms坐标)
        /// </summary>
        internal int TmsY
        {
            get { return tmsY; }
            set { tmsY = value; }
        }
    }
}
