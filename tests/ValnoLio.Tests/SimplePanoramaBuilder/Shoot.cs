/*
 * Builds a throwaway shoot in a fresh temp folder: JPEGs of one colour per lens, one Info.txt
 * record per point, a CameraVersion.txt with the model and one card line per lens, two template
 * entries naming one .pts file, and that .pts with one image block per lens. The constructor
 * writes every file, so tests change them afterwards through Dir, Cameras, Info and Output.
 * Dispose deletes the whole folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    /// <summary>
    /// A shoot as a camera leaves it: one photo folder per lens (sdN\DCIM\100MEDIA\IMG_000n.JPG), and
    /// the info folder (Info.txt in GB2312, CameraVersion.txt, PanoramaTemplate.txt,
    /// Template\MinPTGuiTemplate.pts). The output folder Out is not made.
    /// </summary>
    internal sealed class Shoot : IDisposable
    {
        /// <summary>
        /// Indexed by lens number minus one, so at most seven lenses can be built.
        /// </summary>
        private static readonly Color[] Colors = { Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Purple, Color.Cyan, Color.Magenta };
        /// <summary>
        /// A new GUID per instance keeps shoots made side by side in separate folders.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "spb-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// In lens order: index 0 is sd1.
        /// </summary>
        public readonly List<string> Cameras = new List<string>();

        public string Info { get { return Path.Combine(Dir, "info"); } }
        public string Output { get { return Path.Combine(Dir, "output"); } }

        /// <summary>
        /// points sets the photo count of each lens even when infoLines replaces the records.
        /// </summary>
        public Shoot(int lenses, int points, string model = "TE-SE-3", int offsetIndex = 0, string[] infoLines = null)
        {
            for (int l = 1; l <= lenses; l++)
            {
                string camera = Path.Combine(Dir, "sd" + l);
                Cameras.Add(camera);
                Directory.CreateDirectory(Path.Combine(camera, "DCIM", "100MEDIA"));
                for (int n = 1; n <= points; n++)
                {
                    using (var photo = new Bitmap(160, 120))
                    using (var g = Graphics.FromImage(photo))
                    {
                        g.Clear(Colors[l - 1]);
                        photo.Save(Path.Combine(camera, "DCIM", "100MEDIA", string.Format("IMG_{0:0000}.JPG", n)), ImageFormat.Jpeg);
                    }
                }
            }
            Directory.CreateDirectory(Path.Combine(Info, "Template"));
            var info = new List<string>();
            for (int n = 1; n <= points; n++)
            {
                // The sixth field is n - 2 followed by ".5": point 1 gives "-1.5" and point 3
                // gives "1.5".
                info.Add(n + ",116.39,39.90,50.0,90.0," + (n - 2) + ".5,-1.5,20240101120000");
            }
            File.WriteAllLines(Path.Combine(Info, "Info.txt"), infoLines ?? info.ToArray(), Encoding.GetEncoding("GB2312"));
            // The model line, then "CARDn,0" per lens, then the offset index and two "0.5" lines;
            // this file is written without GB2312.
            var version = new List<string> { model };
            for (int l = 1; l <= lenses; l++)
            {
                version.Add("CARD" + l + ",0");
            }
            version.AddRange(new[] { offsetIndex.ToString(), "0.5", "0.5" });
            File.WriteAllLines(Path.Combine(Info, "CameraVersion.txt"), version);
            File.WriteAllLines(Path.Combine(Info, "PanoramaTemplate.txt"), new[] { "1,默认模板,MinPTGuiTemplate.pts", "2,备用模板,MinPTGuiTemplate.pts" }, Encoding.GetEncoding("GB2312"));
            var pts = new List<string> { "# ptGui project file", "p w8192 h4096 f2 v360 n\"JPEG q95\"", "#-pmoptvignettingmode 1", "#-pmoptexposuremode 1",
                "#-pmoptwbmode 0", "#-pmoptflaremode 0", "#-pmoptcameracurvemode 1", "#-exposurecorrection 1" };
            for (int l = 1; l <= lenses; l++)
            {
                pts.Add("#-imgfile 160 120 \"" + l + ".~!@#$.JPG\"");
                pts.Add("#-exposureparams 0 0 0 0");
                // Integer arithmetic spreads the yaws evenly: for six lenses, lens 1 gets y-150
                // and lens 6 gets y150, each with v60.
                pts.Add("o f2 y" + ((l - 1) * 360 / lenses - 180 + 180 / lenses) + " r0 p0 v" + 360 / lenses + " a0 b0 c0 d0 e0 g0 t0");
            }
            pts.Add("#-vignettingparams 0 0 0");
            File.WriteAllLines(Path.Combine(Info, "Template", "MinPTGuiTemplate.pts"), pts);
        }

        /// <summary>A yellow ground-patch image.</summary>
        public string Patch()
        {
            // Each call overwrites the same patch.png in Dir.
            string path = Path.Combine(Dir, "patch.png");
            using (var patch = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(patch))
            {
                g.Clear(Color.Yellow);
                patch.Save(path, ImageFormat.Png);
            }
            return path;
        }

        public void Dispose()
        {
            try
            {
                // Only IOException is swallowed, so a locked file leaves the folder behind while
                // other errors still propagate.
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
