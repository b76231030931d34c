using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using NHibernate.Tool.hbm2ddl;
using ValnoLio.Model.Business.Panorama.Commons;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Stubs.StitchService;
using Xunit;

namespace ValnoLio.Tests.PanoramaProvider
{
    /// <summary>
    /// Starts the panorama provider host as its README command does (ValnoLio.Model.Business.Panorama.exe,
    /// at most 1 queued job per stage, recover time 1 minute) in the test folder, which holds the krpano
    /// droplet stand-in, with the stitch stand-in listening in this process. The host's tables are
    /// created from its own config and mappings when missing.
    /// </summary>
    public class ProviderHost : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(ProviderHost).Assembly.Location);
        private readonly Process host;
        private ServiceHost stitch;
        private TcpListener silentStitch;

        public ProviderHost()
        {
            string exe = Path.Combine(Dir, "ValnoLio.Model.Business.Panorama.exe");
            XElement factory = XDocument.Load(exe + ".config").Descendants("factory").First(f => (string)f.Attribute("alias") == "nh.facility.default");
            var cfg = new NHibernate.Cfg.Configuration();
            cfg.AddProperties(factory.Element("settings").Elements("item").ToDictionary(i => (string)i.Attribute("key"), i => i.Value));
            cfg.AddAssembly(typeof(PanoramaInfo).Assembly);
            new SchemaUpdate(cfg).Execute(false, true);

            stitch = StitchStandIn.Open(StitchStandIn.DefaultAddress);
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" 1 1") { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            host = Process.Start(info);
            Assert.Equal("PanoramaServiceHost started", host.StandardOutput.ReadLine());
        }

        /// <summary>The stitch node stops answering: connections are taken, nothing replies.</summary>
        public void SilenceStitch()
        {
            stitch.Close();
            silentStitch = new TcpListener(IPAddress.Loopback, new Uri(StitchStandIn.DefaultAddress).Port);
            silentStitch.Start();
        }

        /// <summary>The waiting calls fail (connection reset) and the stand-in answers again.</summary>
        public void RestoreStitch()
        {
            silentStitch.Stop();
            stitch = StitchStandIn.Open(StitchStandIn.DefaultAddress);
        }

        public void StopStitch()
        {
            stitch.Close();
        }

        public void StartStitch()
        {
            stitch = StitchStandIn.Open(StitchStandIn.DefaultAddress);
        }

        public static PotoImage[] Photos(params Color[] colors)
        {
            return colors.Select(c =>
            {
                using (var bmp = new Bitmap(400, 300))
                using (var g = Graphics.FromImage(bmp))
                using (var jpeg = new MemoryStream())
                {
                    g.Clear(c);
                    bmp.Save(jpeg, ImageFormat.Jpeg);
                    return new PotoImage(jpeg.ToArray());
                }
            }).ToArray();
        }

        /// <summary>Polls the client's work items until each of them has left the tiling stage.</summary>
        public static IList<WorkItemState> WaitForEnd(string clientId, int jobs)
        {
            var proxy = new PanoramaProviderProxy();
            var seen = new Dictionary<string, WorkItemState>();
            for (int i = 0; i < 600 && seen.Values.Count(s => s.MultiresState == KmakeState.Completed || s.MultiresState == KmakeState.Exception) < jobs; i++)
            {
                Thread.Sleep(100);
                foreach (WorkItemState state in proxy.GetWorkItemState(clientId))
                {
                    seen[state.PanoramaNumber] = state;
                }
            }
            return seen.Values.ToList();
        }

        public void Dispose()
        {
            host.Kill();
            host.Dispose();
            stitch.Close();
        }
    }

    [CollectionDefinition("PanoramaProvider")]
    public class PanoramaProviderCollection : ICollectionFixture<ProviderHost>
    {
    }
}
