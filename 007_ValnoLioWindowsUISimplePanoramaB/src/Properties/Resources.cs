/*
 * The images the designer files name. The original pictures are not in the tree: each name gives a
 * plain placeholder bitmap of its control's size, with the name written on it (the logo blank).
 */
using System.Drawing;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties
{
    internal class Resources
    {
        private static Bitmap Placeholder(int width, int height, string caption)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.Clear(Color.SteelBlue);
                g.DrawString(caption, SystemFonts.DefaultFont, Brushes.White, new RectangleF(0, 0, width, height), format);
            }
            return bitmap;
        }

        internal static Bitmap logo { get { return new Bitmap(941, 54); } }
        internal static Bitmap 加载图像 { get { return Placeholder(80, 53, "加载图像"); } }
        internal static Bitmap 开始拼合 { get { return Placeholder(80, 53, "开始拼合"); } }
        internal static Bitmap 视频拼合 { get { return Placeholder(80, 53, "视频拼合"); } }
        internal static Bitmap 停止拼合 { get { return Placeholder(80, 53, "停止拼合"); } }
        internal static Bitmap 正在停止 { get { return Placeholder(80, 53, "正在停止"); } }
        internal static Bitmap 导出excel { get { return Placeholder(80, 53, "导出excel"); } }
    }
}
