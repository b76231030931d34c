/*
 * 查看一个拼合点的各镜头照片(按镜头顺序，一镜头一格)。照片在相机中(TE-SE-3 自动识别)时，
 * 先经 WpdCommon.CopySingleCache 把该点的照片从相机复制到输出目录下的 Preview 文件夹再显示。
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValnoLio.Panorama.Business.Base.WindowsPortableDevice;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class PotoImageForm : Form
    {
        /// <param name="index">拼合点序号(网格行)</param>
        /// <param name="sdHt">相机标识 sd1..sd6</param>
        /// <param name="outPath">输出目录</param>
        public PotoImageForm(int index, Hashtable sdHt, string outPath)
        {
            // The Preview folder under outPath is filled by CopySingleCache for this point before
            // the file names below are built.
            string previewPath = outPath + "\\Preview";
            WpdCommon.CopySingleCache(previewPath, index, sdHt);
            // One slot for each camera entry in sdHt, named from 1 upward; a missing file shows as
            // an empty box.
            string[] photos = new string[sdHt.Count];
            for (int i = 0; i < photos.Length; i++)
            {
                photos[i] = previewPath + "\\" + (i + 1) + ".~!@#$.JPG";
            }
            ShowPhotos(photos);
        }

        public PotoImageForm(string[] photos)
        {
            ShowPhotos(photos);
        }

        private void ShowPhotos(string[] photos)
        {
            Text = "查看照片";
            StartPosition = FormStartPosition.CenterParent;
            // More than six photos use four columns, otherwise three. With 7 photos there are 4
            // columns and 2 rows, giving a client size of 4 × 310 + 10 = 1250 by 2 × 255 + 10 =
            // 520.
            int columns = photos.Length > 6 ? 4 : 3;
            Size cell = new Size(300, 225);
            // (n + columns − 1) / columns is n divided by columns, rounded up, which gives the row
            // count.
            ClientSize = new Size(columns * (cell.Width + 10) + 10, (photos.Length + columns - 1) / columns * (cell.Height + 30) + 10);
            for (int i = 0; i < photos.Length; i++)
            {
                Point location = new Point(10 + i % columns * (cell.Width + 10), 10 + i / columns * (cell.Height + 30));
                PictureBox box = new PictureBox { Location = location, Size = cell, SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
                if (File.Exists(photos[i]))
                {
                    // 经文件流读取照片，路径写法与其他文件操作一致
                    using (FileStream fs = File.OpenRead(photos[i]))
                    using (Image img = Image.FromStream(fs))
                    {
                        // The scale fits the 300 × 225 cell while keeping the aspect ratio.
                        double scale = Math.Min((double)cell.Width / img.Width, (double)cell.Height / img.Height);
                        // A new Bitmap is drawn, so the stream and the source image can be
                        // disposed while the box keeps its copy; Max(1, …) keeps each side at
                        // least one pixel.
                        box.Image = new Bitmap(img, Math.Max(1, (int)(img.Width * scale)), Math.Max(1, (int)(img.Height * scale)));
                    }
                }
                Controls.Add(box);
                // Backslashes become '/' so GetFileName finds the name on any platform; the
                // caption numbers photos from 1.
                Controls.Add(new Label { Text = (i + 1) + "：" + Path.GetFileName(photos[i].Replace('\\', '/')), Location = new Point(location.X, location.Y + cell.Height + 5), AutoSize = true });
            }
        }
    }

    /// <summary>
    /// 七镜头相机(PD1210/TP0521)的照片查看
    /// </summary>
    public class PotoImageFormPro : PotoImageForm
    {
        public PotoImageFormPro(string[] photos) : base(photos)
        {
        }
    }
}
