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
        /// <summary>
        /// The tag is the first 10 hex digits of a new GUID.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 10);

        public PanoSyncTests(SyncHost host)
        {
            this.host = host;
        }

        /// <summary>zipUrl Panos beside the tests, NewPanosName "Received".</summary>
        private static string Folder(string name)
        {
            // "Received" is also what GetPanosFielName returns.
            return Path.Combine(SyncHost.Dir, "Panos", "Received", name);
        }

        private PanoramaPoint Send(PanoramaTask task, string name, double lon, double lat)
        {
            // Sends the point with yaw 30, taking the shooting time from the clock.
            proxy.AddPanoPoint(SyncHost.Package(name), new PanoramaPoint { Name = name, PanoramaTaskId = task.PanoramaTaskId, Longitude = lon, Latitude = lat, Yaw = 30, ShootTime = DateTime.Now }, "127.0.0.1");
            // Reads back the newest row of that name, or null when the service saved none.
            return host.Point(name);
        }

        [Fact]
        public void A_received_panorama_is_unzipped_synced_saved_and_drawn()
        {
            // The browse's map type is google, so the point is expected to be drawn.
            PanoramaTask task = host.Task("google " + tag, "google");
            string name = "p" + tag;
            PanoramaPoint saved = Send(task, name, 116.391, 39.907);

            string dir = Folder(name);
            // The zip that was received is removed once it has been unzipped.
            Assert.False(File.Exists(dir + ".zip"));
            Assert.True(Directory.GetFiles(Path.Combine(dir, name + ".tiles")).Length > 0);
            // The editor XML includes the item file of the task's browse.
            Assert.Contains("item" + task.BrowseId + ".xml", File.ReadAllText(Path.Combine(dir, "Editer" + name + ".xml")));
            using (var preview = new Bitmap(Path.Combine(dir, "Editer" + name + ".JPG")))
            {
                // The preview is 512 pixels wide, half the width of the 1024×512 panorama that
                // Package makes.
                Assert.Equal(512, preview.Width);
            }
            // The saved URLs are relative, with the Received folder as their first part.
            Assert.Equal(@"\Received\" + name + @"\" + name + ".xml", saved.Url);
            Assert.Equal(@"\Received\" + name + @"\Editer" + name, saved.EditerUrl);
            Assert.False(saved.IsDelete);
            // The drawn features are looked up by the saved point's id.
            Assert.Contains(saved.PanoramaPointId, host.DrawnPoints());
        }

        [Fact]
        public void The_catalog_calls_answer_from_the_database_and_the_panorama_disk()
        {
            Assert.True(proxy.GetConnectState());
            Assert.Equal("Received", proxy.GetPanosFielName());
            // GetPanosSizeM must be at least 1024 times GetPanosSize, and GetPanosSize must be
            // above zero.
            Assert.True(proxy.GetPanosSize() > 0 && proxy.GetPanosSizeM() >= 1024 * proxy.GetPanosSize());

            proxy.AddPanoTask(new PanoramaTask { Name = "task " + tag, Code = tag });
            PanoramaTask task = proxy.GetAllPanoTask().Single(t => t.Name == "task " + tag);
            Assert.Equal(tag, proxy.FindPanoTaskById(task.PanoramaTaskId).Code);
            // The point is written straight to the host's database, because AddPanoPoint needs a
            // package.
            host.Save(new PanoramaPoint { Name = "a" + tag, PanoramaTaskId = task.PanoramaTaskId, ShootTime = DateTime.Now });
            Assert.Equal("a" + tag, proxy.FindPanoByTask(task.PanoramaTaskId).Single().Name);
            Assert.Contains(proxy.FindAllPano(), p => p.Name == "a" + tag);
            Assert.True(proxy.ExistPanoName("a" + tag));

            proxy.AddTemplate(new PanoramaTemplate { PanoramaTemplateName = "t" + tag, PanoramaTemplateFileName = "t.pts" });
            PanoramaTemplate template = proxy.FindAllTemplate().Single(t => t.PanoramaTemplateName == "t" + tag);
            proxy.DeleteTemplate(template.PanoramaTemplateId);
            Assert.DoesNotContain(proxy.FindAllTemplate(), t => t.PanoramaTemplateName == "t" + tag);

            // A node updated to number n moves every node numbered n or more one place down.
            proxy.AddCloudWork(new CloudWork { CloudWorkName = "a" + tag, CloudWorkNo = 1000, CloudWorkIP = "127.0.0.1" });
            proxy.AddCloudWork(new CloudWork { CloudWorkName = "b" + tag, CloudWorkNo = 1001, CloudWorkIP = "127.0.0.1" });
            CloudWork b = proxy.GetAllCloudWork().Single(w => w.CloudWorkName == "b" + tag);
            b.CloudWorkNo = 1000;
            proxy.UpdateCloudWork(b);
            // Moving b to 1000 pushes a to 1001, so b now comes first.
            Assert.Equal(new[] { "b" + tag, "a" + tag }, proxy.GetAllCloudWork().Where(w => w.CloudWorkName.EndsWith(tag)).Select(w => w.CloudWorkName));
            proxy.DeleteCloudWork(b.CloudWorkId);
            // After b is deleted, only a is left among this test's nodes.
            Assert.Single(proxy.GetAllCloudWork(), w => w.CloudWorkName.EndsWith(tag));
        }

        [Fact]
        public void A_panorama_of_a_task_not_on_a_google_map_is_saved_as_deleted_and_not_drawn()
        {
            // A browse of map type baidu gives a point saved with IsDelete set.
            PanoramaPoint saved = Send(host.Task("baidu " + tag, "baidu"), "b" + tag, 116.391, 39.907);
            Assert.True(saved.IsDelete);
            Assert.DoesNotContain(saved.PanoramaPointId, host.DrawnPoints());
        }

        [Fact]
        public void A_panorama_sent_again_replaces_its_folder()
        {
            // A null map type makes a task with no browse.
            PanoramaTask task = host.Task("again " + tag, null);
            Send(task, "r" + tag, 0, 0);
            File.WriteAllText(Path.Combine(Folder("r" + tag), "stale.txt"), "");
            Send(task, "r" + tag, 0, 0);
            // The second send replaces the folder, so the extra file goes and the panorama's XML
            // is back.
            Assert.False(File.Exists(Path.Combine(Folder("r" + tag), "stale.txt")));
            Assert.True(File.Exists(Path.Combine(Folder("r" + tag), "r" + tag + ".xml")));
        }

        [Fact]
        public void Failures_reach_the_caller()
        {
            proxy.AddPanoTask(new PanoramaTask { Name = "twice " + tag });
            // The second task of the same name is refused, and the service's message reaches the
            // caller unchanged.
            Assert.Equal("拍摄工作名称重复", Assert.Throws<Exception>(() => proxy.AddPanoTask(new PanoramaTask { Name = "twice " + tag })).Message);
            // Task id -1 does not exist, so the point is refused and no row must be left behind.
            Assert.Throws<Exception>(() => proxy.AddPanoPoint(SyncHost.Package("x" + tag), new PanoramaPoint { Name = "x" + tag, PanoramaTaskId = -1 }, "127.0.0.1"));
            Assert.Null(host.Point("x" + tag));
        }

        [Fact]
        public void A_package_that_does_not_unzip_reaches_the_caller()
        {
            PanoramaTask task = host.Task("broken " + tag, "google");
            // Three bytes are not a zip archive, so unzipping fails before anything is saved.
            Assert.Throws<Exception>(() => proxy.AddPanoPoint(new byte[] { 1, 2, 3 }, new PanoramaPoint { Name = "z" + tag, PanoramaTaskId = task.PanoramaTaskId }, "127.0.0.1"));
            Assert.Null(host.Point("z" + tag));
        }
    }
}
