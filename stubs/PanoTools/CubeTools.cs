/*
 * Stand-in for the cube tools Info\b\b.bat (equirectangular panorama -> six cube faces) and
 * Info\b\a.bat (six cube faces -> equirectangular panorama), for the project's runs and tests.
 * Plain projections with nearest-pixel sampling. Faces: f front (panorama centre), r right, b back,
 * l left, u up (top edge towards the back), d down (top edge towards the front); a face is a quarter
 * of the panorama's width, and a.bat rebuilds a 4N x 2N panorama from N x N faces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValnoLio.Stubs.PanoTools
{
    internal static class CubeTools
    {
        public const string FaceNames = "frblud";

        // Per face: forward, right and up directions (x right, y up, z front).
        private static readonly double[][] Forward = { V(0, 0, 1), V(1, 0, 0), V(0, 0, -1), V(-1, 0, 0), V(0, 1, 0), V(0, -1, 0) };
        private static readonly double[][] Right = { V(1, 0, 0), V(0, 0, -1), V(-1, 0, 0), V(0, 0, 1), V(1, 0, 0), V(1, 0, 0) };
        private static readonly double[][] Up = { V(0, 1, 0), V(0, 1, 0), V(0, 1, 0), V(0, 1, 0), V(0, 0, -1), V(0, 0, 1) };

        private static double[] V(double x, double y, double z) { return new[] { x, y, z }; }

        private static double Dot(double[] a, double x, double y, double z) { return a[0] * x + a[1] * y + a[2] * z; }

        /// <summary>b.bat: "&lt;dir&gt;\&lt;name&gt;.jpg" -> &lt;name&gt;_u/_d/_b/_f/_l/_r.jpg beside it.</summary>
        public static int ToFaces(string[] args)
        {
            // An unquoted path with spaces arrives in pieces: b.bat takes a single file.
            string input = Files.Find(string.Join(" ", args));
            string stem = Path.Combine(Path.GetDirectoryName(input), Path.GetFileNameWithoutExtension(input));
            using (var pano = Files.Load(input))
            {
                int[] px = Files.Pixels(pano);
                int size = Math.Max(1, pano.Width / 4);
                foreach (char face in "udbflr")
                {
                    using (var bmp = Files.FromPixels(Face(px, pano.Width, pano.Height, face, size), size, size))
                    {
                        Files.SaveJpeg(bmp, stem + "_" + face + ".jpg");
                    }
                }
            }
            return 0;
        }

        /// <summary>a.bat: six face files -> &lt;name&gt;_sphere.jpg, &lt;name&gt; being the first file's
        /// name without its face suffix. A face is known by its suffix (_b, _d, _f, _l, _r, _u before
        /// .jpg, as in "&lt;name&gt;Premium_d.jpg"), otherwise by its place in the order b d f l r u.</summary>
        public static int ToSphere(string[] args)
        {
            // Unquoted paths with spaces arrive in pieces: join them and cut after each ".jpg".
            string[] files = Regex.Split(string.Join(" ", args).Trim(), @"(?<=\.jpe?g)\s+", RegexOptions.IgnoreCase)
                .Where(s => s.Length > 0).Select(Files.Find).ToArray();
            if (files.Length != 6) throw new ArgumentException("six face images expected, got " + files.Length);
            var faces = new Dictionary<char, int[]>();
            var sizes = new Dictionary<char, int>();
            for (int i = 0; i < 6; i++)
            {
                Match m = Regex.Match(files[i], @"_([udbflr])\.jpe?g$", RegexOptions.IgnoreCase);
                char face = m.Success ? char.ToLowerInvariant(m.Groups[1].Value[0]) : "bdflru"[i];
                using (var bmp = Files.Load(files[i]))
                {
                    faces[face] = Files.Pixels(bmp);
                    sizes[face] = bmp.Width;
                }
            }
            if (faces.Count != 6) throw new ArgumentException("the six images do not name six different faces");

            string first = Path.GetFileNameWithoutExtension(files[0]);
            string name = Regex.Replace(first, "_[udbflr]$", string.Empty, RegexOptions.IgnoreCase);
            string output = Path.Combine(Path.GetDirectoryName(files[0]), name + "_sphere.jpg");

            int n = sizes['f'], width = 4 * n, height = 2 * n;
            var px = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                double lat = Math.PI / 2 - (y + 0.5) / height * Math.PI;
                for (int x = 0; x < width; x++)
                {
                    double lon = (x + 0.5) / width * 2 * Math.PI - Math.PI;
                    double dx = Math.Cos(lat) * Math.Sin(lon), dy = Math.Sin(lat), dz = Math.Cos(lat) * Math.Cos(lon);
                    int k = 0;
                    for (int j = 1; j < 6; j++) if (Dot(Forward[j], dx, dy, dz) > Dot(Forward[k], dx, dy, dz)) k = j;
                    double t = Dot(Forward[k], dx, dy, dz);
                    char face = FaceNames[k];
                    int s = sizes[face];
                    int i = Clamp((int)((Dot(Right[k], dx, dy, dz) / t + 1) / 2 * s), s);
                    int j2 = Clamp((int)((1 - Dot(Up[k], dx, dy, dz) / t) / 2 * s), s);
                    px[y * width + x] = faces[face][j2 * s + i];
                }
            }
            using (var bmp = Files.FromPixels(px, width, height)) Files.SaveJpeg(bmp, output);
            return 0;
        }

        /// <summary>One size x size cube face sampled from an equirectangular panorama's pixels.</summary>
        public static int[] Face(int[] pano, int width, int height, char face, int size)
        {
            int k = FaceNames.IndexOf(face);
            var px = new int[size * size];
            for (int j = 0; j < size; j++)
            {
                double b = 2.0 * (j + 0.5) / size - 1;
                for (int i = 0; i < size; i++)
                {
                    double a = 2.0 * (i + 0.5) / size - 1;
                    double dx = Forward[k][0] + a * Right[k][0] - b * Up[k][0];
                    double dy = Forward[k][1] + a * Right[k][1] - b * Up[k][1];
                    double dz = Forward[k][2] + a * Right[k][2] - b * Up[k][2];
                    double lon = Math.Atan2(dx, dz), lat = Math.Atan2(dy, Math.Sqrt(dx * dx + dz * dz));
                    int x = Clamp((int)((lon / (2 * Math.PI) + 0.5) * width), width);
                    int y = Clamp((int)((0.5 - lat / Math.PI) * height), height);
                    px[j * size + i] = pano[y * width + x];
                }
            }
            return px;
        }

        private static int Clamp(int v, int size) { return v < 0 ? 0 : (v >= size ? size - 1 : v); }
    }
}
