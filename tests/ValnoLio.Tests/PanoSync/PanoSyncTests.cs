using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ValnoLio.Panorama.Business.PanoSync.Proxy;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.PanoSync
{
    /// <summary>Each job runs through PanoSyncProxy against the host the fixture started.</summary>
    [Collection("PanoSync")]
    public class PanoSyncTests
    {
        private readonly SyncHost host;
        private readonly PanoSyncProxy proxy = new PanoSyncProxy();
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 10);

        public PanoSyncTests(SyncHost host)
        {
            this.host = host;
        }

        /// <summary>zipUrl "Panos", NewPanosName "Received" (the host's config).</summary>
        private static string Folder(string name)
        {
            return Path.Combine(Environment.CurrentDirectory, "Panos", "Received", name);
        }

        [Fact]
        public void A_received_panorama_is_unzipped_synced_saved_and_drawn()
        {
            PanoramaTask task = host.Task("google " + tag, "google");
            string name = "p" + tag;
            proxy.AddPanoPoint(SyncHost.Package(name), new PanoramaPoint { Name = name, PanoramaTaskId = task.PanoramaTaskId, Longitude = 116.391, Latitude = 39.907, Yaw = 30, ShootTime = DateTime.Now }, "127.0.0.1");

            string dir = Folder(name);
            Assert.False(File.Exists(dir + ".zip"));
            Assert.True(Directory.GetFiles(Path.Combine(dir, name + ".tiles")).Length > 0);
            Assert.Contains("item" + task.BrowseId + ".xml", File.ReadAllText(Path.Combine(dir, "Editer" + name + ".xml")));
            using (var preview = new Bitmap(Path.Combine(dir, "Editer" + name + ".JPG")))
            {
                Assert.Equal(512, preview.Width);
            }
            PanoramaPoint saved = host.Point(name);
            Assert.Equal(@"\Received\" + name + @"\" + name + ".xml", saved.Url);
            Assert.Equal(@"\Received\" + name + @"\Editer" + name, saved.EditerUrl);
            Assert.False(saved.IsDelete);
            Assert.Contains(saved.PanoramaPointId, host.DrawnPoints());
        }
    }
}
