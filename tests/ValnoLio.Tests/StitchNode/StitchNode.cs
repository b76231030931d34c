/*
 * Fixture that copies the stitch node's build output beside the test assembly, sets its bus and
 * service ports, and runs the Link host under mono until disposal. The constructor blocks until
 * the host prints its start line, so tests can call Client() at once. Dispose sends Enter to the
 * host and kills it if it has not exited after ten seconds. Static helpers make the six colour
 * photos the node's Default.pts expects, sample a pixel of an output image and compare colours
 * loosely.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using ValnoLio.Frameworks.IO.Zip;
using ValnoLio.Panorama.Business.ImageProcessing.Stitch;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.StitchNode
{
    /// <summary>
    /// The stitch node started as the README starts it: 002's output folder (001's bus host with the
    /// StitchProcessor plug-in and the node's config) with the PanoTools stand-ins copied in, here a copy
    /// beside the tests whose bus has ports of its own (Config/Link/Link.xml), away from the Link tests' hosts.
    /// </summary>
    public class StitchNode : IDisposable
    {
        /// <summary>
        /// The assembly folder's own name, e.g. Debug, becomes Configuration and picks the matching
        /// bin folders under Root, four levels up.
        /// </summary>
        public static readonly string TestDir = Path.GetDirectoryName(typeof(StitchNode).Assembly.Location);
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestDir, "../../../.."));
        private static readonly string Configuration = new DirectoryInfo(TestDir).Name;
        public readonly string Dir;
        private readonly int port;
        private readonly Process host;

        /// <summary>
        /// The internal constructor lets other tests run further nodes under their own name and
        /// port.
        /// </summary>
        public StitchNode() : this("StitchNode", 9203)
        {
        }

        internal StitchNode(string name, int port, params string[] environment)
        {
            this.port = port;
            Dir = Path.Combine(TestDir, name);
            // A copy left by an earlier run is deleted first, so cp starts into an empty folder.
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            // "/." copies the contents of both bin folders into Dir, the second over the first on
            // any name clash; this relies on a Unix cp.
            Process.Start("cp", string.Format("-a \"{0}/002_ValnoLioPanoramaBusinessImagePro/bin/{1}/.\" \"{0}/stubs/PanoTools/bin/{1}/.\" \"{2}\"", Root, Configuration, Dir)).WaitForExit();
            // Port 9203 gives the bus a TcpPort of 9213 and a UdpPort of 9214.
            Set("Config/Link/Link.xml", "Key", "Value", "ServerPortName", name, "TcpPort", port + 10, "UdpPort", port + 11);
            // StitchPort is the port that Client() dials.
            Set("ValnoLio.Model.Business.Link.exe.config", "key", "value", "StitchPort", port);

            var info = new ProcessStartInfo("mono", "ValnoLio.Model.Business.Link.exe") { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // MONO_IOMAP=all makes mono match file paths case-insensitively and accept
            // backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (string variable in environment)
                info.EnvironmentVariables[variable.Split('=')[0]] = variable.Substring(variable.IndexOf('=') + 1);
            host = Process.Start(info);
            // ReadLine blocks until the host's first output line; any other text fails the
            // constructor.
            Assert.Equal("Link message server started; press Enter to stop.", host.StandardOutput.ReadLine());
        }

        private void Set(string file, string key, string value, params object[] pairs)
        {
            XDocument doc = XDocument.Load(Path.Combine(Dir, file));
            for (int i = 0; i < pairs.Length; i += 2)
                doc.Descendants().Single(e => (string)e.Attribute(key) == (string)pairs[i]).SetAttributeValue(value, pairs[i + 1]);
            doc.Save(Path.Combine(Dir, file));
        }

        /// <summary>The node's service as the dispatcher calls it.</summary>
        public IStitchService Client()
        {
            return Client(port);
        }

        public static IStitchService Client(int port)
        {
            // The binding named netTcpBindingConfiguration has to exist in the test's own config;
            // each call makes a new factory.
            return new ChannelFactory<IStitchService>(new NetTcpBinding("netTcpBindingConfiguration"), "net.tcp://127.0.0.1:" + port + "/").CreateChannel();
        }

        public string WorkingDir(string name)
        {
            return Path.Combine(Dir, "Stitch", "WorkingDir", name);
        }

        /// <summary>
        /// Six 400×300 photos for the node's template Default.pts (front red, right green, back blue, left
        /// yellow, up white, down cyan), or the same photos zipped under the names the template gives them.
        /// </summary>
        public static PotoImage[] Photos(bool zipped = false, bool correction = false)
        {
            // Array order gives the photo numbers 1 to 6.
            Color[] colors = { Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.White, Color.Cyan };
            byte[][] jpegs = colors.Select(c =>
            {
                using (var bmp = new Bitmap(400, 300))
                using (var g = Graphics.FromImage(bmp))
                using (var jpeg = new MemoryStream())
                {
                    g.Clear(c);
                    bmp.Save(jpeg, ImageFormat.Jpeg);
                    return jpeg.ToArray();
                }
            }).ToArray();
            if (zipped)
            {
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // In the zip the photos carry the "n.~!@#$.JPG" names, and the single PotoImage
                // returned holds the whole zip.
                for (int i = 0; i < 6; i++) File.WriteAllBytes(Path.Combine(dir, (i + 1) + ".~!@#$.JPG"), jpegs[i]);
                Assert.True(ZipClass.ZipFileMain(dir, dir + ".zip"));
                jpegs = new[] { File.ReadAllBytes(dir + ".zip") };
            }
            // IsOriginal is true only for the zipped form.
            return jpegs.Select(j => new PotoImage(j) { TemplateName = "Default.pts", IsOriginal = zipped, IsCorrection = correction }).ToArray();
        }

        public static Color Pixel(string file, double x, double y)
        {
            using (var bmp = new Bitmap(file))
                return bmp.GetPixel((int)(x * (bmp.Width - 1)), (int)(y * (bmp.Height - 1)));
        }

        /// <summary>Colours as JPEG keeps them.</summary>
        public static void Near(Color expected, Color actual)
        {
            // The summed channel difference must be under 60: red against (230,20,5) gives
            // 25+20+5=50 and passes.
            Assert.True(Math.Abs(expected.R - actual.R) + Math.Abs(expected.G - actual.G) + Math.Abs(expected.B - actual.B) < 60, expected + " != " + actual);
        }

        public void Dispose()
        {
            // The empty line answers the host's "press Enter to stop" prompt.
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(10000)) host.Kill();
        }
    }
}
