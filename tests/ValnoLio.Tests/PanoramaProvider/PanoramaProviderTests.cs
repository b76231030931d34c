using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using ValnoLio.Model.Business.Panorama.Commons;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Stubs.StitchService;
using Xunit;

namespace ValnoLio.Tests.PanoramaProvider
{
    /// <summary>Each job runs through PanoramaProviderProxy against the host the fixture started.</summary>
    [Collection("PanoramaProvider")]
    public class PanoramaProviderTests
    {
        private readonly ProviderHost host;
        private readonly PanoramaProviderProxy proxy = new PanoramaProviderProxy();
        /// <summary>
        /// The tag is a full GUID and goes into every name, so lookups by name find only this
        /// test's rows.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N");

        public PanoramaProviderTests(ProviderHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Creates a program and one shoot work, both named with the tag, and returns the work as
        /// the service stored it.
        /// </summary>
        private ShootWork NewShootWork()
        {
            proxy.SavePanoramaProgram(new PanoramaProgram { Name = "program " + tag, CreateTime = DateTime.Now });
            // The program's id is read back by name, because saving does not return it.
            PanoramaProgram program = proxy.GetAllPanoramaPrograms().Single(p => p.Name == "program " + tag);
            proxy.SaveShootWork(new ShootWork { Name = "work " + tag, PanoramaProgramId = program.PanoramaProgramId, UploadTime = DateTime.Now });
            return proxy.GetShootWorksByProgramId(program.PanoramaProgramId).Single();
        }

        [Fact]
        public void Metadata_is_saved_and_queried_with_its_return_message()
        {
            ShootWork work = NewShootWork();
            Assert.Equal("program " + tag, proxy.GetPanoramaProgramById(work.PanoramaProgramId).Name);
            Assert.Equal("work " + tag, proxy.GetShootWorkById(work.ShootWorkId).Name);
            proxy.SavePanoramaInfo(new PanoramaInfo { Name = "info " + tag, ShootWorkId = work.ShootWorkId, Yaw = 12.5, ShootTime = DateTime.Now });
            PanoramaInfo info = proxy.GetInfosByShootWorkId(work.ShootWorkId).Single();
            Assert.Equal(12.5, proxy.GetPanoramaInfoById(info.PanoramaInfoId).Yaw);

            // The service's returnMsg (here: the name is taken) reaches the caller as the exception's message.
            Exception refused = Assert.Throws<Exception>(() => proxy.SaveShootWork(new ShootWork { Name = "work " + tag, UploadTime = DateTime.Now }));
            // The message names the work that was refused.
            Assert.Contains("work " + tag, refused.Message);
        }

        [Fact]
        public void An_accepted_job_is_spliced_saved_under_ImageUrl_and_tiled()
        {
            // Four photos of different colours go in as one job under the key "pipeline".
            Assert.True(proxy.PanoramaHandle("pipeline", new PanoramaInfo { Name = "pano " + tag }, ProviderHost.Photos(Color.Red, Color.Green, Color.Blue, Color.Yellow), "photos " + tag));
            WorkItemState state = ProviderHost.WaitForEnd("pipeline", 1).Single();
            // Splicing, saving the image and the multires tiling must all have completed.
            Assert.Equal(new[] { KmakeState.Completed, KmakeState.Completed, KmakeState.Completed }, new[] { state.MontageState, state.SaveImageState, state.MultiresState });

            string n = state.PanoramaNumber;
            // XmlUrl is relative, made from the panorama number the host assigned.
            Assert.Equal(@"\" + n + @"\" + n + ".xml", proxy.GetAllInfos().Single(i => i.Name == "pano " + tag).XmlUrl);
            string dir = Path.Combine(ProviderHost.Dir, "Panoramas", n);
            using (var pano = new Bitmap(Path.Combine(dir, n + ".JPG")))
            {
                // Four photos give a panorama 4 × 400 = 1600 pixels wide.
                Assert.Equal(4 * 400, pano.Width);
            }
            // Tiling can still be running when the states are read, so the test waits up to 300 ×
            // 100 ms for the .html.
            for (int i = 0; i < 300 && !File.Exists(Path.Combine(dir, n + ".html")); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(Path.Combine(dir, n + ".xml")) && Directory.GetFiles(Path.Combine(dir, n + ".tiles")).Length > 0);
        }

        [Fact]
        public void A_spliced_job_leaves_no_session_open_at_the_stitch_service()
        {
            // A plain one-photo job whose stitch session must close when it is done.
            Assert.True(proxy.PanoramaHandle("session", new PanoramaInfo { Name = "session " + tag }, ProviderHost.Photos(Color.Red), "session"));
            Assert.Equal(KmakeState.Completed, ProviderHost.WaitForEnd("session", 1).Single().MontageState);
            // The stitch service refuses a job with no photos; the job after it must not wait on that session.
            Assert.True(proxy.PanoramaHandle("refused", new PanoramaInfo { Name = "refused " + tag }, ProviderHost.Photos(), "refused"));
            Assert.True(proxy.PanoramaHandle("refused", new PanoramaInfo { Name = "after " + tag }, ProviderHost.Photos(Color.Red), "after"));
            // Ordered by panorama number, the refused job comes first, and the job after it still
            // completes.
            Assert.Equal(new[] { KmakeState.Exception, KmakeState.Completed }, ProviderHost.WaitForEnd("refused", 2).OrderBy(s => s.PanoramaNumber).Select(s => s.MontageState));
            // Each job has its own proxy; open sessions pile up until the stitch service takes no more.
            int port = new Uri(StitchStandIn.DefaultAddress).Port;
            Func<bool> open = () => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Any(c => c.LocalEndPoint.Port == port && c.State == TcpState.Established);
            // Gives the sessions up to 50 × 100 ms to close.
            for (int i = 0; i < 50 && open(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(open());
        }

        [Fact]
        public void Progress_is_reported_and_cleared()
        {
            host.SilenceStitch();
            try
            {
                Assert.True(proxy.PanoramaHandle("progress", new PanoramaInfo { Name = "first " + tag }, ProviderHost.Photos(Color.Red), "first"));
                Assert.True(proxy.PanoramaHandle("progress", new PanoramaInfo { Name = "second " + tag }, ProviderHost.Photos(Color.Blue), "second"));
                // Exactly one job is splicing, while GetWorkItemCount reports 0.
                Assert.Equal(1, proxy.GetSpliceCount());
                Assert.Equal(0, proxy.GetWorkItemCount());
                // The states come back in the order the jobs were sent.
                Assert.Equal(new[] { KmakeState.Progress, KmakeState.Queue }, proxy.GetWorkItemState("progress").Select(s => s.MontageState).ToArray());

                // ClearWorkItem drops both the splicing job and the waiting job.
                proxy.ClearWorkItem();
                Assert.Equal(0, proxy.GetSpliceCount());
                Assert.Empty(proxy.GetWorkItemState("progress"));
            }
            finally
            {
                host.RestoreStitch();
            }
        }

        [Fact]
        public void The_reclaim_timer_frees_finished_work_after_the_recover_time()
        {
            Assert.True(proxy.PanoramaHandle("unpolled", new PanoramaInfo { Name = "reclaim " + tag }, ProviderHost.Photos(Color.Red), "reclaim"));
            // The panorama number assigned to the job locates its folder.
            string n = proxy.GetAllInfos().Single(i => i.Name == "reclaim " + tag).PanoramaNumber;
            // Waits up to 30 s for the saved image, then one more second.
            for (int i = 0; i < 300 && !File.Exists(Path.Combine(ProviderHost.Dir, "Panoramas", n, n + ".JPG")); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(1000);
            // Another client's poll stamps the end of the job; its own client never asks for it.
            proxy.GetWorkItemState("another");
            // Recover time 1 minute, one tick a minute: gone within two minutes of its end.
            Thread.Sleep(TimeSpan.FromSeconds(125));
            // Nothing is left under the key whose own client never polled it.
            Assert.Empty(proxy.GetWorkItemState("unpolled"));
        }

        [Fact]
        public void The_calls_of_the_editor_return_what_the_host_holds()
        {
            ShootWork work = NewShootWork();
            proxy.SavePanoramaInfo(new PanoramaInfo { Name = "a " + tag, ShootWorkId = work.ShootWorkId });
            proxy.SavePanoramaInfo(new PanoramaInfo { Name = "b " + tag, ShootWorkId = work.ShootWorkId });

            Assert.Contains(proxy.GetAllShootWorks(), w => w.ShootWorkId == work.ShootWorkId && w.Name == "work " + tag);
            // Names are sorted before comparing, because the order the service returns them in is
            // not asserted.
            Assert.Equal(new[] { "a " + tag, "b " + tag }, proxy.GetInfosByShootWorkId(work.ShootWorkId).Select(i => i.Name).OrderBy(s => s).ToArray());
            // Both infos appear in GetAllInfos under this work.
            Assert.Equal(2, proxy.GetAllInfos().Count(i => i.ShootWorkId == work.ShootWorkId));
        }

        [Fact]
        public void Work_past_the_maximum_queue_is_refused()
        {
            host.SilenceStitch();
            try
            {
                // Maximum 1: the first job splices, the second waits, the third finds the queue full.
                Assert.True(proxy.PanoramaHandle("refuse", new PanoramaInfo { Name = "1 " + tag }, ProviderHost.Photos(Color.Red), "1"));
                Assert.True(proxy.PanoramaHandle("refuse", new PanoramaInfo { Name = "2 " + tag }, ProviderHost.Photos(Color.Red), "2"));
                // The third job is refused with false and leaves no info record behind.
                Assert.False(proxy.PanoramaHandle("refuse", new PanoramaInfo { Name = "3 " + tag }, ProviderHost.Photos(Color.Red), "3"));
                Assert.DoesNotContain(proxy.GetAllInfos(), i => i.Name == "3 " + tag);
            }
            finally
            {
                host.RestoreStitch();
            }
            Assert.Equal(2, ProviderHost.WaitForEnd("refuse", 2).Count);
        }

        [Fact]
        public void A_failed_splice_is_handed_on_as_failed_and_its_record_set_aside()
        {
            ShootWork work = NewShootWork();
            host.StopStitch();
            try
            {
                Assert.True(proxy.PanoramaHandle("failure", new PanoramaInfo { Name = "failed " + tag, ShootWorkId = work.ShootWorkId }, ProviderHost.Photos(Color.Red), "failed"));
                WorkItemState state = ProviderHost.WaitForEnd("failure", 1).Single();
                Assert.Equal(KmakeState.Exception, state.MontageState);
                // The save-image step is also marked Exception, since it is handed the failure.
                Assert.Equal(KmakeState.Exception, state.SaveImageState);
            }
            finally
            {
                host.StartStitch();
            }
            // The record stays under its shoot work with Status 0, but GetAllInfos leaves it out.
            Assert.Equal(0, proxy.GetInfosByShootWorkId(work.ShootWorkId).Single().Status);
            Assert.DoesNotContain(proxy.GetAllInfos(), i => i.ShootWorkId == work.ShootWorkId);
        }
    }
}
