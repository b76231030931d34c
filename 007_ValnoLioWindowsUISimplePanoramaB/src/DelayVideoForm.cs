/*
 * 延时视频设置：视频分辨率(宽，高为其一半)、码率类型与码率、背景音乐(可不选)、参考间隔(每隔几个点
 * 取一次已拼合点的曝光参数用于后面的点)。确定后 MainForm 以 0001.jpg… 的名称拼合各点，再由
 * GenerateVideoForm 生成视频。
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// Modal settings dialog. Its public fields keep their defaults (0, Dynamic, empty) until OK is
    /// pressed with valid input, so callers read them only after DialogResult.OK.
    /// </summary>
    public class DelayVideoForm : Form
    {
        /// <summary>
        /// Video width in pixels, one of the listed values from 1280 to 4096.
        /// </summary>
        public int resolution = 0;
        public CodeType codeType = CodeType.Dynamic;
        /// <summary>
        /// Bit rate in K, limited by the spinner to 100 to 100000; it is used only when the code
        /// type is Fixed.
        /// </summary>
        public int bitRate = 0;
        /// <summary>
        /// An empty string means no background music.
        /// </summary>
        public string audioPath = "";
        /// <summary>
        /// Interval in points, limited to 1 to 10000; the default is 10.
        /// </summary>
        public int consultInterval = 0;

        private ComboBox resolutionCmb = new ComboBox();
        private ComboBox codeTypeCmb = new ComboBox();
        private NumericUpDown bitRateNum = new NumericUpDown();
        private TextBox audioPathText = new TextBox();
        private NumericUpDown intervalNum = new NumericUpDown();

        public DelayVideoForm()
        {
            Text = "延时视频";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 240);

            resolutionCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            resolutionCmb.Items.AddRange(new object[] { "1280", "1920", "2560", "3840", "4096" });
            // Index 1 makes 1920 the default width.
            resolutionCmb.SelectedIndex = 1;
            AddRow(0, "视频分辨率：", resolutionCmb);
            codeTypeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            codeTypeCmb.Items.AddRange(new object[] { "动态码率", "固定码率" });
            codeTypeCmb.SelectedIndex = 0;
            AddRow(1, "码率类型：", codeTypeCmb);
            bitRateNum.Minimum = 100;
            bitRateNum.Maximum = 100000;
            bitRateNum.Value = 8000;
            AddRow(2, "码率(K)：", bitRateNum);
            AddRow(3, "背景音乐：", audioPathText);
            // The browse button sits on row 3's line (y 20 + 99 = 119), just right of the text
            // box, which spans x 110 to 320.
            Button audioBtn = new Button { Text = "浏览", Location = new Point(330, 20 + 3 * 33), Size = new Size(60, 23) };
            audioBtn.Click += new EventHandler(audioBtn_Click);
            Controls.Add(audioBtn);
            intervalNum.Minimum = 1;
            intervalNum.Maximum = 10000;
            intervalNum.Value = 10;
            AddRow(4, "参考间隔：", intervalNum);

            Button okBtn = new Button { Text = "确定", Location = new Point(120, 200), Size = new Size(75, 25) };
            Button cancelBtn = new Button { Text = "取消", Location = new Point(225, 200), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            okBtn.Click += new EventHandler(okBtn_Click);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
        }

        /// <summary>
        /// Each row is 33 pixels below the last. The caption goes at x 20, 3 pixels lower so its
        /// text lines up, and the control goes at x 110 with width 210; for example, row 2 puts the
        /// control at y 86 and the label at y 89.
        /// </summary>
        private void AddRow(int row, string caption, Control control)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(20, 23 + row * 33), AutoSize = true });
            control.Location = new Point(110, 20 + row * 33);
            control.Width = 210;
            Controls.Add(control);
        }

        private void audioBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog opf = new OpenFileDialog();
            opf.Filter = "音频文件|*.mp3;*.wav;*.aac;*.m4a";
            opf.RestoreDirectory = true;
            if (opf.ShowDialog() == DialogResult.OK)
            {
                audioPathText.Text = opf.FileName;
            }
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // An empty path skips the check. A typed path to a missing file keeps the dialog open
            // and leaves every field unchanged.
            if (audioPathText.Text != "" && !File.Exists(audioPathText.Text))
            {
                MessageBox.Show("背景音乐文件不存在!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The combo is a DropDownList, so its text is always one of the listed numbers and the
            // conversion cannot fail.
            resolution = Convert.ToInt32(resolutionCmb.Text);
            codeType = codeTypeCmb.SelectedIndex == 0 ? CodeType.Dynamic : CodeType.Fixed;
            bitRate = Convert.ToInt32(bitRateNum.Value);
            audioPath = audioPathText.Text;
            consultInterval = Convert.ToInt32(intervalNum.Value);
            // Setting DialogResult closes the modal dialog; the cancel button carries Cancel by
            // itself and changes no field.
            DialogResult = DialogResult.OK;
        }
    }
}
