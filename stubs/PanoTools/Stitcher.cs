/*
 * Stand-in for PTGui's batch stitcher ("PTGui.exe -batch -x <project.pts>"), for the project's runs
 * and tests. It reads the project's "p w.. h.." line (panorama size) and its image lines ("o ..." or
 * "i ...": y yaw, p pitch, r roll, v horizontal field of view, v=0 meaning "as image 0"), each photo
 * named by the "#-imgfile W H "name"" line before it or by n"name" on the line itself, relative to
 * the project's folder. It writes <project>.jpg beside the project: a plain equirectangular mosaic
 * where each photo, turned by its roll in quarter turns, fills its yaw column at its pitch. The
 * width is capped at 2000 px for speed, keeping the project's aspect. Environment variable
 * PTGUI_STANDIN_HANG=<seconds> makes it wait that long before writing (for timeout tests).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace ValnoLio.Stubs.PanoTools
{
    internal static class Stitcher
    {
        private const int MaxWidth = 2000;

        private class Shot
        {
            public string File;
            public double Yaw, Pitch, Roll, Fov;
        }

        public static int Run(string[] args)
        {
            string project = args.LastOrDefault(a => a.Trim().Trim('"').EndsWith(".pts", StringComparison.OrdinalIgnoreCase));
            if (project == null) throw new ArgumentException("usage: [-batch] [-x] <project.pts>");
            project = Files.Find(project);
            string dir = Path.GetDirectoryName(project);

            int width = 0, height = 0;
            string imgfile = null;
            var shots = new List<Shot>();
            foreach (string raw in File.ReadAllLines(project))
            {
                string line = raw.Trim();
                if (line.StartsWith("p "))
                {
                    width = (int)Value(line, "w", 0);
                    height = (int)Value(line, "h", 0);
                }
                else if (line.StartsWith("#-imgfile"))
                {
                    imgfile = Quoted(line, "\"");
                }
                else if (line.StartsWith("o ") || line.StartsWith("i "))
                {
                    string name = Quoted(line, "n\"") ?? imgfile;
                    if (name == null) throw new InvalidDataException("no file name for image line: " + line);
                    string values = Regex.Replace(line, "n\"[^\"]*\"", string.Empty);
                    double fov = Value(values, "v", shots.Count > 0 ? shots[0].Fov : 0);
                    shots.Add(new Shot { File = Photo(dir, name), Yaw = Value(values, "y", 0), Pitch = Value(values, "p", 0), Roll = Value(values, "r", 0), Fov = fov });
                    imgfile = null;
                }
            }
            if (width <= 0 || height <= 0) throw new InvalidDataException("no \"p w.. h..\" line in " + project);
            if (shots.Count == 0) throw new InvalidDataException("no image lines in " + project);

            string hang = Environment.GetEnvironmentVariable("PTGUI_STANDIN_HANG");
            if (!string.IsNullOrEmpty(hang)) Thread.Sleep(TimeSpan.FromSeconds(double.Parse(hang, CultureInfo.InvariantCulture)));

            int outW = Math.Min(width, MaxWidth), outH = Math.Max(1, (int)((long)height * outW / width));
            int columns = Math.Max(1, shots.Count(s => Math.Abs(s.Pitch) < 45));
            using (var pano = new Bitmap(outW, outH))
            using (var g = Graphics.FromImage(pano))
            {
                g.Clear(Color.Black);
                // Zenith and nadir shots first, so the horizon photos stay on top.
                foreach (Shot s in shots.OrderByDescending(s => Math.Abs(s.Pitch)))
                {
                    using (Bitmap photo = Files.Load(s.File))
                    {
                        int quarter = ((int)Math.Round(s.Roll / 90.0) % 4 + 4) % 4;
                        photo.RotateFlip(new[] { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone, RotateFlipType.Rotate270FlipNone }[quarter]);
                        double fov = s.Fov > 0 ? Math.Min(s.Fov, 360.0 / columns) : 360.0 / columns;
                        int w = Math.Max(1, (int)(outW * fov / 360));
                        int h = Math.Max(1, Math.Min(outH, (int)((long)w * photo.Height / photo.Width)));
                        int cx = (int)((s.Yaw / 360 + 0.5) * outW);
                        int cy = Math.Max(h / 2, Math.Min(outH - h + h / 2, (int)((0.5 - s.Pitch / 180) * outH)));
                        for (int shift = -outW; shift <= outW; shift += outW)
                        {
                            g.DrawImage(photo, cx - w / 2 + shift, cy - h / 2, w, h);
                        }
                    }
                }
                Files.SaveJpeg(pano, Path.Combine(dir, Path.GetFileNameWithoutExtension(project) + ".jpg"));
            }
            return 0;
        }

        /// <summary>A photo named in the project: relative to the project's folder; a Windows path
        /// from another machine falls back to the file of that name beside the project.</summary>
        private static string Photo(string dir, string name)
        {
            string p = name.Replace('\\', '/');
            if (Regex.IsMatch(p, "^[A-Za-z]:/")) p = p.Substring(2);
            try
            {
                return Files.Find(Path.IsPathRooted(p) ? p : Path.Combine(dir, p));
            }
            catch (FileNotFoundException)
            {
                return Files.Find(Path.Combine(dir, Path.GetFileName(p)));
            }
        }

        /// <summary>The number after " key" (e.g. " y-30.5" for key "y"), or the fallback.</summary>
        private static double Value(string line, string key, double fallback)
        {
            Match m = Regex.Match(line, @"\s" + key + @"(-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)");
            return m.Success ? double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : fallback;
        }

        private static string Quoted(string line, string opening)
        {
            Match m = Regex.Match(line, Regex.Escape(opening) + "([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
