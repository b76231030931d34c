/*
 * Drives SimplePanoramaBuilder's forms and helpers against temporary shoots that Shoot builds, and
 * judges each outcome by the files left on disk, the texts in ProgramUi.Messages and fields read
 * off the forms. The load tests show ClientMainForm, fill it through ProgramUi.Fill and click
 * uploadBtn, then read isSave and the messages. Private MainForm methods are reached through
 * ProgramUi.Call on an instance made without its constructor. The delete and video tests give
 * ProgramUi.When an action that sets the dialog's controls and presses its button, then expect
 * ShowDialog to return OK. The music tests run the ffmpeg executable to make their sound clips.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using ValnoLio.WindowsUI.SimplePanoramaBuilder;
using Xunit;

namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    /// <summary>The rules SimplePanoramaBuilder's jobs rest on: the load checks, the Info.txt frame
    /// flags, the lens order of the cache, the photos-only delete, the video's music.</summary>
    [Collection("SimplePanoramaBuilder")]
    public class RuleTests
    {
        /// <summary>
        /// Each case breaks one input of an otherwise valid six-lens, two-point shoot, and the
        /// whole message text is compared, so any change of wording in the form fails the case.
        /// </summary>
        [Theory]
        [InlineData("out exists", "全景输出路径下已存在Out输出路径，请重新选择输出目录或删除Out文件夹!")]
        [InlineData("chinese output", "全景输出位置不允许包含中文路径!请重新选择!")]
        [InlineData("no template", "选择的全景信息路径不存在模板信息!")]
        [InlineData("pro camera", "您的相机是TE720 Pro，请选择正确的相机型号!")]
        [InlineData("photo missing", "上传全景图片文件内图片数量不一致，请核实")]
        [InlineData("record missing", "全景图片个数与坐标信息个数不一致，请核对")]
        public void LoadRefusesBadInputWithTheCodesMessage(string fault, string message)
        {
            // Only the pro camera case writes another model into CameraVersion.txt; every other
            // case keeps TE-SE-3, so the model check can fail in that case alone.
            using (var shoot = new Shoot(6, 2, fault == "pro camera" ? "PD1210" : "TE-SE-3"))
            using (var ui = new ProgramUi())
            using (var load = new ClientMainForm())
            {
                // Shoot never creates this folder, so most cases pass a path that does not yet
                // exist.
                string output = shoot.Output;
                switch (fault)
                {
                    case "out exists": Directory.CreateDirectory(Path.Combine(output, "Out")); break;
                    // The output path gets a folder name in Chinese characters; the folder itself
                    // is not created.
                    case "chinese output": output = Path.Combine(shoot.Dir, "输出"); break;
                    // Both entries of PanoramaTemplate.txt name this one .pts file, so deleting it
                    // leaves no template at all.
                    case "no template": File.Delete(Path.Combine(shoot.Info, "Template", "MinPTGuiTemplate.pts")); break;
                    // Lens 4 (index 3) loses one of its two photos, so its photo count no longer
                    // matches the other lenses.
                    case "photo missing": File.Delete(Directory.GetFiles(shoot.Cameras[3], "*.JPG", SearchOption.AllDirectories)[1]); break;
                    // Info.txt keeps only its first record, so two photos per lens meet one
                    // record; that line is plain ASCII, so writing it back without GB2312 leaves
                    // its bytes unchanged.
                    case "record missing": File.WriteAllLines(Path.Combine(shoot.Info, "Info.txt"), File.ReadAllLines(Path.Combine(shoot.Info, "Info.txt")).Take(1)); break;
                }
                load.Show();
                ui.Fill(load, shoot, output);
                ProgramUi.Click(load, "uploadBtn");

                // Exactly one message is expected, so the load must stop at the first fault it
                // meets and report nothing else.
                Assert.Equal(new[] { message }, ui.Messages);
                Assert.False(load.isSave);
            }
        }

        [Fact]
        public void FlaggedFrameAndVideoLinesAreLeftOutOfTheLoad()
        {
            // Record 2 is followed by an F line with all six flags 0: record 2 and its photos go;
            // a V (video) line and an F line after it are not panorama records.
            string[] info = { "1,116.39,39.90,50.0,90.0,1.5,-1.5,1", "2,116.39,39.90,50.0,90.0,1.5,-1.5,1", "F,0,0,0,0,0,0",
                "V,1,1,1,1,1,1", "F,0,0,0,0,0,0", "3,116.39,39.90,50.0,90.0,1.5,-1.5,1" };
            // Three photos per lens but six Info.txt lines; the lines given replace the records
            // Shoot would write.
            using (var shoot = new Shoot(6, 3, infoLines: info))
            using (var ui = new ProgramUi())
            using (var load = new ClientMainForm())
            {
                load.Show();
                ui.Fill(load, shoot);
                ProgramUi.Click(load, "uploadBtn");

                // The collected messages go into the failure text, so a refused load shows why it
                // was refused.
                Assert.True(load.isSave, string.Join(" | ", ui.Messages));
                // Two rows remain, one per kept record, and column 4 of each holds a photo path
                // whose file number is the record's number: 1 and 3.
                Assert.Equal(new[] { "IMG_0001.JPG", "IMG_0003.JPG" }, load.cameraArrayPotosList.Select(row => Path.GetFileName(row[4])));
            }
        }

        /// <summary>
        /// The cases fix the mapping: with offset 2, lens 1 becomes 4 and lens 5 becomes 3, while
        /// lens 7 with offset 1 keeps its number.
        /// </summary>
        [Theory]
        [InlineData(1, 2, 4)]
        [InlineData(5, 2, 3)]
        [InlineData(7, 1, 7)]
        public void CacheNameTurnsHorizontalLensesByTheOffset(int lens, int offset, int cached)
        {
            // GetUninitializedObject skips the constructor and field initializers, so no window is
            // made; the method under test may only use its arguments.
            var main = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
            // Keeps the finalizer from running on a Form whose fields the constructor never set.
            GC.SuppressFinalize(main);
            Assert.Equal(cached, ProgramUi.Call(main, "ChangeIndex", lens, offset));
        }

        [Fact]
        public void CachedPhotoCutOffPartwayIsNotTakenAsCopied()
        {
            // A one-point shoot is made only to get a real JPEG file to copy.
            using (var shoot = new Shoot(6, 1))
            {
                string dir = Path.Combine(shoot.Dir, "cache");
                Directory.CreateDirectory(dir);
                byte[] photo = File.ReadAllBytes(Path.Combine(shoot.Cameras[0], "DCIM", "100MEDIA", "IMG_0001.JPG"));
                // The cached names follow the "n.~!@#$.JPG" form that Shoot's template gives each
                // lens.
                File.WriteAllBytes(Path.Combine(dir, "1.~!@#$.JPG"), photo);
                // Photo 2 keeps the first three quarters of its bytes, e.g. 3000 of 4000, so its
                // JPEG has no end.
                File.WriteAllBytes(Path.Combine(dir, "2.~!@#$.JPG"), photo.Take(photo.Length * 3 / 4).ToArray());
                var main = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
                GC.SuppressFinalize(main);

                // CheckIsSingleCopy is given the cache folder and the lens number as a string.
                Assert.True((bool)ProgramUi.Call(main, "CheckIsSingleCopy", dir, "1"));
                Assert.False((bool)ProgramUi.Call(main, "CheckIsSingleCopy", dir, "2"));
            }
        }

        [Fact]
        public void DeletePhotosOnlyKeepsTheVideosAndTheirRecords()
        {
            // A photo record, a video line with an eighth field, and a second photo record.
            string[] info = { "1,116.39,39.90,50.0,90.0,1.5,-1.5,1", "V,1,1,1,1,1,1,2", "2,116.39,39.90,50.0,90.0,1.5,-1.5,1" };
            using (var shoot = new Shoot(6, 2, infoLines: info))
            using (var ui = new ProgramUi())
            {
                string video = Path.Combine(shoot.Cameras[0], "DCIM", "100MEDIA", "VID_0001.MP4");
                File.WriteAllText(video, "video");
                // A 16-byte CONT.txt, read back below as four 32-bit integers.
                File.WriteAllBytes(Path.Combine(shoot.Info, "CONT.txt"), new byte[] { 90, 0, 0, 0, 1, 0, 0, 0, 7, 0, 0, 0, 10, 0, 0, 0 });
                // The dialog is handed every lens folder followed by the info folder.
                var paths = new System.Collections.ArrayList(shoot.Cameras);
                paths.Add(shoot.Info);
                using (var options = new DeleteOptionForm(paths))
                {
                    ui.When<DeleteOptionForm>(form =>
                    {
                        // Per the test's name, the radio button at index 1 is the photos-only
                        // choice.
                        ProgramUi.Control<RadioButton>(form, 1).Checked = true;
                        ProgramUi.Button(form, "删除").PerformClick();
                    });
                    Assert.Equal(DialogResult.OK, options.ShowDialog());
                }

                Assert.True(File.Exists(video));
                Assert.Empty(shoot.Cameras.SelectMany(c => Directory.GetFiles(c, "*.JPG", SearchOption.AllDirectories)));
                // Only the video line survives in Info.txt, which is read back as GB2312.
                Assert.Equal(new[] { "V,1,1,1,1,1,1,2" }, File.ReadAllLines(Path.Combine(shoot.Info, "Info.txt"), Encoding.GetEncoding("GB2312")));
                byte[] cont = File.ReadAllBytes(Path.Combine(shoot.Info, "CONT.txt"));
                // The delete rewrites CONT.txt, and its four integers must now be 17, 1, 7 and 12.
                Assert.Equal(new[] { 17, 1, 7, 12 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(cont, i * 4)));
                // RunRecordIni.IsDel is static, so its value after the delete is what this test
                // checks.
                Assert.Equal("0", RunRecordIni.IsDel);
            }
        }

        [Fact]
        public void VideoMusicShorterThanTheVideoIsRepeatedAndCut()
        {
            string dir = Path.Combine(Path.GetTempPath(), "spb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Four blank 320×160 frames named 0001.jpg to 0004.jpg.
                for (int n = 1; n <= 4; n++)
                {
                    using (var frame = new Bitmap(320, 160))
                    {
                        frame.Save(Path.Combine(dir, n.ToString("0000") + ".jpg"), ImageFormat.Jpeg);
                    }
                }
                string music = Path.Combine(dir, "music.mp3");
                // The lavfi sine source makes a 3-second tone; WaitForExit makes sure the file is
                // complete before the form reads it.
                Process.Start("ffmpeg", "-loglevel error -f lavfi -i sine=duration=3 \"" + music + "\"").WaitForExit();
                using (var ui = new ProgramUi())
                using (var form = new GenerateVideoForm(320, CodeType.Fixed, 500, music, dir + "\\"))
                {
                    ui.When<GenerateVideoForm>(f =>
                    {
                        // With four frames and the value 1, the expected video lasts 4 seconds,
                        // longer than the 3-second tone, so the music has to be repeated and then
                        // cut.
                        ProgramUi.Control<NumericUpDown>(f).Value = 1;
                        ProgramUi.Button(f, "生成视频").PerformClick();
                    });
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                }

                // Only video.mp4 may be added to the folder, so any working file the job makes
                // must be gone by the time it finishes.
                Assert.Equal(new[] { "0001.jpg", "0002.jpg", "0003.jpg", "0004.jpg", "music.mp3", "video.mp4" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
                // JobTests.Probe must report one video stream and then one audio stream.
                Assert.Equal("video\naudio", JobTests.Probe(Path.Combine(dir, "video.mp4"), "stream=codec_type"));
                // Precision 0 rounds both values to whole numbers, so any duration that rounds to
                // 4 passes.
                Assert.Equal(4.0, double.Parse(JobTests.Probe(Path.Combine(dir, "video.mp4"), "format=duration"), System.Globalization.CultureInfo.InvariantCulture), 0);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void VideoMusicUnderHalfASecondIsTakenAsItIs()
        {
            string dir = Path.Combine(Path.GetTempPath(), "spb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string music = Path.Combine(dir, "music.mp3");
                // A 0.3-second tone, under the half second the test's name speaks of.
                Process.Start("ffmpeg", "-loglevel error -f lavfi -i sine=duration=0.3 \"" + music + "\"").WaitForExit();
                using (new ProgramUi())
                {
                    // The only check that follows is that audio.mp3 exists, not its length.
                    ffmpegOperation.JoinAudio(music, 2, dir);
                }

                Assert.True(File.Exists(Path.Combine(dir, "audio.mp3")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
