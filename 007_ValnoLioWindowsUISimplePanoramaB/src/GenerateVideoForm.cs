/*
 * 生成延时视频：把输出目录中按 0001.jpg… 命名的全景图按所选帧率经 ffmpegOperation 编码为
 * video.mp4；有背景音乐时先编码为 video_s.mp4，再把音乐裁剪或循环到视频长度后合成 video.mp4。
 * 成功时 DialogResult 为 OK。
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class GenerateVideoForm : Form
    {
        /// <summary>
        /// Settings from DelayVideoForm, kept for the encode that runs on the background thread.
        /// </summary>
        private int resolution;
        private CodeType codeType;
        private int bitRate;
        private string audioPath;
        private string outPath;

        private NumericUpDown fpsNum = new NumericUpDown();
        private Button startBtn = new Button();
        private Label stateLabel = new Label();

        public GenerateVideoForm(int resolution, CodeType codeType, int bitRate, string audioPath, string outPath)
        {
            this.resolution = resolution;
            this.codeType = codeType;
            this.bitRate = bitRate;
            this.audioPath = audioPath;
            // The paths ffmpegOperation finds here go into ffmpeg's audio list, which takes no
            // backslash path off Windows.
            this.outPath = outPath.Replace('\\', Path.DirectorySeparatorChar);

            Text = "生成视频";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 130);

            // The frame count is taken once, when the form opens; it counts names matching
            // ????.jpg, such as 0001.jpg.
            Controls.Add(new Label { Text = "全景图：" + Directory.GetFiles(outPath, "????.jpg").Length + " 张", Location = new Point(20, 15), AutoSize = true });
            Controls.Add(new Label { Text = "帧率：", Location = new Point(20, 48), AutoSize = true });
            fpsNum.Location = new Point(80, 45);
            fpsNum.Minimum = 1;
            fpsNum.Maximum = 60;
            fpsNum.Value = 25;
            Controls.Add(fpsNum);
            startBtn.Text = "生成视频";
            startBtn.Location = new Point(210, 43);
            startBtn.Size = new Size(85, 25);
            startBtn.Click += new EventHandler(startBtn_Click);
            Controls.Add(startBtn);
            stateLabel.Location = new Point(20, 90);
            stateLabel.AutoSize = true;
            Controls.Add(stateLabel);
        }

        private void startBtn_Click(object sender, EventArgs e)
        {
            // The controls stay disabled for the rest of the dialog's life; the dialog closes when
            // the encoding thread ends.
            startBtn.Enabled = false;
            fpsNum.Enabled = false;
            stateLabel.Text = "正在生成视频，请稍候…";
            // fps is read on the UI thread before the worker starts, because the worker must not
            // touch controls.
            double fps = Convert.ToDouble(fpsNum.Value);
            Thread thread = new Thread(() =>
            {
                bool isOk = Generate(fps);
                // BeginInvoke moves back to the UI thread, where setting DialogResult closes the
                // modal form: OK on success, Cancel otherwise.
                BeginInvoke(new Action(() => { DialogResult = isOk ? DialogResult.OK : DialogResult.Cancel; }));
            });
            // As a background thread it does not keep the process alive once the application
            // exits.
            thread.IsBackground = true;
            thread.Start();
        }

        private bool Generate(double fps)
        {
            // An empty path means no music; isAudio tells StitchVideo which output file to write.
            bool isAudio = audioPath != "";
            if (!ffmpegOperation.StitchVideo(outPath, resolution, fps, codeType, bitRate, isAudio))
            {
                return false;
            }
            if (isAudio)
            {
                // Rounded up to whole seconds: 101 frames at 25 fps is 4.04 s, which gives 5, so
                // the music covers the last frame.
                int videoLength = Convert.ToInt32(Math.Ceiling(Directory.GetFiles(outPath, "????.jpg").Length / fps));
                // JoinAudio's result is not checked; only the final merge decides whether this
                // returns true.
                ffmpegOperation.JoinAudio(audioPath, videoLength, outPath);
                return ffmpegOperation.SyntheticAudioAndVideo(outPath);
            }
            return true;
        }
    }
}
