/*
 * Stand-in for three outside programs the project drives, for the project's runs and tests (the real
 * ones are Windows programs that can't be had here). One exe, four modes:
 *   PanoTools.exe [-batch] [-x] <project.pts>       PTGui batch stitch -> <project>.jpg (Stitcher.cs)
 *   PanoTools.exe cube <dir>/<name>.jpg             equirect -> <name>_u/_d/_b/_f/_l/_r.jpg (CubeTools.cs)
 *   PanoTools.exe sphere <six face .jpg files>      six faces -> <name>_sphere.jpg (CubeTools.cs)
 *   PanoTools.exe multires <image>                  krpano multires droplet (Multires.cs)
 * The shell scripts beside it (PTGuiStitcher, Info/b/b.bat, Info/b/a.bat,
 * Stitch/KrpanoTools/MAKE PANO (MULTIRES) droplet.bat) call these modes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace ValnoLio.Stubs.PanoTools
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0].ToLowerInvariant() : string.Empty;
            string[] rest = args.Skip(1).ToArray();
            try
            {
                switch (mode)
                {
                    case "cube": return CubeTools.ToFaces(rest);
                    case "sphere": return CubeTools.ToSphere(rest);
                    case "multires": return Multires.Run(rest);
                    default: return Stitcher.Run(args);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("PanoTools " + mode + ": " + ex.Message);
                return 1;
            }
        }
    }

    /// <summary>Paths and images as the callers hand them over.</summary>
    internal static class Files
    {
        /// <summary>
        /// Turns a caller's path into one that exists here. Backslashes become '/'. Mono's
        /// Process.Start splits an unquoted argument string like a shell, dropping each backslash
        /// ("/out\Backup\1\a.jpg" arrives as "/outBackup1a.jpg"), so when the path does not exist
        /// the folder names are matched again against the deepest folder that does exist.
        /// </summary>
        public static string Find(string path)
        {
            string p = path.Trim().Trim('"').Replace('\\', '/');
            if (File.Exists(p) || Directory.Exists(p)) return Path.GetFullPath(p);
            int cut = p.LastIndexOf('/');
            while (cut > 0 && !Directory.Exists(p.Substring(0, cut))) cut = p.LastIndexOf('/', cut - 1);
            string dir = cut > 0 ? p.Substring(0, cut) : (cut == 0 ? "/" : ".");
            string found = Match(dir, p.Substring(cut + 1));
            if (found == null) throw new FileNotFoundException("not found: " + path);
            return Path.GetFullPath(found);
        }

        private static string Match(string dir, string rest)
        {
            rest = rest.TrimStart('/');
            if (rest.Length == 0) return dir;
            foreach (string entry in Directory.GetFileSystemEntries(dir))
            {
                string name = Path.GetFileName(entry);
                if (!rest.StartsWith(name, StringComparison.OrdinalIgnoreCase)) continue;
                if (rest.Length == name.Length) return entry;
                string found = Directory.Exists(entry) ? Match(entry, rest.Substring(name.Length)) : null;
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Reads an image through a FileStream (libgdiplus would not see MONO_IOMAP).</summary>
        public static Bitmap Load(string path)
        {
            using (var fs = File.OpenRead(path))
            using (var img = Image.FromStream(fs))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>Writes a JPEG under a temporary name and then renames it, so a caller polling for
        /// the file never sees it half written.</summary>
        public static void SaveJpeg(Image img, string path)
        {
            string part = path + ".part";
            using (var fs = File.Create(part)) img.Save(fs, ImageFormat.Jpeg);
            if (File.Exists(path)) File.Delete(path);
            File.Move(part, path);
        }

        public static int[] Pixels(Bitmap bmp)
        {
            var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var px = new int[bmp.Width * bmp.Height];
            for (int y = 0; y < bmp.Height; y++) Marshal.Copy(data.Scan0 + y * data.Stride, px, y * bmp.Width, bmp.Width);
            bmp.UnlockBits(data);
            return px;
        }

        public static Bitmap FromPixels(int[] px, int width, int height)
        {
            var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++) Marshal.Copy(px, y * width, data.Scan0 + y * data.Stride, width);
            bmp.UnlockBits(data);
            return bmp;
        }
    }
}
