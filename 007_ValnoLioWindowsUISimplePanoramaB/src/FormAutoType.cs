/*
 * 选择相机型号：MainForm 启动前以模式窗口打开。确定后 sn 为所选(或输入)的型号；关闭窗口时 sn 为空，
 * MainForm 随即退出程序。PD1210 / TP0521 (TE720 Pro) 使用七镜头的加载窗口，其他型号使用六镜头的。
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class FormAutoType : Form
    {
        /// <summary>
        /// Filled only by the OK button; closing the window leaves it empty.
        /// </summary>
        public string sn = "";

        private ComboBox typeCmb = new ComboBox();

        public FormAutoType()
        {
            Text = "选择相机型号";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 110);

            Controls.Add(new Label { Text = "相机型号：", Location = new Point(20, 23), AutoSize = true });
            typeCmb.Location = new Point(100, 20);
            typeCmb.Width = 170;
            // The combo keeps the default editable style, so a model not in the list can be typed
            // in.
            typeCmb.Items.AddRange(new object[] { "TE-SE-3", "TEPCSE3", "TEPCJ", "PD1210", "TP0521" });
            typeCmb.SelectedIndex = 0;
            Controls.Add(typeCmb);

            Button okBtn = new Button { Text = "确定", Location = new Point(110, 65), Size = new Size(75, 25) };
            okBtn.Click += new EventHandler(okBtn_Click);
            Controls.Add(okBtn);
            // Enter presses OK; there is no cancel button, only the window's close box.
            AcceptButton = okBtn;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Assigned before the check, so a blank entry leaves sn empty and the dialog open.
            sn = typeCmb.Text.Trim();
            if (sn == "")
            {
                MessageBox.Show("请选择相机型号！", "系统提示");
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
