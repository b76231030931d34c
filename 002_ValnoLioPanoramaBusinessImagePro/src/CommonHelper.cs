/*
 * Draws one image onto another and returns the result. The base image is loaded from sourceImg and
 * drawn on directly, so no copy is made. The overlay from destImg is scaled to width×height,
 * centred on the base, then shifted by Roll and Pitch times a ratio taken from the base width. The
 * caller owns the returned image and must dispose it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ValnoLio.Panorama.Business.ImageProcessing
{
    public class CommonHelper
    {
        public static System.Drawing.Image CombinImage(string sourceImg, string destImg, double Pitch, double Roll, int width, int height)
        {
            System.Drawing.Image img1 = System.Drawing.Image.FromFile(System.IO.Path.GetFullPath(sourceImg));
            System.Drawing.Image img2 = System.Drawing.Image.FromFile(System.IO.Path.GetFullPath(destImg));

            // For a base 1800 pixels wide, the ratio is 20. Roll and Pitch both use this
            // width-based ratio, including the vertical shift.
            double widthRatio = (Convert.ToDouble(img1.Width) / 90);

            // For example, a 1800×900 base, a 200×100 overlay, Roll 3 and Pitch -2 give destX =
            // 800 + 60 = 860 and destY = 400 - 40 = 360.
            int destX = (img1.Width - width) / 2 + Convert.ToInt32(Roll * widthRatio);
            int destY = (img1.Height - height) / 2 + Convert.ToInt32(Pitch * widthRatio);

            Graphics g = Graphics.FromImage(img1);
            g.DrawImage(img1, 0, 0, img1.Width, img1.Height);
            
            g.DrawImage(img2, destX, destY, width, height);
            g.Dispose();
            img2.Dispose();
            GC.Collect();
            return img1;
        }
    }
}
