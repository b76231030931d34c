/*
 * Tests that drive SimplePanoramaBuilder's windows through ProgramUi, one user task per test. Each
 * test builds a Shoot, starts the program, and registers When handlers before the click that opens
 * a dialog, because ProgramUi's timer answers a form only once it is visible. It then pumps until
 * a message or a row state appears. The checks read the message-box texts, the grid rows kept in
 * MainForm's static list, and the files written to the output folder. The collection attribute
 * puts these tests in the non-parallel SimplePanoramaBuilder collection, so they never share the
 * program's static state or stitcher processes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using ValnoLio.Panorama.Business.Base.Commons;
using ValnoLio.WindowsUI.SimplePanoramaBuilder;
using ValnoLio.WindowsUI.SimplePanoramaBuilder.TempAdjust;
using Xunit;

namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    /// <summary>
    /// SimplePanoramaBuilder's jobs, one test each, from the main window as a user does them.
    /// </summary>
    [Collection("SimplePanoramaBuilder")]
    public class JobTests
    {
        [Fact]
        public void PickTheCameraModelAndTheMainWindowOpens()
        {
            using (var ui = new ProgramUi())
            {
                // Start answers the camera-model dialog with this model, and the main window keeps
                // that value in its sn field.
                MainForm main = ui.Start("TEPCJ");
                Assert.True(main.Visible);
                Assert.Equal("TEPCJ", ProgramUi.Field<string>(main, "sn"));
            }
        }

        [Fact]
        public void LoadSixLensShootRefusesShortOutputThenFillsOneRowPerRecord()
        {
            using (var shoot = new Shoot(6, 3))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                // The first fill uses "/t" as the output path and its upload is refused. The
                // second fill uses the shoot's own output folder and succeeds, so the only
                // expected message is that refusal.
                ui.When<ClientMainForm>(form =>
                {
                    ui.Fill(form, shoot, "/t");
                    ProgramUi.Click(form, "uploadBtn");
                    ui.Fill(form, shoot);
                    ProgramUi.Click(form, "uploadBtn");
                });
                ProgramUi.Click(ui.Main, "newPanoramaBtn");

                Assert.Equal(new[] { "请添写正确的输出路径,例如D:\\" }, ui.Messages);
                Assert.Equal(3, ui.Rows.Count);
                // A panorama number is 16 digits followed by a four-digit sequence, so row index
                // 1, the second record, ends in 0002.
                Assert.Matches("^[0-9]{16}0002$", ui.Rows[1].PanoramaNumber);
                Assert.Equal(1.5m + 0.5m, ui.Rows[2].Pitch);
                // ImageName holds one comma-separated entry per lens, so index 5 is the sixth
                // lens's path relative to its card.
                Assert.Equal("100MEDIA\\IMG_0001.JPG", ui.Rows[0].ImageName.Split(',')[5]);
            }
        }

        [Fact]
        public void LoadSevenLensShootThroughTheProDialog()
        {
            using (var shoot = new Shoot(7, 2, "PD1210"))
            using (var ui = new ProgramUi())
            {
                ui.Start("PD1210");
                ui.Load(shoot);

                Assert.Equal(2, ui.Rows.Count);
                // With the seven-lens model, each row's ImageName has seven comma-separated
                // entries.
                Assert.Equal(7, ui.Rows[1].ImageName.Split(',').Length);
                Assert.Equal(-1.5m + 0.5m, ui.Rows[0].Pitch);
            }
        }

        [Fact]
        public void DeleteCameraDataThroughTheDeleteOptions()
        {
            using (var shoot = new Shoot(6, 2))
            using (var ui = new ProgramUi())
            using (var load = new ClientMainForm())
            {
                // The delete-options dialog is answered by its own button; the confirmation box
                // that follows is accepted by ProgramUi's default Answer of OK.
                ui.When<DeleteOptionForm>(form => ProgramUi.Button(form, "删除").PerformClick());
                load.Show();
                ui.Fill(load, shoot);
                // The button shows once the camera's cards are found on removable drives.
                Button delete = ProgramUi.Field<Button>(load, "deleteBtn");
                delete.Visible = true;
                delete.PerformClick();

                // Two boxes are expected: the confirmation question, then the completion notice.
                Assert.Equal(new[] { "删除后数据不能恢复，是否删除？", "相机数据已删除！" }, ui.Messages);
                Assert.All(shoot.Cameras, camera => Assert.Empty(Directory.GetDirectories(camera)));
                // Ordinal ordering puts "CONT.txt" before "CameraVersion.txt" because 'O' (0x4F)
                // sorts below 'a' (0x61).
                Assert.Equal(new[] { "CONT.txt", "CameraVersion.txt", "Info.txt", "PanoramaTemplate.txt" }, Directory.GetFiles(shoot.Info).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal(0, new FileInfo(Path.Combine(shoot.Info, "Info.txt")).Length);
                // After the delete, the shoot's CONT.txt must match the program folder's
                // Info/CONT.TXT byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(ProgramUi.ProgramDir, "Info", "CONT.TXT")), File.ReadAllBytes(Path.Combine(shoot.Info, "CONT.txt")));
                // A finished delete leaves the delete flag at "0". The startup test below checks
                // what happens when it stays at "1".
                Assert.Equal("0", RunRecordIni.IsDel);
            }
        }

        [Fact]
        public void EditTemplateExposurePlanAndCheckColumnDownward()
        {
            using (var shoot = new Shoot(6, 3))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                var grid = ProgramUi.Field<DataGridView>(ui.Main, "gridPanoramaWorkItemList");

                grid.CurrentCell = grid.Rows[1].Cells["TemplateName"];
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).SelectedValue = 2L;
                // Esc: Mono's grid can't commit the combo's text to the cell; the rows hold the choice.
                grid.CancelEdit();
                // Choosing template 2 on row 1 also sets the row below it, while row 0 keeps
                // template 1.
                Assert.Equal(new long[] { 1, 2, 2 }, ui.Rows.Select(r => r.TemplateName));

                // The counter proves that choosing the exposure value 0 opens the adjust dialog
                // exactly once.
                int opened = 0;
                ui.When<ExposureAdjust>(form =>
                {
                    opened++;
                    ProgramUi.Control<TextBox>(form).Text = "plan-A";
                    ProgramUi.Control<ComboBox>(form, 2).Text = "2";
                    ProgramUi.Button(form, "确定").PerformClick();
                });
                grid.CurrentCell = grid.Rows[1].Cells["ExposureName"];
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).SelectedValue = 0;
                grid.CancelEdit();
                var plans = ProgramUi.Field<System.ComponentModel.BindingList<ExposurePlan>>(ui.Main, "exposures");
                Assert.Equal(1, opened);
                // Unlike the template choice, the new exposure plan applies only to row 1, so rows
                // 0 and 2 stay on plan 1.
                Assert.Equal(new[] { 1, 2, 1 }, ui.Rows.Select(r => r.ExposureName));
                // The "2" typed into the dialog's third combo box (index 2) ends up in the new
                // plan's Pmoptwbmode.
                Assert.Equal("2", plans.Single(p => p.ExposureName == "plan-A").TempParam.Pmoptwbmode);

                grid.CurrentCell = grid.Rows[1].Cells[0];
                grid.BeginEdit(true);
                ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = false;
                ProgramUi.Call(grid, "OnCellContentClick", new DataGridViewCellEventArgs(0, 1));
                Assert.Equal(new[] { true, false, false }, ui.Rows.Select(r => r.PanoramaCheck));
            }
        }

        [Fact]
        public void PreviewARowsPhotos()
        {
            using (var shoot = new Shoot(6, 2))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                Color[] shown = null;
                ui.When<PotoImageForm>(form =>
                {
                    // The centre pixel of each preview's bitmap is sampled, one per picture box,
                    // so six lenses give six colours.
                    shown = form.Controls.OfType<PictureBox>().Select(p => ((Bitmap)p.Image).GetPixel(p.Image.Width / 2, p.Image.Height / 2)).ToArray();
                    form.Close();
                });
                var grid = ProgramUi.Field<DataGridView>(ui.Main, "gridPanoramaWorkItemList");
                grid.CurrentCell = grid.Rows[1].Cells[7];
                // With the current cell in column 7, the grid's click handler, invoked by
                // reflection, opens the photo preview for row 1.
                ProgramUi.Call(grid, "OnClick", EventArgs.Empty);

                Assert.Equal(6, shown.Length);
                Assert.True(shown[0].R > 200 && shown[0].G < 60, shown[0].ToString());
                Assert.True(shown[2].B > 200 && shown[2].R < 60, shown[2].ToString());
            }
        }

        [Fact]
        public void StitchCheckedRowsOnePointAtATime()
        {
            using (var shoot = new Shoot(6, 2))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                ProgramUi.Field<CheckBox>(ui.Main, "checkBoxCorrection").Checked = true;
                ui.Stitch();

                Assert.Contains("照片已完成缓冲！", ui.Messages);
                Assert.All(ui.Rows, row => Assert.Equal("完成", row.MontageState));
                foreach (var row in ui.Rows)
                {
                    using (var pano = Image.FromFile(Path.Combine(ui.OutDir, row.PanoramaNumber + ".jpg")))
                    {
                        // Every stitched panorama is 2000 pixels wide, matching the w2000 in the
                        // template's p line.
                        Assert.Equal(2000, pano.Width);
                    }
                }
                // The template used for each panorama is kept under Backup, in a folder named by
                // its panorama number.
                string[] pts = File.ReadAllLines(Path.Combine(ui.OutDir, "Backup", ui.Rows[0].PanoramaNumber, "PTGuiTemplate.pts"));
                Assert.Contains("p w2000 h1000 f2 v360 n\"JPEG q95\"", pts);
                Assert.DoesNotContain(pts, l => l.StartsWith("o f2 y-150 r0 p0 "));
            }
        }

        [Fact]
        public void StitchWithAGroundPatchThroughTheCubeTools()
        {
            using (var shoot = new Shoot(6, 1))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                string patch = shoot.Patch();
                ui.Load(shoot, form =>
                {
                    ProgramUi.Field<CheckBox>(form, "checkBox1").Checked = true;
                    ProgramUi.Field<TextBox>(form, "imagePathText").Text = patch;
                });
                ui.Stitch();

                string backup = Path.Combine(ui.OutDir, "Backup", ui.Rows[0].PanoramaNumber);
                Assert.False(Directory.Exists(Path.Combine(backup, "Premium")));
                using (var pano = new Bitmap(Path.Combine(ui.OutDir, ui.Rows[0].PanoramaNumber + ".jpg")))
                {
                    // The pixel two rows above the bottom edge, at the centre column, lies in the
                    // nadir covered by the patch. It must be strongly red and green with little
                    // blue.
                    Color nadir = pano.GetPixel(pano.Width / 2, pano.Height - 2);
                    Assert.True(nadir.R > 200 && nadir.G > 200 && nadir.B < 80, nadir.ToString());
                }
            }
        }

        [Fact]
        public void StitchWithAGroundPatchIntoAnOutputFolderWithSpaces()
        {
            using (var shoot = new Shoot(6, 1))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                string patch = shoot.Patch();
                ui.Load(shoot, form =>
                {
                    // The doubled space in the folder name checks that paths containing spaces
                    // survive every step of the patch run.
                    ProgramUi.Field<TextBox>(form, "photoOutPath").Text = Path.Combine(shoot.Dir, "my  output");
                    ProgramUi.Field<CheckBox>(form, "checkBox1").Checked = true;
                    ProgramUi.Field<TextBox>(form, "imagePathText").Text = patch;
                });
                // This run is allowed 60 seconds instead of the default 120.
                ui.Stitch(seconds: 60);

                Assert.Equal("完成", ui.Rows[0].MontageState);
                Assert.True(File.Exists(Path.Combine(ui.OutDir, ui.Rows[0].PanoramaNumber + ".jpg")));
            }
        }

        [Fact]
        public void HangingStitcherIsKilledAfterOverTimeAndThePointRetried()
        {
            using (var shoot = new Shoot(6, 1))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                DateTime firstStart = DateTime.MinValue;
                // The variable is set before the stitch starts so that the first stitcher hangs.
                // The finally block clears it as soon as the row shows the stitching state, or if
                // the Pump throws.
                Environment.SetEnvironmentVariable("PTGUI_STANDIN_HANG", "300");
                try
                {
                    ProgramUi.Click(ui.Main, "stitchBtn");
                    ui.Pump(() => ui.Rows[0].MontageState == "拼合中");
                    firstStart = ui.Rows[0].BeginTime;
                }
                finally
                {
                    // The retry runs a stitcher that does not hang.
                    Environment.SetEnvironmentVariable("PTGUI_STANDIN_HANG", null);
                }
                // The run counts as ended only when the completion message has been shown and
                // btnProperty is true again.
                ui.Pump(() => ui.Said("全景图片拼合完成！") && ProgramUi.Field<bool>(ui.Main, "btnProperty"));

                // The row's begin time moves at least 10 seconds past the first start, which shows
                // that the hung stitcher was ended and a new attempt began.
                Assert.True(ui.Rows[0].BeginTime >= firstStart.AddSeconds(10), ui.Rows[0].BeginTime + " / " + firstStart);
                Assert.Equal("完成", ui.Rows[0].MontageState);
                Assert.True(File.Exists(Path.Combine(ui.OutDir, ui.Rows[0].PanoramaNumber + ".jpg")));
            }
        }

        [Fact]
        public void TimeLapseVideoFromTheCheckedPoints()
        {
            using (var shoot = new Shoot(6, 3))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                // Both dialog handlers are registered before the click, because the delay-video
                // dialog leads to the generate-video dialog within the same run.
                ui.When<DelayVideoForm>(form =>
                {
                    ProgramUi.Control<ComboBox>(form).SelectedIndex = 0;
                    ProgramUi.Control<NumericUpDown>(form, 1).Value = 1;
                    ProgramUi.Button(form, "确定").PerformClick();
                });
                ui.When<GenerateVideoForm>(form =>
                {
                    ProgramUi.Control<NumericUpDown>(form).Value = 1;
                    ProgramUi.Button(form, "生成视频").PerformClick();
                });
                ProgramUi.Click(ui.Main, "delayVideoBtn");
                ui.Pump(() => ui.Said("视频拼合完成！"));

                Assert.Equal(new[] { "0001.jpg", "0002.jpg", "0003.jpg", "video.mp4" }, Directory.GetFiles(ui.OutDir).Select(Path.GetFileName).OrderBy(n => n));
                // Three checked points give three frames, 0001.jpg to 0003.jpg, and ffprobe must
                // report a duration of 3.000000 seconds for the video.
                Assert.Equal("3.000000", Probe(Path.Combine(ui.OutDir, "video.mp4"), "format=duration"));
            }
        }

        [Fact]
        public void ExportTheGridToExcel()
        {
            using (var shoot = new Shoot(6, 2))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                string path = Path.Combine(shoot.Dir, "grid.xls");
                // The handler types this path into the save dialog and confirms it when the export
                // opens the dialog.
                ui.WhenFileDialog(path);
                ProgramUi.Click(ui.Main, "exportToExcel");

                Assert.Contains("Excel导出成功！", ui.Messages);
                using (var file = File.OpenRead(path))
                {
                    ISheet sheet = WorkbookFactory.Create(file).GetSheetAt(0);
                    Assert.Equal("PanoramaCheck,PanoramaNumber,TemplateName,ExposureName,MontageState,ImageName,Pitch,Roll",
                        string.Join(",", sheet.GetRow(0).Cells.Select(c => c.StringCellValue)));
                    // Sheet row 0 holds the headers, so sheet row 2 is grid row 1.
                    IRow row = sheet.GetRow(2);
                    Assert.Equal(new[] { "是", ui.Rows[1].PanoramaNumber, "默认模板", "默认", "未执行" }, row.Cells.Take(5).Select(c => c.StringCellValue));
                    // Cell 6 is the Pitch column, written as a number rather than as text.
                    Assert.Equal(1.0, row.GetCell(6).NumericCellValue);
                }
            }
        }

        [Fact]
        public void StartupWarnsWhenTheLastDeleteDidNotFinish()
        {
            string ini = Path.Combine(Directory.GetCurrentDirectory(), "RunRecord.ini");
            // IsDel=1 marks a delete that never finished. The finally block removes the file so no
            // other test starts with it.
            File.WriteAllText(ini, "[DEL]\r\nIsDel=1\r\nDelType=1\r\n");
            try
            {
                using (var ui = new ProgramUi())
                {
                    ui.Start();
                    ui.Pump(() => ui.Messages.Count > 0);

                    Assert.Equal(new[] { "检测到上次删除相机数据异常,可能会影响到相机的正常使用,请接入相机重试删除操作!" }, ui.Messages);
                    // At startup the program writes IsDel back to 0 and clears DelType.
                    Assert.Equal(new[] { "[DEL]", "IsDel=0", "DelType=" }, File.ReadAllLines(ini));
                }
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Fact]
        public void TimerClosesTheCameraPopupProcess()
        {
            // A copy of /bin/sleep named "HERO4 Silver" in a unique temp folder gives a process
            // with that name. The argument 60 keeps it alive well past the 10 seconds that the
            // program's timer has to end it.
            string popup = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "HERO4 Silver");
            Directory.CreateDirectory(Path.GetDirectoryName(popup));
            File.Copy("/bin/sleep", popup);
            using (var process = Process.Start(popup, "60"))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Pump(() => process.HasExited, 10);
            }
            Directory.Delete(Path.GetDirectoryName(popup), true);
        }

        internal static string Probe(string file, string entries)
        {
            // The option nw=1:nk=1 drops section wrappers and keys, so the output is only the bare
            // value, such as 3.000000.
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries " + entries + " -of default=nw=1:nk=1 \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var p = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }
    }
}
