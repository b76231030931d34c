/*
 * 删除相机数据：ClientMainForm(Pro) 的删除按钮打开，paths 为各组照片目录，最后一项为全景信息目录。
 * 删除全部：删除照片目录下的所有文件夹，并用程序目录 Info 下的 INFO.TXT、CONT.TXT 覆盖信息目录中的 Info.txt、CONT.txt。
 * 只删除照片：保留视频，照片目录下的 JPG 删除；Info.txt 只留 V 行(CommonHelper.GetInfoPhoto)，
 * CONT.txt 头部随之修改(CommonHelper.EditCONT)。
 * 删除期间 RunRecord.ini 的 IsDel 为 1，删除中断时下次启动 MainForm 会提示重新删除。
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// Dialog over a list of directories: every entry but the last is a photo directory, and the
    /// last is the info directory, which is only rewritten, never deleted from.
    /// </summary>
    public class DeleteOptionForm : Form
    {
        private ArrayList paths;
        private RadioButton allRadio = new RadioButton();
        private RadioButton photoRadio = new RadioButton();

        public DeleteOptionForm(ArrayList paths)
        {
            this.paths = paths;
            Text = "删除相机数据";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 140);

            allRadio.Text = "删除全部数据(照片、视频、全景信息)";
            allRadio.Location = new Point(30, 20);
            allRadio.AutoSize = true;
            allRadio.Checked = true;
            photoRadio.Text = "只删除照片(保留视频)";
            photoRadio.Location = new Point(30, 50);
            photoRadio.AutoSize = true;
            Controls.Add(allRadio);
            Controls.Add(photoRadio);

            Button okBtn = new Button { Text = "删除", Location = new Point(60, 95), Size = new Size(75, 25) };
            Button cancelBtn = new Button { Text = "取消", Location = new Point(165, 95), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            okBtn.Click += new EventHandler(okBtn_Click);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            CancelButton = cancelBtn;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("删除后数据不能恢复，是否删除？", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }
            // paths must hold at least one entry, or this index throws.
            string infoPath = paths[paths.Count - 1].ToString();
            // The info format is checked only for photo-only deletion, because full deletion
            // replaces Info.txt with the template whatever it holds.
            if (photoRadio.Checked && !CommonHelper.CheckInfo(infoPath))
            {
                MessageBox.Show("全景信息文件格式不正确，不能删除！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The flag is set before anything is removed and cleared only after every step has
            // returned; an exception part-way leaves IsDel at 1. DelType 1 means everything, and 2
            // means photos only.
            RunRecordIni.IsDel = "1";
            RunRecordIni.DelType = allRadio.Checked ? "1" : "2";
            for (int i = 0; i < paths.Count - 1; i++)
            {
                string path = paths[i].ToString();
                // Empty entries in paths stand for photo directories that are absent and are
                // skipped.
                if (path == "")
                {
                    continue;
                }
                if (allRadio.Checked)
                {
                    // Removes each subdirectory with all its contents; files lying directly in the
                    // photo directory stay.
                    foreach (string dir in Directory.GetDirectories(path))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                else
                {
                    // Searches every subfolder for JPG files only, so other files, such as videos,
                    // are kept.
                    foreach (string file in Directory.GetFiles(path, "*.JPG", SearchOption.AllDirectories))
                    {
                        File.Delete(file);
                    }
                }
            }
            if (allRadio.Checked)
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory + "Info";
                // Overwrite is true, so the templates from the Info folder next to the program
                // replace the existing info files.
                File.Copy(baseDirectory + @"\INFO.TXT", infoPath + @"\Info.txt", true);
                File.Copy(baseDirectory + @"\CONT.TXT", infoPath + @"\CONT.txt", true);
            }
            else
            {
                int byteNum;
                int delPhotoNum;
                // Returns the lines to keep; byteNum and delPhotoNum come out of the same call and
                // are passed on to EditCONT.
                var lines = CommonHelper.GetInfoPhoto(infoPath, out byteNum, out delPhotoNum);
                // Every line, the last included, ends with CRLF, and the file is written in
                // GB2312.
                File.WriteAllText(infoPath + "\\Info.txt", string.Concat(lines.Select(l => l + "\r\n")), Encoding.GetEncoding("GB2312"));
                CommonHelper.EditCONT(infoPath, byteNum, delPhotoNum);
            }
            RunRecordIni.IsDel = "0";
            RunRecordIni.DelType = "";
            MessageBox.Show("相机数据已删除！", "提示信息");
            // Closes the dialog with OK only after all steps have run.
            DialogResult = DialogResult.OK;
        }
    }
}
