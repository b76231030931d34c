/*
 * Collects and checks the inputs for one panorama build: seven photo folders, a camera info
 * folder, an output folder, an output size and an optional ground-patch image with its size. A
 * timer polls removable and CD-ROM drives every few seconds. It fills empty path boxes by matching
 * each card's wifi MAC against the values read from the info card's CameraVersion.txt. The confirm
 * handler runs an ordered chain of checks, stopping at the first failure with a warning. On
 * success it copies the results into the public fields and closes, so the caller reads those
 * fields after the dialog closes, guarded by isSave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ValnoLio.Panorama.Business.Base.WindowsPortableDevice;
using ValnoLio.Panorama.DataEntity;
using ValnoLio.Frameworks.Logger;
using System.Management;
using System.Collections;
using ValnoLio.Frameworks.Configuration;
using System.Linq;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public partial class ClientMainFormPro : Form
    {
        /// <summary>
        /// The seven photo folders in box order one to seven; rebuilt on every confirm attempt that
        /// gets past the file checks.
        /// </summary>
        public List<string> photoArrayPaths;

        /// <summary>
        /// Per-photo lists from CommonHelper; assigned only on the duplicate-checking confirm
        /// branch, so it keeps its earlier value when the counting branch is taken.
        /// </summary>
        public List<string[]> cameraArrayPotosList;

        /// <summary>
        /// True only after a confirm passes every check; cancel resets it to false, so callers
        /// should test it before reading the other results.
        /// </summary>
        public Boolean isSave = false;

        /// <summary>
        /// Set to true whenever the drive poll fills a box. It selects the count-only branch on
        /// confirm for TE-SE-3/TEPCSE3 serials, and confirm clears it when no photo path contains
        /// "DCIM".
        /// </summary>
        public Boolean isDistinguish = false;

        /// <summary>
        /// The camera info folder, copied from its text box on a successful confirm.
        /// </summary>
        public string templatePath = "";

        public string outPath = "";

        /// <summary>
        /// The first line of CameraVersion.txt, set both by the drive poll and by confirm; the
        /// serial tests look for "TE-SE-3" or "TEPCSE3" inside it.
        /// </summary>
        public string sn = "";

        /// <summary>
        /// The output size from the numeric box, which the leave handler keeps even.
        /// </summary>
        public int panoramaSize = 0;

        public Hashtable sdHashTable = new Hashtable();

        /// <summary>
        /// Stays empty when the ground-patch checkbox is off; otherwise holds the checked PNG path.
        /// </summary>
        public string imagePath = "";

        /// <summary>
        /// The ground-patch size text in "WxH" form, taken from the combo; it is only updated when
        /// the checkbox is on.
        /// </summary>
        public string imageSize = "";

        #region 窗体验证

        public ClientMainFormPro()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Reads partitionName\MISC\version.txt. When the file has at least six lines and line
        /// index 5 contains "wifi mac", it returns the characters starting two past the first colon
        /// and ending before the line's last two characters. Any exception, such as a missing file,
        /// is swallowed and the result stays empty, so callers see an empty string for cards
        /// without that file.
        /// </summary>
        private string GetWifiMac(string partitionName)
        {
            string wifiMac = "";
            try
            {
                IList<string> versionInfoArray = CommonHelper.GetInfoText(partitionName + @"\MISC\version.txt");
                if (versionInfoArray.Count > 5 && versionInfoArray[5].Contains("wifi mac"))
                {
                    int index = versionInfoArray[5].IndexOf(":");
                    // The start is index+2 and the length is Length-index-4, so the end falls at
                    // Length-2. For a 20-character line with the colon at 8, this takes characters
                    // 10 to 17.
                    wifiMac = versionInfoArray[5].Substring(index + 2, versionInfoArray[5].Length - index - 4);
                }
            }
            catch (Exception)
            {
            }
            return wifiMac;
        }

        /// <summary>
        /// Each browse handler for the seven photo boxes, the info box and the output box works the
        /// same way: the chosen folder replaces the box text only on OK, and cancelling leaves the
        /// text unchanged.
        /// </summary>
        private void choosePhotoPathBtn1_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText1.Text = folderName;
            }
        }

        private void choosePhotoPathBtn2_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText2.Text = folderName;
            }
        }

        private void choosePhotoPathBtn3_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText3.Text = folderName;
            }
        }

        private void choosePhotoPathBtn4_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText4.Text = folderName;
            }
        }

        private void choosePhotoPathBtn5_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText5.Text = folderName;
            }
        }

        private void choosePhotoPathBtn6_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText6.Text = folderName;
            }
        }

        private void choosePhotoInfoPathBtn_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoInfoPathText.Text = folderName;
            }
        }

        private void choosePhotoOutPathBtn_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoOutPath.Text = folderName;
            }
        }

        /// <summary>
        /// Confirm handler. Each check runs only if all earlier ones passed, and each failure
        /// leaves the dialog open with the fields untouched. Photo, info and output boxes must be
        /// non-empty. The output path must have no Chinese, must be at least three characters, must
        /// have no parentheses and must not already contain an Out folder. The info folder must
        /// hold Info.txt, CameraVersion.txt and Template\MinPTGuiTemplate.pts.
        /// </summary>
        private void uploadBtn_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(photoPathText1.Text) || string.IsNullOrEmpty(photoPathText2.Text) ||
                       string.IsNullOrEmpty(photoPathText3.Text) || string.IsNullOrEmpty(photoPathText4.Text) || string.IsNullOrEmpty(photoPathText5.Text) || string.IsNullOrEmpty(photoPathText6.Text) || string.IsNullOrEmpty(photoPathText7.Text))
            {
                MessageBox.Show("请选择六组全景照片路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (string.IsNullOrEmpty(photoInfoPathText.Text))
            {
                MessageBox.Show("请选择全景信息路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (string.IsNullOrEmpty(photoOutPath.Text))
            {
                MessageBox.Show("请选择全景输出路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (CommonHelper.HasChinese(photoOutPath.Text))
            {
                MessageBox.Show("全景输出位置不允许包含中文路径!请重新选择!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (photoOutPath.Text.Length < 3)
            {
                // Three characters is the shortest drive root such as D:\, so anything shorter is
                // rejected before the Out folder test builds a path from it.
                MessageBox.Show("请添写正确的输出路径,例如D:\\", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (photoOutPath.Text.IndexOf("(") > -1 || photoOutPath.Text.IndexOf(")") > -1)
            {
                MessageBox.Show("全景输出路径不能包含( )等特殊符号!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (Directory.Exists(photoOutPath.Text + "\\Out"))
            {
                MessageBox.Show("全景输出路径下已存在Out输出路径，请重新选择输出目录或删除Out文件夹!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (!System.IO.File.Exists(photoInfoPathText.Text + @"\Info.txt"))
            {
                MessageBox.Show("选择的全景信息路径不存在全景信息文件!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (!System.IO.File.Exists(photoInfoPathText.Text + @"\CameraVersion.txt"))
            {
                MessageBox.Show("选择的全景信息路径不存在相机信息文件!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            else if (!System.IO.File.Exists(photoInfoPathText.Text + @"\Template\MinPTGuiTemplate.pts"))
            {
                MessageBox.Show("选择的全景信息路径不存在模板信息!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // The ground-patch file is checked only when the box is ticked. When it is
                // unticked, imagePath is cleared, so an empty imagePath tells the caller to skip
                // patching.
                if (checkBox1.Checked)
                {
                    //检测补地图是否正确
                    if (!System.IO.File.Exists(imagePathText.Text))
                    {
                        MessageBox.Show("补地图片不存在!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    this.imagePath = imagePathText.Text;
                    this.imageSize = PremiumSizeCmb.Text;
                }
                else
                {
                    this.imagePath = "";
                }

                string myphotoInfoPath = photoInfoPathText.Text + @"\Info.txt";
                IList<string> photoinfoArray = CommonHelper.GetInfoText(myphotoInfoPath);
                // Info.txt lines are filtered by GetRealInfoText; the photo count below must equal
                // this filtered count, not the raw line count.
                IList<string> photoRealinfoArray = CommonHelper.GetRealInfoText(photoinfoArray);

                string mycameraVersionPath = photoInfoPathText.Text + @"\CameraVersion.txt";
                IList<string> cameraInfoArray = CommonHelper.GetInfoText(mycameraVersionPath);
                // Reading index 0 assumes CameraVersion.txt has at least one line; an empty file
                // throws here.
                sn = cameraInfoArray[0];
                photoArrayPaths = new List<string>();
                photoArrayPaths.Add(photoPathText1.Text);
                photoArrayPaths.Add(photoPathText2.Text);
                photoArrayPaths.Add(photoPathText3.Text);
                photoArrayPaths.Add(photoPathText4.Text);
                photoArrayPaths.Add(photoPathText5.Text);
                photoArrayPaths.Add(photoPathText6.Text);
                photoArrayPaths.Add(photoPathText7.Text);

                // The count-only branch applies when the serial contains either marker and the
                // boxes were filled by the drive poll. Photo folders typed or browsed by hand go
                // through the duplicate and per-photo list branch instead.
                if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1) && this.isDistinguish == true)
                {
                    // This overload returns -1 when the folders hold differing photo counts;
                    // otherwise it returns the shared count.
                    int photosCount = CommonHelper.GetCameraPhotosList(photoArrayPaths);
                    if (photosCount == -1)
                    {
                        MessageBox.Show("上传全景图片文件内图片数量不一致，请核实", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (photoRealinfoArray.Count != photosCount)
                    {
                        MessageBox.Show("全景图片个数与坐标信息个数不一致，请核对", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    // Distinct keeps the first copy of each path in order, so the sequences differ
                    // exactly when a path repeats. For example, {A,B,A} becomes {A,B} and fails.
                    var dintinctItems = photoArrayPaths.Distinct();
                    if (!photoArrayPaths.SequenceEqual(dintinctItems))
                    {
                        MessageBox.Show("请保证选择的不同七组全景照片路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // A null result aborts without a message from this handler; the dialog simply
                    // stays open.
                    cameraArrayPotosList = CommonHelper.GetCameraPhotosList(photoArrayPaths, myphotoInfoPath, sn);

                    if (cameraArrayPotosList == null)
                    {
                        return;
                    }

                    int photosCount = cameraArrayPotosList.Count;

                    if (photoRealinfoArray.Count != photosCount)
                    {
                        MessageBox.Show("全景图片个数与坐标信息个数不一致，请核对", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // isDistinguish is only ever cleared here, never set, so an auto-filled state
                    // survives unless no path contains "DCIM".
                    if (!CheckDistinguish())
                    {
                        isDistinguish = false;
                    }
                }

                // The leave handler has already rounded this value to even, but only if focus left
                // the box; Convert.ToInt32 takes the value as it stands.
                this.panoramaSize = Convert.ToInt32(numericUpDown1.Value);

                this.isSave = true;
                this.templatePath = photoInfoPathText.Text;
                this.outPath = photoOutPath.Text;
                // Fields are assigned before Close so the caller sees them once ShowDialog
                // returns.
                this.Close();
            }
        }

        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            isSave = false;
            this.Close();
        }

        #endregion

        /// <summary>
        /// Returns true when any photo path contains "DCIM" anywhere. The test is case-sensitive,
        /// so "dcim" does not count.
        /// </summary>
        private Boolean CheckDistinguish()
        {
            foreach (string path in photoArrayPaths)
            {
                if (path.Contains("DCIM"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts drive polling, fills the ground-patch sizes at scale 1, then loads DefaultSize
        /// from configuration. It calls the leave handler so the value is made even and the label
        /// and patch sizes are rescaled to match.
        /// </summary>
        private void ClientMainForm_Load(object sender, EventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            this.timer1.Start();
            this.refreshPremium(1);
            numericUpDown1.Value = Convert.ToInt32(AppOperatorFace.Instance.GetValue("DefaultSize"));
            numericUpDown1_Leave(sender, e);
        }

        /// <summary>
        /// Rebuilds the ground-patch combo from the comma-separated "WxH" entries in PremiumSize.
        /// Both sides are multiplied by scale and rounded with Convert.ToInt32, which rounds halves
        /// to even. For example, at scale 0.5 an entry "1000x500" becomes "500x250", and 2.5 would
        /// round to 2.
        /// </summary>
        private void refreshPremium(double scale)
        {
            // The combo is cleared first so repeated rescaling replaces the entries instead of
            // appending to them.
            this.PremiumSizeCmb.Items.Clear();
            String premiumArray = AppOperatorFace.Instance.GetValue("PremiumSize");
            String[] premiumSizeArray = premiumArray.Split(Convert.ToChar(","));
            foreach (String premiumSize in premiumSizeArray)
            {
                Double width = Convert.ToDouble(premiumSize.Substring(0, premiumSize.IndexOf("x")));
                Double height = Convert.ToDouble(premiumSize.Substring(premiumSize.IndexOf("x") + 1, premiumSize.Length - premiumSize.IndexOf("x") - 1));
                this.PremiumSizeCmb.Items.Add(Convert.ToInt32(width * scale) + "x" + Convert.ToInt32(height * scale));
            }
            // DefaultPremium is scaled by the same factor as the list, so it tracks the entries
            // when the output size changes.
            String defaultPremium = AppOperatorFace.Instance.GetValue("DefaultPremium");
            Double defaultWidth = Convert.ToDouble(defaultPremium.Substring(0, defaultPremium.IndexOf("x")));
            Double defaultHeight = Convert.ToDouble(defaultPremium.Substring(defaultPremium.IndexOf("x") + 1, defaultPremium.Length - defaultPremium.IndexOf("x") - 1));
            this.PremiumSizeCmb.Text = Convert.ToInt32(defaultWidth * scale) + "x" + Convert.ToInt32(defaultHeight * scale);
        }

        /// <summary>
        /// Opens DeleteOptionForm with the seven photo paths followed by the info path, in that
        /// order. The guard tests boxes one to seven and the info box for non-empty text.
        /// </summary>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            if (photoPathText1.Text != "" && photoPathText2.Text != ""
                && photoPathText3.Text != "" && photoPathText4.Text != ""
                && photoPathText5.Text != "" && photoPathText6.Text != "" && photoPathText7.Text != "" && photoInfoPathText.Text != "")
            {
                ArrayList list = new ArrayList();
                list.Add(photoPathText1.Text);
                list.Add(photoPathText2.Text);
                list.Add(photoPathText3.Text);
                list.Add(photoPathText4.Text);
                list.Add(photoPathText5.Text);
                list.Add(photoPathText6.Text);
                list.Add(photoPathText7.Text);
                list.Add(photoInfoPathText.Text);

                DeleteOptionForm foption = new DeleteOptionForm(list);
                foption.ShowDialog();
            }
            else
            {
                MessageBox.Show("请选择照片及信息路径！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Deletes every subfolder of path recursively; files sitting directly in path are kept. A
        /// missing path only shows a warning.
        /// </summary>
        private void deletePhoto(string path)
        {
            if (Directory.Exists(path) == true)//判断文件夹是否存在
            {
                DirectoryInfo dire = new DirectoryInfo(path);//获取文件夹信息
                foreach (DirectoryInfo d in dire.GetDirectories())
                {
                    Directory.Delete(d.FullName, true);//删除文件
                }
            }
            else
            {
                MessageBox.Show(path + ",该路径不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Overwrites INFO.TXT and CONT.TXT in path with copies from the Info folder under the
        /// application base directory. A missing target path only shows a warning.
        /// </summary>
        private void deleteInfo(string path)
        {
            if (Directory.Exists(path) == true)//判断文件夹是否存在
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory + "Info";
                File.Copy(baseDirectory + @"\INFO.TXT", path + @"\INFO.TXT", true);
                File.Copy(baseDirectory + @"\CONT.TXT", path + @"\CONT.TXT", true);
            }
            else
            {
                MessageBox.Show(path + ",该路径不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs every 3000 ms on the UI thread and does nothing once all seven photo boxes are
        /// filled. The hashtable is empty until a card holding CameraVersion.txt has been found. So
        /// camera cards are usually matched on a later tick than the info card, even when all cards
        /// are already inserted.
        /// </summary>
        private void messageTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (photoPathText1.Text == "" || photoPathText2.Text == ""
                || photoPathText3.Text == "" || photoPathText4.Text == ""
                || photoPathText5.Text == "" || photoPathText6.Text == "" || photoPathText7.Text == "")
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    if (drives != null && drives.Length > 0)
                    {
                        foreach (DriveInfo drive in drives)
                        {
                            // Only removable and CD-ROM drives are considered, compared by the
                            // enum's name; fixed disks are never scanned.
                            if (drive.DriveType.ToString() != "Removable" && drive.DriveType.ToString() != "CDRom")
                            {
                                continue;
                            }
                            string name = drive.Name;
                            // A drive fills at most one box: the first sd key whose value equals
                            // its wifi MAC wins. A box that already has text is never overwritten,
                            // so manual choices survive polling.
                            if (sdHashTable["sd1"] != null && this.GetWifiMac(name) == sdHashTable["sd1"].ToString())
                            {
                                if (photoPathText1.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText1.Text = name;
                                }
                            }
                            else if (sdHashTable["sd2"] != null && this.GetWifiMac(name) == sdHashTable["sd2"].ToString())
                            {
                                if (photoPathText2.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText2.Text = name;
                                }
                            }
                            else if (sdHashTable["sd3"] != null && this.GetWifiMac(name) == sdHashTable["sd3"].ToString())
                            {
                                if (photoPathText3.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText3.Text = name;
                                }
                            }
                            else if (sdHashTable["sd4"] != null && this.GetWifiMac(name) == sdHashTable["sd4"].ToString())
                            {
                                if (photoPathText4.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText4.Text = name;
                                }
                            }
                            else if (sdHashTable["sd5"] != null && this.GetWifiMac(name) == sdHashTable["sd5"].ToString())
                            {
                                if (photoPathText5.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText5.Text = name;
                                }
                            }
                            else if (sdHashTable["sd6"] != null && this.GetWifiMac(name) == sdHashTable["sd6"].ToString())
                            {
                                if (photoPathText6.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText6.Text = name;
                                }
                            }
                            else if (sdHashTable["sd7"] != null && this.GetWifiMac(name) == sdHashTable["sd7"].ToString())
                            {
                                if (photoPathText7.Text == "")
                                {
                                    this.isDistinguish = true;
                                    photoPathText7.Text = name;
                                }
                            }
                            else if (System.IO.File.Exists(name + @"\CameraVersion.txt"))
                            {
                                if (photoInfoPathText.Text == "")
                                {
                                    string mycameraVersionPath = name + @"\CameraVersion.txt";
                                    IList<string> cameraInfoArray = CommonHelper.GetInfoText(mycameraVersionPath);
                                    // The table is replaced rather than updated. CameraVersion.txt
                                    // must have at least eight lines; fewer makes a read throw,
                                    // which the outer catch swallows for this tick, leaving the
                                    // info box empty so the card is read again on a later tick.
                                    Hashtable table = new Hashtable();
                                    table.Add("sd1", cameraInfoArray[1]);
                                    table.Add("sd2", cameraInfoArray[2]);
                                    table.Add("sd3", cameraInfoArray[3]);
                                    table.Add("sd4", cameraInfoArray[4]);
                                    table.Add("sd5", cameraInfoArray[5]);
                                    table.Add("sd6", cameraInfoArray[6]);
                                    table.Add("sd7", cameraInfoArray[7]);
                                    sn = cameraInfoArray[0];
                                    this.sdHashTable = table;
                                    this.isDistinguish = true;
                                    this.photoInfoPathText.Text = name;

                                    // The delete button is revealed once, and only when
                                    // CommonHelper.Is7CameraModel accepts the serial.
                                    if (!this.deleteBtn.Visible)
                                    {
                                        if (CommonHelper.Is7CameraModel(sn))
                                        {
                                            this.deleteBtn.Visible = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // For these serials, empty boxes one to six are filled from
                    // WpdCommon.CheckPhoto, given each stored sd value. This happens even when the
                    // matching drive letter was not found above.
                    if (sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1)
                    {
                        if (sdHashTable["sd1"] != null && photoPathText1.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText1.Text = WpdCommon.CheckPhoto(sdHashTable["sd1"].ToString());
                        }

                        if (sdHashTable["sd2"] != null && photoPathText2.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText2.Text = WpdCommon.CheckPhoto(sdHashTable["sd2"].ToString());
                        }

                        if (sdHashTable["sd3"] != null && photoPathText3.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText3.Text = WpdCommon.CheckPhoto(sdHashTable["sd3"].ToString());
                        }

                        if (sdHashTable["sd4"] != null && photoPathText4.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText4.Text = WpdCommon.CheckPhoto(sdHashTable["sd4"].ToString());
                        }
                        if (sdHashTable["sd5"] != null && photoPathText5.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText5.Text = WpdCommon.CheckPhoto(sdHashTable["sd5"].ToString());
                        }
                        if (sdHashTable["sd6"] != null && photoPathText6.Text == "")
                        {
                            this.isDistinguish = true;
                            photoPathText6.Text = WpdCommon.CheckPhoto(sdHashTable["sd6"].ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only .png files can be picked. The path box is read-only in the designer, so this dialog
        /// is the only way to set it.
        /// </summary>
        private void imagePathBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "图片文件|*.png";
            dialog.RestoreDirectory = true;
            dialog.FilterIndex = 1;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                imagePathText.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// The group box holds both the image path and the patch size combo; disabling it blocks
        /// both together.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.groupBox1.Enabled = true;
            }
            else
            {
                this.groupBox1.Enabled = false;
            }
        }

        /// <summary>
        /// Truncates to even and shows half the value as the second dimension. For example, 8193
        /// becomes 8192 and the label shows 4096. The patch sizes are then rescaled by value/8192,
        /// so 4096 gives scale 0.5. The division runs in decimal before conversion to double.
        /// </summary>
        private void numericUpDown1_Leave(object sender, EventArgs e)
        {
            this.numericUpDown1.Value = (Convert.ToInt32(this.numericUpDown1.Value) / 2) * 2;
            this.labelSize.Text = (Convert.ToString(this.numericUpDown1.Value / 2));
            this.refreshPremium(Convert.ToDouble(this.numericUpDown1.Value / 8192));
        }

        private void choosePhotoPathBtn7_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择照片目录";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string folderName = dialog.SelectedPath;
                photoPathText7.Text = folderName;
            }
        }
    }
}
