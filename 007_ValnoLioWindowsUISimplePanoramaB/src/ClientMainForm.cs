/*
 * Collects and checks everything a panorama build needs: six photo folders, an info folder, an
 * output folder, an output size, and an optional ground-patch image with its size. The user can
 * fill the paths through folder dialogs. A timer started on load also scans removable drives on
 * each tick and fills empty slots itself, matching each card's identifier against the list read
 * from a drive's CameraVersion.txt. The OK handler runs a fixed chain of checks and reads the
 * model and counts from the info folder. Only on full success does it store the results in public
 * fields, set isSave and close. Cancel closes with isSave false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ValnoLio.Frameworks.Logger;
using System.IO;
using ValnoLio.Frameworks.Configuration;
using ValnoLio.Panorama.Business.Base.WindowsPortableDevice;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public partial class ClientMainForm : Form
    {

        /// <summary>
        /// Holds the six photo paths in slot order 1 to 6. It is rebuilt on each OK attempt that
        /// passes the early checks, and CheckDistinguish scans it.
        /// </summary>
        public List<String> photoArrayPaths;
        /// <summary>
        /// Filled only on the OK branch whose model string does not contain either of the two
        /// marker strings. Its Count must equal the number of entries kept from Info.txt.
        /// </summary>
        public List<String[]> cameraArrayPotosList;

        //是否保存
        public bool isSave = false;

        //是否自动识别SD卡
        public bool isDistinguish = false;

        //模板路径
        public string templatePath = "";
        //输出路径
        public string outPath = "";
        //相机型号
        public string sn = "";

        //全景图片的大小
        public int panoramaSize = 0;

        //用于记录sd卡
        public Hashtable sdHashTable = new Hashtable();

        //补地图片路径
        public string imagePath = "";

        //补地尺寸
        public string imageSize = "";

        public ClientMainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the sixth line of MISC\version.txt under the given drive root. If that line
        /// contains "wifi mac", it returns the text starting two characters after the first colon
        /// and stopping two characters before the end. Any read or substring failure is caught and
        /// yields an empty result.
        /// </summary>
        private string GetWifiMac(string partitionName)
        {
            string wifiMac = "";
            try
            {
                IList<string> strArrayVersion = CommonHelper.GetInfoText(partitionName + @"\MISC\version.txt");
                if (strArrayVersion.Count > 5)
                {
                    if (strArrayVersion[5].Contains("wifi mac"))
                    {
                        int indexTmp = strArrayVersion[5].IndexOf(":");
                        // Worked example: for "wifi mac: ABCD12" (16 characters, colon at index
                        // 8), the start is 10 and the length is 16 - 8 - 4 = 4, which gives
                        // "ABCD".
                        wifiMac = strArrayVersion[5].Substring(indexTmp + 2, strArrayVersion[5].Length - indexTmp - 4);
                    }
                }
            }
            catch
            {

            }
            return wifiMac;
        }

        //选择原始照片位置
        private void choosePhotoPathBtn1_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the text box unchanged. The handlers for slots 2 to 6
            // below follow the same pattern, each writing only its own box.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText1.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoPathBtn2_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText2.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoPathBtn3_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText3.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoPathBtn4_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText4.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoPathBtn5_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText5.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoPathBtn6_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoPathText6.Text = selectedPath;
            }
        }

        //选择原始照片位置
        private void choosePhotoInfoPathBtn_Click(object sender, EventArgs e)
        {
            // The folder picked here must hold Info.txt, CameraVersion.txt and
            // Template\MinPTGuiTemplate.pts, or the OK handler rejects it.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoInfoPathText.Text = selectedPath;
            }
        }

        //选择输出目录位置
        private void choosePhotoOutPathBtn_Click(object sender, EventArgs e)
        {
            // The folder picked here is checked on OK for Chinese characters, parentheses, a
            // length under three and an existing Out subfolder.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择照片目录";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fbd.SelectedPath;
                photoOutPath.Text = selectedPath;
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure shows a warning and returns.
        /// imagePath, imageSize, sn and photoArrayPaths can already be overwritten when a later
        /// check fails. isSave, templatePath, outPath and panoramaSize change only when every check
        /// passes.
        /// </summary>
        private void uploadBtn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(photoPathText1.Text)
                || string.IsNullOrEmpty(photoPathText2.Text)
                || string.IsNullOrEmpty(photoPathText3.Text)
                || string.IsNullOrEmpty(photoPathText4.Text)
                || string.IsNullOrEmpty(photoPathText5.Text)
                || string.IsNullOrEmpty(photoPathText6.Text))
            {
                MessageBox.Show("请选择六组全景照片路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrEmpty(photoInfoPathText.Text))
            {
                MessageBox.Show("请选择全景信息路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrEmpty(photoOutPath.Text))
            {
                MessageBox.Show("请选择全景输出路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (CommonHelper.HasChinese(photoOutPath.Text))
            {
                MessageBox.Show("全景输出位置不允许包含中文路径!请重新选择!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Rejects paths shorter than three characters, so "D:" fails and "D:\" passes.
            if (photoOutPath.Text.Length < 3)
            {
                MessageBox.Show("请添写正确的输出路径,例如D:\\", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (photoOutPath.Text.IndexOf("(") > -1 || photoOutPath.Text.IndexOf(")") > -1)
            {
                MessageBox.Show("全景输出路径不能包含( )等特殊符号!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Stops if an Out folder already exists under the output path. The user must pick
            // another folder or remove that one first.
            if (Directory.Exists(photoOutPath.Text + @"\Out"))
            {
                MessageBox.Show("全景输出路径下已存在Out输出路径，请重新选择输出目录或删除Out文件夹!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!File.Exists(photoInfoPathText.Text + @"\Info.txt"))
            {
                MessageBox.Show("选择的全景信息路径不存在全景信息文件!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!File.Exists(photoInfoPathText.Text + @"\CameraVersion.txt"))
            {
                MessageBox.Show("选择的全景信息路径不存在相机信息文件!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!File.Exists(photoInfoPathText.Text + @"\Template\MinPTGuiTemplate.pts"))
            {
                MessageBox.Show("选择的全景信息路径不存在模板信息!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The image file is checked only when the box is ticked. Unticking clears imagePath
            // but leaves imageSize at its last value.
            if (checkBox1.Checked)
            {
                if (!File.Exists(imagePathText.Text))
                {
                    MessageBox.Show("补地图片不存在!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                imagePath = imagePathText.Text;
                imageSize = this.PremiumSizeCmb.Text;
            }
            else
            {
                imagePath = "";
            }

            //获取全景信息中获取拍摄这组全景图片的数量
            string FilePath = photoInfoPathText.Text + @"\Info.txt";
            // The number of entries GetRealInfoText keeps from Info.txt is what both branches
            // below compare against the photo count.
            IList<string> arrayInfo = CommonHelper.GetInfoText(FilePath);
            IList<string> arrayInfoList = CommonHelper.GetRealInfoText(arrayInfo);

            //查找INFO.TXT同级目录下是否存在CameraVersion.txt文件，读取相机型号
            string cameraVersionFilePath = photoInfoPathText.Text + @"\CameraVersion.txt";
            IList<string> arrayCameraVersion = CommonHelper.GetInfoText(cameraVersionFilePath);
            // The first line of CameraVersion.txt is taken as the model string. The tests below
            // and the timer both compare against it.
            sn = arrayCameraVersion[0];//相机型号

            // These two model strings are turned away with a message asking for a different model.
            if (sn == "PD1210" || sn == "TP0521")
            {
                MessageBox.Show("您的相机是TE720 Pro，请选择正确的相机型号!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //获取拍摄这组全景图片的数量           
            photoArrayPaths = new List<String>();
            photoArrayPaths.Add(photoPathText1.Text);
            photoArrayPaths.Add(photoPathText2.Text);
            photoArrayPaths.Add(photoPathText3.Text);
            photoArrayPaths.Add(photoPathText4.Text);
            photoArrayPaths.Add(photoPathText5.Text);
            photoArrayPaths.Add(photoPathText6.Text);

            // This branch runs only when the model string contains one of the two markers and the
            // timer has filled at least one slot. It counts photos with the one-argument overload,
            // where -1 means the six folders disagree. The duplicate-path check is not done here.
            if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1) && isDistinguish)
            {
                //配合SE3使用
                int photoCount = CommonHelper.GetCameraPhotosList(photoArrayPaths);
                if (photoCount == -1)
                {
                    MessageBox.Show("上传全景图片文件内图片数量不一致，请核实", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (arrayInfoList.Count != photoCount)
                {
                    MessageBox.Show("全景图片个数与坐标信息个数不一致，请核对", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                // Distinct keeps first occurrences in order, so the sequence differs from the
                // original exactly when some path repeats. For example, A,B,A,C,D,E becomes
                // A,B,C,D,E and fails.
                var distinct = photoArrayPaths.Distinct();
                if (!photoArrayPaths.SequenceEqual(distinct))
                {
                    MessageBox.Show("请保证选择的不同六组全景照片路径!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                cameraArrayPotosList = CommonHelper.GetCameraPhotosList(photoArrayPaths, FilePath, sn);
                // A null list ends the attempt without any message from this handler.
                if (cameraArrayPotosList == null)
                    return;

                int photoCount = cameraArrayPotosList.Count;
                if (arrayInfoList.Count != photoCount)
                {
                    MessageBox.Show("全景图片个数与坐标信息个数不一致，请核对", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // isDistinguish is only cleared here, never set. If none of the six paths contains
                // "DCIM" (a case-sensitive match), the auto-detected flag is dropped before
                // saving.
                if (!CheckDistinguish())
                {
                    isDistinguish = false;
                }
            }

            // The designer limits the box to 1000..14000 in steps of 2.
            panoramaSize = System.Convert.ToInt32(numericUpDown1.Value);

            // These four assignments run only after every check above has passed, and Close
            // follows them.
            isSave = true;
            templatePath = photoInfoPathText.Text;
            outPath = photoOutPath.Text;
            Close();
        }

        /// <summary>
        /// The other public fields keep whatever the last OK attempt left in them.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            isSave = false;
            Close();
        }

        /// <summary>
        /// 判断是否是SD卡
        /// </summary>
        /// <returns></returns>
        private bool CheckDistinguish()
        {
            // Returns true as soon as any photo path contains "DCIM". photoArrayPaths must already
            // be filled, which uploadBtn_Click does before calling this.
            foreach (String photoPath in photoArrayPaths)
            {
                if (photoPath.Contains("DCIM"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The order of steps matters. The timer starts first, and the size list is filled at scale
        /// 1. Then DefaultSize is applied, and the Leave handler is called directly to make the
        /// value even, update the label and rescale the list. DefaultSize must parse as an int
        /// within 1000..14000, or setting Value throws.
        /// </summary>
        private void ClientMainForm_Load(object sender, EventArgs e)
        {
            // Turns off the cross-thread access check for this form's controls.
            CheckForIllegalCrossThreadCalls = false;
            this.timer1.Start();

            refreshPremium(1);

            this.numericUpDown1.Value = Convert.ToInt32(AppOperatorFace.Instance.GetValue("DefaultSize"));

            this.numericUpDown1_Leave(sender, e);
        }

        /// <summary>
        /// Splits each comma-separated "WxH" item of PremiumSize at the first x and multiplies both
        /// sides by scale. Convert.ToInt32 then rounds each side, with halves going to even. For
        /// example, "1001x800" at 0.5 gives 500.5 → 500 and 400.0 → 400, listed as "500x400".
        /// DefaultPremium is scaled the same way and set as the combo text. An item without x makes
        /// IndexOf return -1, and Substring then throws.
        /// </summary>
        private void refreshPremium(double scale)
        {
            // Clearing first means repeated calls replace the list rather than append to it.
            this.PremiumSizeCmb.Items.Clear();

            string premiumSizes = AppOperatorFace.Instance.GetValue("PremiumSize");
            string[] premiumSizeArray = premiumSizes.Split(Convert.ToChar(","));
            foreach (string premiumSize in premiumSizeArray)
            {
                double width = Convert.ToDouble(premiumSize.Substring(0, premiumSize.IndexOf("x")));
                double height = Convert.ToDouble(premiumSize.Substring(premiumSize.IndexOf("x")+1, premiumSize.Length - premiumSize.IndexOf("x")-1));                
                this.PremiumSizeCmb.Items.Add(Convert.ToInt32(width * scale).ToString() + "x" + Convert.ToInt32(height * scale).ToString());
            }

            String defaultPremium = AppOperatorFace.Instance.GetValue("DefaultPremium");
            double defaultWidth = Convert.ToDouble(defaultPremium.Substring(0, defaultPremium.IndexOf("x")));
            double defaultHeight = Convert.ToDouble(defaultPremium.Substring(defaultPremium.IndexOf("x") + 1, defaultPremium.Length - defaultPremium.IndexOf("x") - 1));
            this.PremiumSizeCmb.Text = Convert.ToInt32(defaultWidth * scale).ToString() + "x" + Convert.ToInt32(defaultHeight * scale).ToString();
        }

        /// <summary>
        /// All six photo paths and the info path must be non-empty. They are passed to
        /// DeleteOptionForm in slot order 1 to 6 followed by the info path, and the form is shown
        /// modally.
        /// </summary>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            if (photoPathText1.Text != "" && photoPathText2.Text != "" && photoPathText3.Text != "" && photoPathText4.Text != "" && photoPathText5.Text != "" && photoPathText6.Text != "" && photoInfoPathText.Text != "")
            {
                //删除数据程序

                ArrayList al = new ArrayList();
                al.Add(photoPathText1.Text);
                al.Add(photoPathText2.Text);
                al.Add(photoPathText3.Text);
                al.Add(photoPathText4.Text);
                al.Add(photoPathText5.Text);
                al.Add(photoPathText6.Text);
                al.Add(photoInfoPathText.Text);

                DeleteOptionForm deleteOptionForm = new DeleteOptionForm(al);
                deleteOptionForm.ShowDialog();
            }
            else
            {
                MessageBox.Show("请选择照片及信息路径！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 删除拍摄路径下的所有
        /// </summary>
        /// <param name="path">拍摄照片路径</param>
        private void deletePhoto(string path)
        {
            // Deletes every subfolder of path recursively but leaves files sitting directly in
            // path. A missing path only shows a warning.
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo d in dirs)
                {
                    Directory.Delete(d.FullName, true);
                }
            }
            else
            {
                MessageBox.Show(path + ",该路径不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Overwrites INFO.TXT and CONT.TXT in path with the copies kept in the Info folder under
        /// the application's base directory. The true argument allows existing files to be
        /// replaced.
        /// </summary>
        private void deleteInfo(string path)
        {
            if (Directory.Exists(path))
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
        /// Fires every 3000 ms (the designer's interval) once the load handler starts the timer. It
        /// does nothing while all six photo slots are filled. Any exception ends this tick
        /// silently, and the next tick starts the scan over.
        /// </summary>
        private void messageTimer_Tick(object sender, EventArgs e)
        {
            #region 自动检测SD卡逻辑

            try
            {                
                if (photoPathText1.Text == "" || photoPathText2.Text == "" || photoPathText3.Text == "" || photoPathText4.Text == "" || photoPathText5.Text == "" || photoPathText6.Text == "")
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    if (null != drives && drives.Length > 0)
                    {
                        foreach (DriveInfo drive in drives)
                        {
                            // Only drives whose type name is Removable or CDRom are examined.
                            if (drive.DriveType.ToString() != "Removable" && drive.DriveType.ToString() != "CDRom")
                            {
                                //非移动硬盘和光驱
                                continue;
                            }
                            // Each drive fills at most one slot. The else-if chain stops at the
                            // first stored identifier equal to GetWifiMac for this drive,
                            // re-reading version.txt for each comparison. A matched slot that
                            // already has text is left alone. A drive that matches no slot is then
                            // checked as a possible info folder.
                            string name = drive.Name;
                            //判断SD1
                            if (sdHashTable["sd1"] != null && GetWifiMac(name) == sdHashTable["sd1"].ToString())
                            {
                                //判断sd1是否有值，如果没有值则赋值
                                if (photoPathText1.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText1.Text = name;
                                }

                            }
                            else if (sdHashTable["sd2"] != null && GetWifiMac(name) == sdHashTable["sd2"].ToString())
                            {
                                //判断sd2
                                //判断sd2是否有值，如果没有值则赋值
                                if (photoPathText2.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText2.Text = name;
                                }
                            }
                            else if (sdHashTable["sd3"] != null && GetWifiMac(name) == sdHashTable["sd3"].ToString())
                            {
                                //判断sd3
                                //判断sd3是否有值，如果没有值则赋值
                                if (photoPathText3.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText3.Text = name;
                                }
                            }
                            else if (sdHashTable["sd4"] != null && GetWifiMac(name) == sdHashTable["sd4"].ToString())
                            {
                                //判断sd4
                                //判断sd4是否有值，如果没有值则赋值
                                if (photoPathText4.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText4.Text = name;
                                }
                            }
                            else if (sdHashTable["sd5"] != null && GetWifiMac(name) == sdHashTable["sd5"].ToString())
                            {
                                //判断sd5
                                //判断sd5是否有值，如果没有值则赋值
                                if (photoPathText5.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText5.Text = name;
                                }
                            }
                            else if (sdHashTable["sd6"] != null && GetWifiMac(name) == sdHashTable["sd6"].ToString())
                            {
                                //判断sd6
                                //判断sd6是否有值，如果没有值则赋值
                                if (photoPathText6.Text == "")
                                {
                                    isDistinguish = true;
                                    photoPathText6.Text = name;
                                }
                            }
                            else
                            {
                                if (File.Exists(name + @"\CameraVersion.txt"))
                                {
                                    //判断path
                                    //判断path是否有值，如果没有值则赋值
                                    if (photoInfoPathText.Text == "")
                                    {
                                        string cameraVersionFilePath = name + @"\CameraVersion.txt";
                                        IList<string> arrayCameraVersion = CommonHelper.GetInfoText(cameraVersionFilePath);
                                        // A file shorter than seven lines throws below before the
                                        // info box is filled, so the card is read again next tick.
                                        System.Collections.Hashtable table = new System.Collections.Hashtable();
                                        table.Add("sd1", arrayCameraVersion[1]);
                                        table.Add("sd2", arrayCameraVersion[2]);
                                        table.Add("sd3", arrayCameraVersion[3]);
                                        table.Add("sd4", arrayCameraVersion[4]);
                                        table.Add("sd5", arrayCameraVersion[5]);
                                        table.Add("sd6", arrayCameraVersion[6]);
                                        sn = arrayCameraVersion[0];
                                        sdHashTable = table;
                                        isDistinguish = true;
                                        photoInfoPathText.Text = name;
                                        // The delete button is only ever shown, never hidden
                                        // again. It appears only for models that
                                        // CommonHelper.IsCameraModel accepts or whose string
                                        // contains "TEPCJ".
                                        if (!deleteBtn.Visible)
                                        {
                                            if (CommonHelper.IsCameraModel(sn) || sn.IndexOf("TEPCJ") > -1)
                                            {
                                                deleteBtn.Visible = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // For the two marker strings, every slot still empty after the drive scan gets
                    // whatever WpdCommon.CheckPhoto returns for that slot's identifier.
                    // isDistinguish is set true even when the returned text is empty. An empty
                    // slot is retried on the next tick.
                    if (sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1)
                    {
                        //配合SE3使用
                        if (sdHashTable["sd1"] != null && photoPathText1.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText1.Text = WpdCommon.CheckPhoto(sdHashTable["sd1"].ToString());
                        }

                        if (sdHashTable["sd2"] != null && photoPathText2.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText2.Text = WpdCommon.CheckPhoto(sdHashTable["sd2"].ToString());
                        }

                        if (sdHashTable["sd3"] != null && photoPathText3.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText3.Text = WpdCommon.CheckPhoto(sdHashTable["sd3"].ToString());
                        }

                        if (sdHashTable["sd4"] != null && photoPathText4.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText4.Text = WpdCommon.CheckPhoto(sdHashTable["sd4"].ToString());
                        }

                        if (sdHashTable["sd5"] != null && photoPathText5.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText5.Text = WpdCommon.CheckPhoto(sdHashTable["sd5"].ToString());
                        }

                        if (sdHashTable["sd6"] != null && photoPathText6.Text == "")
                        {
                            isDistinguish = true;
                            photoPathText6.Text = WpdCommon.CheckPhoto(sdHashTable["sd6"].ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Only .png files are offered. The designer makes the text box read-only, so this dialog
        /// is how the path gets filled.
        /// </summary>
        private void imagePathBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog opf = new OpenFileDialog();
            opf.Filter = "图片文件|*.png";
            opf.RestoreDirectory = true;
            opf.FilterIndex = 1;
            if (opf.ShowDialog() == DialogResult.OK)
            {
                imagePathText.Text = opf.FileName;
            }
        }

        /// <summary>
        /// Enables the group holding the image path and patch size only while the box is ticked.
        /// The designer starts the group disabled.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                groupBox1.Enabled = true;
            }
            else
            {
                groupBox1.Enabled = false;
            }
        }

        /// <summary>
        /// Rounds the value down to even through integer division, shows half of it, and rescales
        /// the patch list by value/8192 in decimal. For example, 6001 becomes 6000, the label reads
        /// 3000 and the scale is 0.732421875. The designer's default of 8192 gives 4096 and a scale
        /// of 1.
        /// </summary>
        private void numericUpDown1_Leave(object sender, EventArgs e)
        {
            this.numericUpDown1.Value = (Convert.ToInt32(this.numericUpDown1.Value) / 2) * 2;
            this.labelSize.Text = Convert.ToString(this.numericUpDown1.Value / 2);
            refreshPremium(Convert.ToDouble(this.numericUpDown1.Value/8192));
        }
    }
}
