/*
 * Defines a mutable pixel point with decimal coordinates, so fractional pixel positions survive
 * until ClipBaseMap truncates them, and a min/max pair of such points. PixelRange's default
 * constructor creates both corners, so callers can assign coordinates at once. The two-argument
 * constructor keeps the given objects, so they stay shared with the caller.
 */
namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    /// <summary>
    /// 像素坐标
    /// </summary>
    public class PixelInfo
    {
        public PixelInfo()
        {

        }

        public PixelInfo(decimal pixelX, decimal pixelY)
        {
            PixelX = pixelX;
            PixelY = pixelY;
        }

        private decimal pixelX;

        public decimal PixelX
        {
            get { return pixelX; }
            set { pixelX = value; }
        }
        private decimal pixelY;

        public decimal PixelY
        {
            get { return pixelY; }
            set { pixelY = value; }
        }
    }

    /// <summary>
    /// 像素范围
    /// </summary>
    public class PixelRange
    {
        public PixelRange()
        {
            // Without these, setting MinPixel.PixelX on a new range would throw
            // NullReferenceException.
            this.MinPixel = new PixelInfo();
            this.MaxPixel = new PixelInfo();
        }

        public PixelRange(PixelInfo minPixel, PixelInfo maxPixel)
        {
            MinPixel = minPixel;
            MaxPixel = maxPixel;
        }

        private PixelInfo minPixel;

        public PixelInfo MinPixel
        {
            get { return minPixel; }
            set { minPixel = value; }
        }
        private PixelInfo maxPixel;

        public PixelInfo MaxPixel
        {
            get { return maxPixel; }
            set { maxPixel = value; }
        }
    }
}
