/*
 * 曝光调整：为网格新增一个曝光方案。打开时读出本行模板(ptsPath)中的曝光优化参数作为初值，
 * 确定后把方案名称和参数放入 planName / tempParamEntity，MainForm 将其插入曝光方案列表。
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder.TempAdjust
{
    public class ExposureAdjust : Form
    {
        /// <summary>
        /// planName and tempParamEntity are set only when OK passes both name checks, so the caller
        /// should read them only after the dialog returns OK; on Cancel they stay empty and null.
        /// </summary>
        public string planName = "";
        public TempParamEntity tempParamEntity;

        /// <summary>
        /// The plans already in the grid, used here only to reject a name already taken.
        /// </summary>
        private BindingList<ExposurePlan> exposures;
        private TextBox nameText = new TextBox();
        private ComboBox vignettingCmb = new ComboBox();
        private ComboBox exposureCmb = new ComboBox();
        private ComboBox wbCmb = new ComboBox();
        private ComboBox flareCmb = new ComboBox();
        private ComboBox cameraCurveCmb = new ComboBox();
        private CheckBox correctionCheck = new CheckBox();

        /// <param name="ptsPath">本行模板文件</param>
        /// <param name="photos">本行照片</param>
        /// <param name="exposures">已有的曝光方案</param>
        public ExposureAdjust(string ptsPath, string[] photos, BindingList<ExposurePlan> exposures)
        {
            this.exposures = exposures;
            Text = "曝光调整";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(330, 300);

            // A missing template gives no lines, so each mode combo falls back to "0" and the
            // correction box stays clear.
            string[] lines = File.Exists(ptsPath) ? File.ReadAllLines(ptsPath) : new string[0];
            AddRow(0, "方案名称：", nameText);
            AddMode(1, "暗角：", vignettingCmb, lines, "#-pmoptvignettingmode");
            AddMode(2, "曝光：", exposureCmb, lines, "#-pmoptexposuremode");
            AddMode(3, "白平衡：", wbCmb, lines, "#-pmoptwbmode");
            AddMode(4, "眩光：", flareCmb, lines, "#-pmoptflaremode");
            AddMode(5, "相机曲线：", cameraCurveCmb, lines, "#-pmoptcameracurvemode");
            correctionCheck.Text = "曝光校正";
            // Only the exact value "1" checks the box; an absent line or any other value leaves it
            // clear.
            correctionCheck.Checked = ReadValue(lines, "#-exposurecorrection") == "1";
            AddRow(6, "", correctionCheck);

            Button okBtn = new Button { Text = "确定", Location = new Point(80, 260), Size = new Size(75, 25) };
            // Cancel closes the dialog through its DialogResult alone, with no handler, so nothing
            // is written to planName or tempParamEntity.
            Button cancelBtn = new Button { Text = "取消", Location = new Point(180, 260), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            okBtn.Click += new EventHandler(okBtn_Click);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
        }

        /// <summary>
        /// Row n puts its label at y = 23 + 33n and its control at y = 20 + 33n; e.g. row 6, the
        /// check box, sits at y 218, clear of the buttons at 260.
        /// </summary>
        private void AddRow(int row, string caption, Control control)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(20, 23 + row * 33), AutoSize = true });
            control.Location = new Point(110, 20 + row * 33);
            control.Width = 190;
            Controls.Add(control);
        }

        private void AddMode(int row, string caption, ComboBox cmb, string[] lines, string key)
        {
            // The list offers "0", "1" and "2", but the text below is set straight from the
            // template, so another value still shows and is passed on as it reads.
            cmb.Items.AddRange(new object[] { "0", "1", "2" });
            string value = ReadValue(lines, key);
            cmb.Text = value == "" ? "0" : value;
            AddRow(row, caption, cmb);
        }

        /// <summary>
        /// 模板中 "key 值" 行的值，没有该行时为空
        /// </summary>
        private static string ReadValue(string[] lines, string key)
        {
            // The key must be followed by a space, so "#-pmoptwbmode 1" matches key
            // "#-pmoptwbmode" but a longer key with that prefix does not; the first matching line
            // wins and Substring plus Trim yields "1".
            string line = lines.FirstOrDefault(l => l.StartsWith(key + " "));
            return line == null ? "" : line.Substring(key.Length).Trim();
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            string name = nameText.Text.Trim();
            if (name == "")
            {
                MessageBox.Show("请输入方案名称！", "系统提示");
                return;
            }
            // Names are compared exactly and case-sensitively after trimming.
            if (exposures.Any(p => p.ExposureName == name))
            {
                MessageBox.Show("方案名称已存在！", "系统提示");
                return;
            }
            planName = name;
            tempParamEntity = new TempParamEntity()
            {
                Pmoptvignettingmode = vignettingCmb.Text,
                Pmoptexposuremode = exposureCmb.Text,
                Pmoptwbmode = wbCmb.Text,
                Pmoptflaremode = flareCmb.Text,
                Pmoptcameracurvemode = cameraCurveCmb.Text,
                Exposurecorrection = correctionCheck.Checked
            };
            // Setting DialogResult closes the modal dialog; the early returns above leave it open
            // so the name can be corrected.
            DialogResult = DialogResult.OK;
        }
    }
}
