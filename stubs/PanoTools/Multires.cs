/*
 * Stand-in for krpano's "MAKE PANO (MULTIRES) droplet.bat", for the project's runs and tests. From
 * an equirectangular <dir>\<name>.<ext> it writes beside the image:
 *   <name>.tiles\  cube tiles l<level>_<face>_<row>_<column>.jpg (512 px tiles; the top level's
 *                  face is a quarter of the image's width, a second level at half that when the
 *                  face is larger than one tile), mobile_<face>.jpg and preview.jpg (a cube strip);
 *   <name>.xml     <krpano><view/><preview/><image type="CUBE" multires="true"><level><cube/>...
 *                  <mobile><cube/></mobile></image></krpano>: the root-level image element that the
 *                  project's Krpano class (008 KrPanoXML) reads and 013's SyncSecondXML copies;
 *   <name>.html    a page embedding the xml, written last (002 waits for it).
 * Then it prints "success" (013 reads stdout), or "error" and exits 1 when the image can't be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;

namespace ValnoLio.Stubs.PanoTools
{
    /// <summary>
    /// Run turns any exception from Make into the printed "error" and exit code 1. Make reads the
    /// image's pixels once, samples each face through CubeTools.Face at each level size, and cuts
    /// every face into tiles numbered from 1. The largest size gets the highest level number: a
    /// 4096-pixel-wide image gives 1024-pixel faces as l2 in 2 x 2 tiles, and 512-pixel faces as l1
    /// in one tile each. The mobile faces and the preview strip are sampled from the same pixels
    /// before the xml and the html are written.
    /// </summary>
    internal static class Multires
    {
        private const int TileSize = 512;
        private const string KrpanoFaces = "lfrbud";

        public static int Run(string[] args)
        {
            try
            {
                Make(Files.Find(string.Join(" ", args)));
                Console.WriteLine("success");
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("error");
                Console.Error.WriteLine("multires: " + ex.Message);
                return 1;
            }
        }

        private static void Make(string image)
        {
            string dir = Path.GetDirectoryName(image);
            string name = Path.GetFileNameWithoutExtension(image);
            string tiles = Path.Combine(dir, name + ".tiles");
            int[] px;
            int width, height;
            using (Bitmap pano = Files.Load(image))
            {
                px = Files.Pixels(pano);
                width = pano.Width;
                height = pano.Height;
            }
            if (width < 8 || height < 4) throw new InvalidDataException("image too small: " + width + "x" + height);
            Directory.CreateDirectory(tiles);

            int top = width / 4;
            var sizes = new List<int> { top };
            if (top > TileSize) sizes.Add(top / 2);
            string url = SecurityElement.Escape(name) + ".tiles/";
            var levels = new StringBuilder();
            for (int i = 0; i < sizes.Count; i++)
            {
                int level = sizes.Count - i, size = sizes[i];
                foreach (char face in KrpanoFaces)
                {
                    using (Bitmap bmp = Files.FromPixels(CubeTools.Face(px, width, height, face, size), size, size))
                    {
                        for (int row = 0; row * TileSize < size; row++)
                        {
                            for (int col = 0; col * TileSize < size; col++)
                            {
                                var rect = new Rectangle(col * TileSize, row * TileSize, Math.Min(TileSize, size - col * TileSize), Math.Min(TileSize, size - row * TileSize));
                                using (Bitmap tile = bmp.Clone(rect, bmp.PixelFormat))
                                {
                                    Files.SaveJpeg(tile, Path.Combine(tiles, string.Format("l{0}_{1}_{2}_{3}.jpg", level, face, row + 1, col + 1)));
                                }
                            }
                        }
                    }
                }
                levels.AppendFormat("    <level tiledimagewidth=\"{0}\" tiledimageheight=\"{0}\">\n      <cube url=\"{1}l{2}_%s_%v_%h.jpg\" />\n    </level>\n", size, url, level);
            }

            int mobile = Math.Min(top, TileSize), preview = Math.Min(top, 128);
            using (var strip = new Bitmap(6 * preview, preview))
            using (Graphics g = Graphics.FromImage(strip))
            {
                for (int k = 0; k < 6; k++)
                {
                    char face = KrpanoFaces[k];
                    using (Bitmap bmp = Files.FromPixels(CubeTools.Face(px, width, height, face, mobile), mobile, mobile))
                    {
                        Files.SaveJpeg(bmp, Path.Combine(tiles, "mobile_" + face + ".jpg"));
                        g.DrawImage(bmp, k * preview, 0, preview, preview);
                    }
                }
                Files.SaveJpeg(strip, Path.Combine(tiles, "preview.jpg"));
            }

            File.WriteAllText(Path.Combine(dir, name + ".xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                "<krpano version=\"1.0.8\">\n" +
                "  <view hlookat=\"0\" vlookat=\"0\" fovtype=\"MFOV\" fov=\"90\" fovmin=\"40\" fovmax=\"120\" maxpixelzoom=\"2.0\" limitview=\"auto\" />\n" +
                "  <preview url=\"" + url + "preview.jpg\" />\n" +
                "  <image type=\"CUBE\" multires=\"true\" progressive=\"false\" tilesize=\"" + TileSize + "\">\n" +
                levels +
                "    <mobile>\n      <cube url=\"" + url + "mobile_%s.jpg\" />\n    </mobile>\n" +
                "  </image>\n" +
                "</krpano>\n", new UTF8Encoding(false));

            File.WriteAllText(Path.Combine(dir, name + ".html"),
                "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\" /><title>" + SecurityElement.Escape(name) + "</title></head>\n" +
                "<body style=\"margin:0\">\n<div id=\"pano\" style=\"width:100%;height:100vh\"></div>\n" +
                "<script src=\"krpano.js\"></script>\n" +
                "<script>embedpano({xml: \"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + ".xml\", target: \"pano\"});</script>\n" +
                "</body>\n</html>\n", new UTF8Encoding(false));
        }
    }
}
