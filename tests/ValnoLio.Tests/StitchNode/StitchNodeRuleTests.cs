/*
 * Tests stitching rules on a running stitch node. Two tests run PanoramaOperation directly on a
 * template .pts file and on a marked file, and check the text lines it writes to a per-instance
 * temporary path. Two tests load the stitch processor plugin, start it, request a panorama over
 * port 9203, and read the processor's state during and after the stitch. The last test starts its
 * own node on port 9213 with a hanging stitcher and a faked clock. It moves that clock past the
 * 15-minute limit and expects a false answer and no stitcher process left.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoLio.Frameworks.Commons.Interfaces;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Model.Business.CloudProcess;
using ValnoLio.Panorama.Business.ImageProcessing.Stitch;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.StitchNode
{
    /// <summary>In the PanoSync collection, so that no other node holds the stitch port meanwhile.</summary>
    [Collection("PanoSync")]
    public class StitchNodeRuleTests
    {
        private static readonly string Template = Path.Combine(StitchNode.TestDir, "Stitch", "Template", "Default.pts");
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named output
        /// file and tests never overwrite one another's results.
        /// </summary>
        private readonly string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pts");

        /// <summary>
        /// Rotates the shared template by the given pitch and roll into the output file and returns
        /// the written lines, so callers can compare them with exact strings.
        /// </summary>
        private string[] Rotated(double pitch, double roll)
        {
            // Each call starts from no output file, so the lines read back come only from this
            // rotation. File.Delete does not throw when the file is absent.
            File.Delete(output);
            Assert.True(PanoramaOperation.RotationPt(Template, output, pitch, roll));
            return File.ReadAllLines(output);
        }

        [Fact]
        public void Only_image_lines_are_turned_by_the_negated_pitch_and_roll_roll_first_when_pitch_is_below_0_and_roll_above()
        {
            string[] template = File.ReadAllLines(Template);
            // A pitch of 10 with no roll changes the image lines to p-10 and p80. This shows the
            // pitch is applied negated.
            string[] pitched = Rotated(10, 0);
            // Every line that does not start with "o f2" must be identical to the template, line
            // by line and in the same order.
            Assert.Equal(template.Where(l => !l.StartsWith("o f2")), pitched.Where(l => !l.StartsWith("o f2")));
            Assert.Contains("o f2 y0 r0 p-10 v100 a0 b0 c0 d0 e0 g0 t0", pitched);
            Assert.Contains("o f2 y0 r0 p80 v=0 a=0 b=0 c=0 d=0 e=0 g=0 t=0", pitched);

            // The front photo comes out exact when roll goes first, the right one when pitch does.
            Assert.Contains("o f2 y0 r-5 p10 v100 a0 b0 c0 d0 e0 g0 t0", Rotated(-10, 5));
            // With pitch 10, roll 5 is not below 0 and above. The other order applies, and the
            // right photo is the exact one.
            Assert.Contains("o f2 y90 r-10 p5 v=0 a=0 b=0 c=0 d=0 e=0 g=0 t=0", Rotated(10, 5));
        }

        [Fact]
        public void The_marker_is_stripped_from_lines_longer_than_20_characters_only()
        {
            // Only the first line is longer than 20 characters, so only that line should lose its
            // marker. The short second line keeps its marker.
            File.WriteAllLines(output + ".marked", new[] { "#-imgfile 400 300 \"1.~!@#$.JPG\"", "n\"2.~!@#$.JPG\"" });
            Assert.True(PanoramaOperation.UpdatePt(output + ".marked", output));
            Assert.Equal(new[] { "#-imgfile 400 300 \"1.JPG\"", "n\"2.~!@#$.JPG\"" }, File.ReadAllLines(output));
        }

        [Fact]
        public void The_state_the_dispatcher_set_turns_InReady_when_the_stitch_ends()
        {
            // The processor is loaded by reflection from its type name and the plugin folder. It
            // must be started before the stitch request and stopped in finally, so that the next
            // test in the collection can open the port.
            var processor = (INodeProcessor)ReflectHelper.GetPlugin<IService>("ValnoLio.Panorama.Business.ImageProcessing.Stitch.StitchProcessor,ValnoLio.Panorama.Business.ImageProcessing", null, "Plugins/Link/Business");
            ((IService)processor).Start();
            try
            {
                // Sets the state a dispatcher would set before sending work. The test expects the
                // stitch to replace it.
                processor.NodeProcessorState = NodeProcessorState.InProcess;
                var point = new PanoramaPoint { Name = "state" + Guid.NewGuid().ToString("N").Substring(0, 8), ShootTime = DateTime.Now };
                // The panorama is made; the nadir patch after it looks for Info/b in the program's folder, here the test
                // runner's, and fails, so the answer is false.
                StitchNode.Client(9203).GetPanoramaImage(StitchNode.Photos(), point, "127.0.0.2");
                // The state is expected to change even though the call answers false. The panorama
                // file checked next shows that stitching itself completed.
                Assert.Equal(NodeProcessorState.InReady, processor.NodeProcessorState);
                Assert.True(File.Exists(Path.Combine(StitchNode.TestDir, "Stitch", "WorkingDir", point.Name, point.Name + ".jpg")));
            }
            finally
            {
                ((IService)processor).Stop();
            }
        }

        [Fact]
        public void The_state_is_read_while_a_stitch_runs()
        {
            var processor = (INodeProcessor)ReflectHelper.GetPlugin<IService>("ValnoLio.Panorama.Business.ImageProcessing.Stitch.StitchProcessor,ValnoLio.Panorama.Business.ImageProcessing", null, "Plugins/Link/Business");
            ((IService)processor).Start();
            try
            {
                processor.NodeProcessorState = NodeProcessorState.InProcess;
                var point = new PanoramaPoint { Name = "busy" + Guid.NewGuid().ToString("N").Substring(0, 8), ShootTime = DateTime.Now };
                // Runs the request on another task so the state can be read while the node is
                // still working.
                Task<bool> stitch = Task.Run(() => StitchNode.Client(9203).GetPanoramaImage(StitchNode.Photos(), point, "127.0.0.2"));
                string dir = Path.Combine(StitchNode.TestDir, "Stitch", "WorkingDir", point.Name);
                // Polls every 10 ms for up to about 10 s until the point's working folder appears,
                // which shows the stitch has begun.
                for (int i = 0; i < 1000 && !Directory.Exists(dir); i++) Thread.Sleep(10);
                Assert.Equal(NodeProcessorState.InProcess, processor.NodeProcessorState);
                // Confirms the state was read while the stitch was still running. Wait then lets
                // it finish before the processor is stopped.
                Assert.False(stitch.IsCompleted);
                stitch.Wait();
            }
            finally
            {
                ((IService)processor).Stop();
            }
        }

        /// <summary>The processes named like PTGui (as the node finds them) that run the stand-in of that folder.</summary>
        private static int[] Stitchers(string dir)
        {
            // Reads /proc/<pid>/cmdline, so this helper works only on Linux.
            return Process.GetProcesses().Where(p =>
            {
                try
                {
                    // Matching on the node's folder keeps stitchers started by other nodes out of
                    // the result.
                    return p.ProcessName.ToLower().Contains("ptgui") && File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(dir);
                }
                catch (Exception)
                {
                    // A process can exit, or its cmdline can be unreadable, between listing and
                    // reading. Such a process counts as no match.
                    return false;
                }
            }).Select(p => p.Id).ToArray();
        }

        /// <summary>A node whose stand-in stitcher hangs, its clock under libfaketime (Debian faketime) moved 16 minutes on.</summary>
        [Fact]
        public void A_stitch_past_15_minutes_kills_the_stitcher_and_answers_false()
        {
            string clock = Path.Combine(StitchNode.TestDir, "StitchNodeClock");
            File.WriteAllText(clock, "+0");
            // Searches the multiarch folders, such as x86_64-linux-gnu, for the libfaketime
            // library. First throws when no folder contains it.
            string faketime = Directory.GetDirectories("/usr/lib", "*-linux-gnu").Select(d => d + "/faketime/libfaketimeMT.so.1").First(File.Exists);
            // FAKETIME_NO_CACHE=1 makes the library reread the clock file on every time call, so a
            // later write takes effect at once. DONT_FAKE_MONOTONIC=1 leaves the monotonic clock
            // real.
            using (var node = new StitchNode("StitchNodeHung", 9213, "PTGUI_STANDIN_HANG=600", "LD_PRELOAD=" + faketime, "FAKETIME_TIMESTAMP_FILE=" + clock, "FAKETIME_NO_CACHE=1", "DONT_FAKE_MONOTONIC=1"))
            {
                var point = new PanoramaPoint { Name = "hung", ShootTime = DateTime.Now };
                Task<bool> stitch = Task.Run(() => node.Client().GetPanoramaImage(StitchNode.Photos(), point, "127.0.0.2"));
                // Polls every 100 ms for up to about 10 s until the node has started a stitcher.
                for (int i = 0; i < 100 && Stitchers(node.Dir).Length == 0; i++) Thread.Sleep(100);
                Assert.NotEmpty(Stitchers(node.Dir));
                // Waits a second to show that the hanging stitcher keeps the request open.
                Thread.Sleep(1000);
                Assert.False(stitch.IsCompleted);

                // Moves the node's wall clock 16 minutes ahead. That is past the 15-minute limit,
                // so the node gives up. Result blocks until the answer arrives.
                File.WriteAllText(clock, "+16m");
                Assert.False(stitch.Result);
                // After the false answer, no stitcher from this node may still be running.
                Assert.Empty(Stitchers(node.Dir));
            }
        }
    }
}
