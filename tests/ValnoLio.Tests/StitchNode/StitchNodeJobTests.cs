/*
 * Runs stitch jobs on one StitchNode shared by the class and on the sync host from the PanoSync
 * collection. Each test gets its own sync task and tags its point names with eight random
 * characters, so names never clash. Point records each name so that Dispose can wait up to 30
 * seconds for the node to remove those working folders. Results are judged by pixels of the
 * stitched JPEG in the working folder, by files written beside it and by what the sync service
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml.Linq;
using ValnoLio.Frameworks.Commons.Interfaces;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Model.Business.CloudProcess;
using ValnoLio.Panorama.Business.ImageProcessing.Stitch;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Tests.PanoSync;
using Xunit;

namespace ValnoLio.Tests.StitchNode
{
    /// <summary>
    /// Each job is called on the started node as the dispatcher calls it; the node pushes its results to the
    /// sync service that the PanoSync collection starts (net.tcp://127.0.0.1:4523), on a task of its own.
    /// </summary>
    [Collection("PanoSync")]
    public class StitchNodeJobTests : IClassFixture<StitchNode>, IDisposable
    {
        private readonly StitchNode node;
        private readonly List<string> names = new List<string>();
        private readonly SyncHost sync;
        private readonly long taskId;
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public StitchNodeJobTests(StitchNode node, SyncHost sync)
        {
            this.node = node;
            this.sync = sync;
            // xUnit makes a new instance per test, so each test has its own task, and Point uses
            // its id.
            taskId = sync.Task("stitch " + tag, null).PanoramaTaskId;
        }

        private PanoramaPoint Point(string name, double pitch = 0, double roll = 0)
        {
            names.Add(name + tag);
            return new PanoramaPoint { Name = name + tag, PanoramaTaskId = taskId, Pitch = pitch, Roll = roll, ShootTime = DateTime.Now };
        }

        /// <summary>The panorama the node left in its working folder (tiling moves it a few seconds later).</summary>
        private string Stitched(PotoImage[] photos, PanoramaPoint point)
        {
            // The path is returned as soon as the call answers true, so callers read the JPEG
            // before tiling moves it.
            Assert.True(node.Client().GetPanoramaImage(photos, point, "127.0.0.1"));
            return Path.Combine(node.WorkingDir(point.Name), point.Name + ".jpg");
        }

        /// <summary>The node tiles and pushes after each call returns: no push runs on into the next test.</summary>
        public void Dispose()
        {
            // At most 300 waits of 100 ms, i.e. 30 seconds; the loop ends early once no recorded
            // folder exists and does not fail on timeout.
            for (int i = 0; i < 300 && names.Any(n => Directory.Exists(node.WorkingDir(n))); i++) Thread.Sleep(100);
        }

        [Fact]
        public void Photos_or_zipped_originals_are_stitched_with_or_without_the_pitch_and_roll_correction()
        {
            string plain = Stitched(StitchNode.Photos(), Point("plain"));
            StitchNode.Near(Color.Red, StitchNode.Pixel(plain, 0.5, 0.5));
            // x 0.01 samples the left edge, where the back photo lies.
            StitchNode.Near(Color.Blue, StitchNode.Pixel(plain, 0.01, 0.5));
            // 2000×1000 is the panorama size the checks expect.
            using (var pano = new Bitmap(plain)) Assert.Equal(new Size(2000, 1000), pano.Size);

            // Corrected by a pitch of 60°: the zenith photo comes down to the front's centre, the back photo goes up.
            PanoramaPoint pitched = Point("zipped", 60, 0);
            string zipped = Stitched(StitchNode.Photos(zipped: true, correction: true), pitched);
            // A temporary template is expected in the working folder for the corrected job.
            Assert.True(File.Exists(Path.Combine(node.WorkingDir(pitched.Name), "PTGuiTemporaryTemplate.pts")));
            StitchNode.Near(Color.White, StitchNode.Pixel(zipped, 0.5, 0.5));
            StitchNode.Near(Color.Blue, StitchNode.Pixel(zipped, 0.01, 0.2));
        }

        [Fact]
        public void The_nadir_is_covered_with_premium_png()
        {
            PanoramaPoint point = Point("nadir");
            string pano = Stitched(StitchNode.Photos(), point);
            Assert.True(File.Exists(Path.Combine(node.WorkingDir(point.Name), point.Name + "Premium_d.jpg")));
            foreach (double x in new[] { 0.1, 0.5, 0.9 })
                StitchNode.Near(Color.FromArgb(255, 128, 0), StitchNode.Pixel(pano, x, 0.95));
        }

        [Fact]
        public void A_name_with_spaces_and_an_apostrophe_has_its_nadir_patched()
        {
            // The trailing space and the apostrophe stay in the point name and therefore in its
            // folder name.
            PanoramaPoint point = Point("St Mary's gate ");
            Stitched(StitchNode.Photos(), point);
            Assert.True(File.Exists(Path.Combine(node.WorkingDir(point.Name), point.Name + "Premium_d.jpg")));
        }

        [Fact]
        public void The_tiles_and_sources_are_zipped_and_pushed_to_the_sync_service_which_stores_the_point()
        {
            PanoramaPoint point = Point("tiled");
            Assert.True(node.Client().GetPanoramaImage(StitchNode.Photos(), point, "127.0.0.1"));
            // Waits until the sync service knows the point and the working folder is gone, at most
            // 30 seconds.
            for (int i = 0; i < 300 && (sync.Point(point.Name) == null || Directory.Exists(node.WorkingDir(point.Name))); i++) Thread.Sleep(100);

            Assert.Equal(@"\Received\" + point.Name + @"\" + point.Name + ".xml", sync.Point(point.Name).Url);
            // The working folder's zip must be gone once it has been pushed.
            Assert.False(File.Exists(node.WorkingDir(point.Name) + ".zip"));
            string stored = Path.Combine(SyncHost.Dir, "Panos", "Received", point.Name);
            Assert.True(File.Exists(Path.Combine(stored, point.Name + ".html")));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(stored, point.Name + ".tiles")));
            // Ordinal order puts digits before "P" and "P" before the lowercase point name.
            Assert.Equal(new[] { "1.JPG", "2.JPG", "3.JPG", "4.JPG", "5.JPG", "6.JPG", "PTGuiTemplate.pts", point.Name + ".JPG" },
                Directory.GetFiles(Path.Combine(stored, "sourceFile")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            // The stored template must name the photos as "1.JPG" and so on.
            Assert.Contains("\"1.JPG\"", File.ReadAllText(Path.Combine(stored, "sourceFile", "PTGuiTemplate.pts")));
        }

        [Fact]
        public void A_stitch_that_fails_answers_false()
        {
            PotoImage[] photos = StitchNode.Photos();
            // A template the node does not have must make the call answer false instead of
            // throwing.
            photos[0].TemplateName = "NoSuch.pts";
            Assert.False(node.Client().GetPanoramaImage(photos, new PanoramaPoint { Name = "failed" + tag, PanoramaTaskId = taskId, ShootTime = DateTime.Now }, "127.0.0.1"));
        }

        [Fact]
        public void The_dispatcher_reads_the_node_state_and_metadata_and_calls_the_node_with_them()
        {
            // The plug-in's type text is the Value of the first Item in LinkPluginConfig.xml.
            string plugin = XDocument.Load(Path.Combine(node.Dir, "Config/Link/LinkPluginConfig.xml")).Root.Element("Item").Attribute("Value").Value;
            var processor = (INodeProcessor)ReflectHelper.GetPlugin<IService>(plugin, null, Path.Combine(node.Dir, "Plugins/Link/Business"));
            Assert.Equal(NodeProcessorState.InReady, processor.NodeProcessorState);
            // 9203 is the default fixture port.
            Assert.Equal("net.tcp://127.0.0.1:9203/", processor.URI);
            Assert.Equal("http://ValnoLio.Panorama.Business.ImageProcessing:IStitchService", processor.ServiceContractTypeName);

            // BindingTypeString holds the type name and its assembly joined by '^'; the binding is
            // built with the constructor that takes a configuration name.
            string[] bindingType = processor.BindingTypeString.Split('^');
            var binding = (Binding)Activator.CreateInstance(Type.GetType(bindingType[0] + ", " + bindingType[1]), processor.BindingName);
            IStitchService channel = new ChannelFactory<IStitchService>(binding, processor.URI).CreateChannel();
            PanoramaPoint point = Point("dispatched");
            Assert.True(channel.GetPanoramaImage(StitchNode.Photos(), point, "127.0.0.1"));
            Assert.True(File.Exists(Path.Combine(node.WorkingDir(point.Name), point.Name + ".jpg")));
        }
    }
}
