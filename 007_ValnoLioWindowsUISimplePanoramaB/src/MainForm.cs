/*
 * Drives the main window that turns each capture point's photos into a stitched panorama. Loading
 * fills a grid whose row i matches record i of info.txt and entry i of cameraArrayPotosList.
 * Starting a run launches two workers. CopyCache prepares Out\Backup\<PanoramaNumber> with photos
 * and a template. CloudSuture sends one point at a time to the external stitcher and collects
 * results through RefreshWork, optionally passing them through Premium to add a ground image.
 * btnProperty is the shared stop flag every thread reads. progressBar1 counts finished or skipped
 * rows, and messageTimer_Tick ends the run, or builds a video, once the bar is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms.VisualStyles;
using System.Threading;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Frameworks.Collections;
using System.Management;
using ValnoLio.Panorama.DataEntity;
using ValnoLio.Frameworks.Threading.Timer;
using ValnoLio.Frameworks.Configuration;
using System.Data.SqlClient;
using ValnoLio.Panorama.Business.Base;
using Microsoft.Win32;
using ValnoLio.WindowsUI.SimplePanoramaBuilder.TempAdjust;
using System.Linq;
using System.Collections.Concurrent;
using ValnoLio.Panorama.Business.Base.Commons;
using ValnoLio.Panorama.Business.Base.WindowsPortableDevice;

namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public partial class MainForm : Form
    {
        #region 成员变量

        /// <summary>
        /// Photo paths from the load dialog; only its Count is used here, and IsCopy expects 7 for
        /// PD1210/TP0521 and 6 otherwise.
        /// </summary>
        public List<string> photoArrayPaths;
        /// <summary>
        /// One array of source photo paths per grid row. Entry i belongs to
        /// panoramaWorkItemList1[i] and to record i of the formatted info.txt, so all three must
        /// keep the same length and order.
        /// </summary>
        public List<string[]> cameraArrayPotosList;
        /// <summary>
        /// Per-row cached copies built by CopyCache, with null for unchecked rows to keep indexes
        /// aligned. In the TE-SE-3 distinguishing mode it stays empty, and the grid click falls
        /// back to cameraArrayPotosList.
        /// </summary>
        public List<string[]> cacheArrayPotosList;
        /// <summary>
        /// Set while CloudSuture's loop is alive. StartStitch refuses a new run until that loop has
        /// seen the stop flag and cleared this.
        /// </summary>
        private bool isCloudSuture = false;  //是否在启动合并进程
        /// <summary>
        /// False while CopyCache is running. StartStitch refuses a stop request until it turns
        /// true, and the grid click reads cached paths only when it is true.
        /// </summary>
        private bool isCopyCache = false;
        private bool is64Bit = false;

        /// <summary>
        /// Column captions handed to ExcelHelper.ToDataTable together with the SimpleWorkShowItem
        /// list built in exportToExcel_Click.
        /// </summary>
        private string[] excelHeader = { "PanoramaCheck", "PanoramaNumber", "TemplateName", "ExposureName", "MontageState", "ImageName", "Pitch", "Roll" };

        /// <summary>
        /// Serialises messageTimer_Tick, so two ticks cannot both see a full progress bar and
        /// finish the same run twice.
        /// </summary>
        static object objLock = new object();
        private static ILogger panoramaLogger = LoggerFileFactory.Create("PanoramaCreateLog");
        /// <summary>
        /// Seconds a point may stay in the stitching state before RefreshWork kills the stitcher
        /// and queues the point again; read from the OverTime setting in MainForm_Load.
        /// </summary>
        int overTime = 0;

        private ITimer messageTimer;

        IList<PanoramaTemplate> templates;
        BindingList<ExposurePlan> exposures;

        /// <summary>
        /// Static list bound to the grid. CopyCache, CloudSuture, RefreshWork and Premium all read
        /// and write the same items by row index.
        /// </summary>
        private static DataSourceList<WorkItemState> panoramaWorkItemList1 = new DataSourceList<WorkItemState>();

        public bool isDistinguish = false; //是否参考姿态数据区分视频
        public string templatePath = "";

        #region 相机拼合参数
        private int resolution = 0;
        private CodeType codeType;
        private int bitRate = 0;
        private int consultInterval = 0;
        /// <summary>
        /// Number of points handed to stitch() in delay-video mode. It is reset to 0 per run and
        /// decides when TemplateHb is refreshed and whether later templates are rewritten from it.
        /// </summary>
        private int consultIndex = 0;
        private string curConsultIndex = "";
        private string tempConsultIndex = "";
        private string audioPath = "";
        /// <summary>
        /// Template values read by CommonHelper.GetTemplate from a stitched point and applied by
        /// CommonHelper.ChangeYsMB to later points in delay-video mode.
        /// </summary>
        private Hashtable TemplateHb = new Hashtable();
        #endregion
        #endregion
        /// <summary>
        /// Shows FormAutoType modally before the main form appears. An empty sn from it ends the
        /// process with exit code 0, so the form never opens without a value in sn.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            FormAutoType auto = new FormAutoType();
            auto.ShowDialog();
            if (auto.sn != "")
            {
                this.sn = auto.sn;
            }
            else
            {
                Environment.Exit(0);
            }
        }
        #region 额外需要用到的方法或参数
        bool isCombobox = true;
        bool isCheck = true;

        string runStitcherPath = "";
        string stitchHidden = "";

        /// <summary>
        /// Points handed to the stitcher and not yet collected, keyed by PanoramaNumber with the
        /// grid row index as value. CloudSuture waits until it is empty, so at most one point is
        /// stitching at a time.
        /// </summary>
        Dictionary<string, int> switchHt = new Dictionary<string, int>();
        Dictionary<string, int> premiumHt = new Dictionary<string, int>();
        /// <summary>
        /// True when the form is idle and editable, false during a run. setEnabled writes it, and
        /// CloudSuture, messageTimer_Tick and StartStitch read it as the stop signal.
        /// </summary>
        bool btnProperty = true;
        public Hashtable sdHashTable = new Hashtable();

        /// <summary>
        /// Value set by FormAutoType and replaced after each load. The checks for PD1210, TP0521,
        /// TE-SE-3 and TEPCSE3 choose the load dialog, the photo count, the CameraVersion.txt
        /// layout and the preview form.
        /// </summary>
        string sn = "";
        /// <summary>
        /// Width and height text such as 4000x2000, split at the x in Premium.
        /// </summary>
        string imageSize = "";
        int panoramaSize = 0;
        #endregion

        #region 加载图像
        /// <summary>
        /// Both branches copy the same results from the load dialog; only the dialog class differs
        /// by sn. When the dialog closes without isSave nothing changes and the current grid is
        /// kept.
        /// </summary>
        private void newPanoramaBtn_Click(object sender, EventArgs e)
        {
            if (sn == "PD1210" || sn=="TP0521")
            {
                ClientMainFormPro clientFormpro = new ClientMainFormPro();
                clientFormpro.ShowDialog();

                if (clientFormpro.isSave)
                {
                    this.photoArrayPaths = clientFormpro.photoArrayPaths;
                    this.cameraArrayPotosList = clientFormpro.cameraArrayPotosList;
                    isDistinguish = clientFormpro.isDistinguish;
                    templatePath = clientFormpro.templatePath;
                    sn = clientFormpro.sn;
                    imageSize = clientFormpro.imageSize;
                    this.labelOut.Text = clientFormpro.outPath;
                    this.labelImagePath.Text = clientFormpro.imagePath;
                    sdHashTable = clientFormpro.sdHashTable;
                    panoramaSize = clientFormpro.panoramaSize;
                    fillDataGrid();
                }
            }
            else
            {
                ClientMainForm clientForm = new ClientMainForm();
                clientForm.ShowDialog();
                if (clientForm.isSave)
                {
                    this.photoArrayPaths = clientForm.photoArrayPaths;
                    this.cameraArrayPotosList = clientForm.cameraArrayPotosList;
                    isDistinguish = clientForm.isDistinguish;
                    templatePath = clientForm.templatePath;
                    sn = clientForm.sn;
                    imageSize = clientForm.imageSize;
                    this.labelOut.Text = clientForm.outPath;
                    this.labelImagePath.Text = clientForm.imagePath;
                    sdHashTable = clientForm.sdHashTable;
                    panoramaSize = clientForm.panoramaSize;
                    fillDataGrid();
                }
            }
        }


        /// <summary>
        /// 加载模板、曝光数据,导入拼合点数据
        /// </summary>
        private void fillDataGrid()
        {
            //加载模板
            var templateComboboxColumn = gridPanoramaWorkItemList.Columns["TemplateName"] as DataGridViewComboBoxColumn;
            // Template ids become the combo values stored in TemplateName. Later lookups through
            // templates.First throw if a row holds an id that is not in this list.
            templates = FindAllTemplate();
            templateComboboxColumn.DataSource = templates;
            templateComboboxColumn.DataPropertyName = "TemplateName";
            templateComboboxColumn.DisplayMember = "PanoramaTemplateName";
            templateComboboxColumn.ValueMember = "PanoramaTemplateId";

            //加载曝光方案
            var expComboboxColumn = gridPanoramaWorkItemList.Columns["ExposureName"] as DataGridViewComboBoxColumn;
            // The fixed list holds id 1 for the default plan and id 0 for the add entry.
            // ExpComboBox_SelectedIndexChanged treats id 0 as the request to create a new plan.
            exposures = FindAllExposurePlan();
            expComboboxColumn.DataSource = exposures;
            expComboboxColumn.DataPropertyName = "ExposureName";
            expComboboxColumn.DisplayMember = "ExposureName";
            expComboboxColumn.ValueMember = "ExposureId";

            //加载拼合点数据
            panoramaWorkItemList1.Clear();
            // One timestamp is shared by all rows of a load. Each PanoramaNumber is this timestamp
            // plus the first info field padded to four digits, so field 7 gives the 16-digit
            // timestamp followed by 0007.
            string timeStr = DateTime.Now.ToString("yyyyMMddHHmmssff");

            #region 格式化图片名称
            // GetRealInfoText turns the raw lines into comma-separated records. Field 0 is the
            // point number and fields 5 and 6 are pitch and roll, as this loop, CopyCache and
            // Premium read them.
            IList<string> oldparList = CommonHelper.GetInfoText(templatePath + "\\info.txt");
            IList<string> parList = CommonHelper.GetRealInfoText(oldparList);
            #endregion

            #region 修正info数据

            //相机与归零点修正值
            string camaraInfopath = templatePath + "\\CameraVersion.txt";
            // The offsets are applied only when the file has exactly 11 lines (PD1210, TP0521) or
            // 10 lines (others); any other count leaves both at 0.
            IList<string> parList2 = CommonHelper.GetInfoText(camaraInfopath);

            decimal convertPitch = 0;
            decimal convertRoll = 0;
            if (sn == "PD1210" ||sn=="TP0521")
            {
                if (parList2.Count == 11)
                {
                    convertPitch = Convert.ToDecimal(parList2[9]); //相机与归零点俯仰角修正值
                    convertRoll = Convert.ToDecimal(parList2[10]); //相机与归零点偏航角修正值
                }
            }
            else
            {
                if (parList2.Count == 10)
                {
                    convertPitch = Convert.ToDecimal(parList2[8]); //相机与归零点俯仰角修正值
                    convertRoll = Convert.ToDecimal(parList2[9]); //相机与归零点偏航角修正值
                }
            }

            #endregion
            #region 准备工作项目
            // Each iteration builds row i from parList[i] and cameraArrayPotosList[i]. The photo
            // list needs at least as many entries as info.txt has records, or the indexing throws.
            for (int i = 0; i < parList.Count; i++)
            {
                WorkItemState work = new WorkItemState();
                // In this mode the photos are still on the device, so the row shows a prompt
                // instead of names. Clicking the column opens PotoImageForm with sdHashTable.
                if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1)  && isDistinguish)
                {
                    work.ImageName = "点击此处查看详情";
                }
                else
                {
                    string[] arr = cameraArrayPotosList[i];
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var item in arr)
                    {
                        if (isDistinguish)
                        {
                            if (stringBuilder.Length == 0)
                            {
                                stringBuilder.Append(item);
                            }
                            else
                            {
                                stringBuilder.Append("," + item);
                            }
                        }
                        else
                        {
                            // Without distinguishing, only the parent folder and file name are
                            // kept, so X:\A\B\c.jpg shows as B\c.jpg.
                            var tempArr = item.Split(Path.DirectorySeparatorChar);
                            if (stringBuilder.Length == 0)
                            {
                                stringBuilder.Append(tempArr[tempArr.Length - 2] + "\\" + tempArr[tempArr.Length - 1]);
                            }
                            else
                            {
                                stringBuilder.Append("," + tempArr[tempArr.Length - 2] + "\\" + tempArr[tempArr.Length - 1]);
                            }
                        }

                    }
                    work.ImageName = stringBuilder.ToString();
                }
                var newPar = parList[i];
                var tempPar = newPar.Split(',');
                work.PanoramaCheck = true;
                work.SerialNum = i + 1;
                work.PanoramaTask = 1;
                work.PanoramaNumber = timeStr + string.Format("{0:D4}", long.Parse(tempPar[0]));
                // New rows start on template id 1 and exposure plan 1. Template id 1 must exist in
                // PanoramaTemplate.txt for the combo column and the later lookups.
                work.TemplateName = 1;
                work.ExposureName = 1;
                work.MontageState = "未执行";

                decimal pitch = 0;
                decimal roll = 0;
                // TryParse leaves 0 on a non-numeric field, and the correction is then skipped, so
                // such a row shows 0 rather than the offset.
                if (decimal.TryParse(tempPar[5], out pitch))
                {
                    pitch = pitch + convertPitch;
                }
                if (decimal.TryParse(tempPar[6], out roll))
                {
                    roll = roll + convertRoll;
                }
                work.Pitch = pitch;
                work.Roll = roll;
                panoramaWorkItemList1.Add(work);
                gridPanoramaWorkItemList.Refresh();
            }

            // The bar's maximum is the number of all rows, checked or not, because isWork also
            // counts skipped rows on the bar.
            progressBar1.Minimum = 0;
            progressBar1.Maximum = parList.Count;
            progressBar1.Value = 0;
            isCopyCache = false;
            #endregion
        }



        /// <summary>
        /// 查找模板
        /// </summary>
        /// <returns></returns>
        IList<PanoramaTemplate> FindAllTemplate()
        {
            IList<PanoramaTemplate> lists = new List<PanoramaTemplate>();
            string templatePath1 = templatePath + "\\PanoramaTemplate.txt";
            IList<string> parList = CommonHelper.GetInfoText(templatePath1);
            // Each line of PanoramaTemplate.txt is id,name,file name. The file name is later
            // joined to templatePath\Template, and a non-numeric id throws from Convert.ToInt64.
            foreach (var par in parList)
            {
                string[] tempArr = par.Split(new char[] { ',' });
                PanoramaTemplate panoramaTemplate = new PanoramaTemplate();
                panoramaTemplate.PanoramaTemplateId = Convert.ToInt64(tempArr[0]);
                panoramaTemplate.PanoramaTemplateName = tempArr[1];
                panoramaTemplate.PanoramaTemplateFileName = tempArr[2];
                lists.Add(panoramaTemplate);
            }
            return lists;
        }

        /// <summary>
        /// 查找曝光方案
        /// </summary>
        /// <returns></returns>
        BindingList<ExposurePlan> FindAllExposurePlan()
        {
            return new BindingList<ExposurePlan> { new ExposurePlan() { ExposureId = 1, ExposureName = "默认", TempParam = null}, new ExposurePlan() { ExposureId = 0, ExposureName = "添加",TempParam =null } };
        }
        #endregion

        #region 模板、曝光选择事件
        bool isDelayVideo = false;
        /// <summary>
        /// Reads the timeout and stitcher settings once, binds the grid to the shared list and
        /// starts the two timers. It must run before any stitching, because StartStitch checks
        /// runStitcherPath and RefreshWork uses overTime.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            overTime = Convert.ToInt32(AppOperatorFace.Instance.GetValue("OverTime"));
            is64Bit = Environment.Is64BitOperatingSystem;
            // Lets CopyCache, CloudSuture, RefreshWork and Premium touch labels, checkboxes, grid
            // rows and the progress bar from worker threads without the cross-thread exception.
            CheckForIllegalCrossThreadCalls = false;
            gridPanoramaWorkItemList.AutoGenerateColumns = false;
            gridPanoramaWorkItemList.DataSource = panoramaWorkItemList1;
            string tempStitcherPath = AppOperatorFace.Instance.GetValue("RunStitcherPath");
            // A setting that starts with a backslash is taken as relative to the program folder,
            // so \x\run.exe becomes StartupPath\x\run.exe; anything else is used as given.
            // StartStitch checks that the result exists.
            if (tempStitcherPath.IndexOf('\\')==0)
            {
                string applicationPath = Application.StartupPath;
                runStitcherPath = applicationPath + tempStitcherPath;
            }
            else
            {
                runStitcherPath = tempStitcherPath;
            }
            stitchHidden = AppOperatorFace.Instance.GetValue("StitchHidden");
            // messageTimer drives completion handling in messageTimer_Tick. timer1 starts the
            // once-a-second process check in timer1_Tick.
            this.messageTimer = new ThreadTimer(3000);
            this.messageTimer.Tick += new TickEventHandler(messageTimer_Tick);
            timer1.Start();
        }

        /// <summary>
        /// 模板、曝光数据的Combobox
        /// </summary>
        private void gridPanoramaWorkItemList_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // EditingControlShowing fires each time a cell enters edit mode, and the grid reuses
            // its editing ComboBox. Handlers are therefore added here and removed again on Leave.
            if (gridPanoramaWorkItemList.CurrentCell.OwningColumn.Name == "TemplateName")//目标列
            {
                ((ComboBox)e.Control).SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);//ComboBox_SelectedIndexChanged事件
            }
            else if (gridPanoramaWorkItemList.CurrentCell.OwningColumn.Name == "ExposureName")
            {
                ((ComboBox)e.Control).SelectedIndexChanged += new System.EventHandler(this.ExpComboBox_SelectedIndexChanged);//ComboBox_SelectedIndexChanged事件
            }

        }

        /// <summary>
        /// 模板选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // isCombobox blocks re-entry while rows are rewritten and refreshed. The catch
                // restores it, so one failure does not block later selections.
                if (isCombobox)
                {

                    isCombobox = false;
                    ComboBox cmb = (ComboBox)sender;
                    cmb.Leave += new EventHandler(cob_TemplateNameLeave);

                    if (cmb.SelectedValue != null)
                    {
                        int index;
                        // Column index 4 is TemplateName in the designer order. The new value goes
                        // to the edited row and every row below it, and only when it differs from
                        // that row's current value.
                        if (gridPanoramaWorkItemList.CurrentCell.ColumnIndex == 1)
                        {
                            //旧任务ID和新的任务ID是否相同
                            if (panoramaWorkItemList1[this.gridPanoramaWorkItemList.CurrentCell.RowIndex].PanoramaTask != Convert.ToInt64(cmb.SelectedValue))
                            {
                                for (index = gridPanoramaWorkItemList.CurrentCell.RowIndex; index < panoramaWorkItemList1.Count; index++)
                                {
                                    panoramaWorkItemList1[index].PanoramaTask = Convert.ToInt64(cmb.SelectedValue);
                                }
                                gridPanoramaWorkItemList.Refresh();
                            }
                        }
                        else if (gridPanoramaWorkItemList.CurrentCell.ColumnIndex == 4)
                        {
                            //旧模板ID和新的模板ID是否相同
                            if (panoramaWorkItemList1[this.gridPanoramaWorkItemList.CurrentCell.RowIndex].TemplateName != Convert.ToInt64(cmb.SelectedValue))
                            {
                                for (index = gridPanoramaWorkItemList.CurrentCell.RowIndex; index < panoramaWorkItemList1.Count; index++)
                                {
                                    panoramaWorkItemList1[index].TemplateName = Convert.ToInt64(cmb.SelectedValue);
                                }
                                gridPanoramaWorkItemList.Refresh();
                            }
                        }
                    }
                    isCombobox = true;
                }
            }
            catch
            {
                isCombobox = true;
            }
        }

        /// <summary>
        /// Detaches the template handler when the editing control loses focus, so the shared
        /// ComboBox does not run it while another column is edited.
        /// </summary>
        private void cob_TemplateNameLeave(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            cmb.SelectedIndexChanged -= new EventHandler(ComboBox_SelectedIndexChanged);//ComboBox_SelectedIndexChanged事件
        }

        /// <summary>
        /// 曝光方案选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Column 5 is ExposureName. Picking any plan other than id 0 applies it to this row
            // and to all rows below.
            if (gridPanoramaWorkItemList.CurrentCell.ColumnIndex == 5)
            {
                int rowIndex = gridPanoramaWorkItemList.CurrentCell.RowIndex;
                ComboBox cmb = (ComboBox)sender;
                cmb.Leave += new EventHandler(cob_Leave);
                ExposurePlan expPlan = cmb.SelectedItem as ExposurePlan;
                if (expPlan != null)
                {
                    if (Convert.ToInt32(expPlan.ExposureId) == 0)
                    {
                        // Counting both built-in entries, at most 20 plans can exist; beyond that,
                        // adding is refused.
                        if (exposures.Count < 20)
                        {
                            // The plan editor gets the file of this row's current template and
                            // this row's source photos.
                            string fileName = templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[rowIndex].TemplateName).PanoramaTemplateFileName;
                            string path = templatePath + "\\Template\\" + fileName;
                            var parList = cameraArrayPotosList[rowIndex];
                            ExposureAdjust expAdjust = new ExposureAdjust(path, parList, exposures);//曝光调整

                            if (expAdjust.ShowDialog() == DialogResult.OK)
                            {
                                // The new id equals the count before insertion, so ids stay
                                // unique: starting from [默认, 添加], the first plan gets 2 and the
                                // next gets 3. Inserting at position 1 keeps 默认 first and 添加 last.
                                int index = exposures.Count;
                                // The handler is detached while the new plan is inserted and
                                // selected, so neither the list change nor setting SelectedValue
                                // re-enters this method and opens the editor again.
                                cmb.SelectedIndexChanged -= new System.EventHandler(this.ExpComboBox_SelectedIndexChanged);
                                exposures.Insert(1, new ExposurePlan()
                                {
                                    ExposureId = index,
                                    ExposureName = expAdjust.planName,
                                    TempParam = expAdjust.tempParamEntity
                                });
                                panoramaWorkItemList1[rowIndex].ExposureName = index;
                                cmb.SelectedValue = index;
                                cmb.SelectedIndexChanged += new System.EventHandler(this.ExpComboBox_SelectedIndexChanged);
                            }
                            else
                            {
                                // On cancel the combo returns to plan 1. That fires this handler
                                // again, which applies the default plan to this row and the rows
                                // below.
                                cmb.SelectedValue = 1;
                            }
                        }
                        else
                        {
                            MessageBox.Show("最多只能添加20个曝光方案！", "系统提示");
                        }
                    }
                    else
                    {
                        for (int i = rowIndex; i < panoramaWorkItemList1.Count; i++)
                        {
                            panoramaWorkItemList1[i].ExposureName = Convert.ToInt32(expPlan.ExposureId);
                        }
                        gridPanoramaWorkItemList.Refresh();
                    }

                }
            }
        }

        /// <summary>
        /// Detaches the exposure handler when the shared editing control loses focus, matching the
        /// attach in gridPanoramaWorkItemList_EditingControlShowing.
        /// </summary>
        private void cob_Leave(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            cmb.SelectedIndexChanged -= new EventHandler(ExpComboBox_SelectedIndexChanged);//ComboBox_SelectedIndexChanged事件
        }

        /// <summary>
        /// 选中连续点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridPanoramaWorkItemList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (isCheck)
                {
                    // EditedFormattedValue holds the checkbox state the click just produced,
                    // before it is committed to PanoramaCheck. Copying it sets this row and all
                    // later rows to the new state, and isCheck blocks re-entry during the refresh.
                    if (gridPanoramaWorkItemList.CurrentCell.ColumnIndex == 0 && gridPanoramaWorkItemList.CurrentCell.RowIndex > (-1))
                    {
                        isCheck = false;
                        for (int i = gridPanoramaWorkItemList.CurrentCell.RowIndex; i < panoramaWorkItemList1.Count; i++)
                        {
                            panoramaWorkItemList1[i].PanoramaCheck = Convert.ToBoolean(gridPanoramaWorkItemList.Rows[e.RowIndex].Cells[0].EditedFormattedValue); ;
                        }
                        gridPanoramaWorkItemList.Refresh();
                        isCheck = true;
                    }
                }
            }
            catch
            {
                isCheck = true;
            }

        }
        #endregion

        #region 开始/停止拼合

        /// <summary>
        /// 设置控件状态
        /// </summary>
        /// <param name="isEnabled"></param>
        private void setEnabled(bool isEnabled)
        {
            newPanoramaBtn.Enabled = isEnabled;
            checkBoxCorrection.Enabled = isEnabled;
            checkBoxCache.Enabled = isEnabled;
            gridPanoramaWorkItemList.ReadOnly = !isEnabled;
            gridPanoramaWorkItemList.Columns[0].ReadOnly = !isEnabled;
            // btnProperty mirrors isEnabled, so setEnabled(false) is what marks a run as active
            // for the worker threads.
            btnProperty = isEnabled;
            // In delay-video mode delayVideoBtn becomes the stop button and stitchBtn is disabled;
            // in normal mode the roles swap.
            if (isDelayVideo)
            {
                stitchBtn.Enabled = isEnabled;
                if (isEnabled)
                {
                    delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.视频拼合;
                }
                else
                {
                    delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.停止拼合;
                }
            }
            else
            {
                delayVideoBtn.Enabled =isEnabled;
                if (isEnabled)
                {
                    stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.开始拼合;
                }
                else
                {
                    stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.停止拼合;
                }
            }
            

        }

        /// <summary>
        /// 开始拼合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stitchBtn_Click(object sender, EventArgs e)
        {
            // Clears delay-video mode first, so StartStitch, setEnabled and RefreshWork treat this
            // as a normal run with outputs named by PanoramaNumber.
            isDelayVideo = false;
            StartStitch();
        }

        private void StartStitch()
        {
            // First checks that there are rows and that the stitcher file exists. btnProperty then
            // decides whether the click starts a run or asks to stop the running one.
            if (panoramaWorkItemList1.Count == 0)
            {
                MessageBox.Show("请先加载图像！");
            }
            else if (!File.Exists(runStitcherPath))
            {
                MessageBox.Show("请先安装PTGUI软件！");
            }
            else
            {
                if (btnProperty)//是否可编辑
                {
                    // isCloudSuture still being true means the previous CloudSuture loop has not
                    // yet noticed the stop, so no second loop is started beside it.
                    if (!isCloudSuture)
                    {
                        if (progressBar1.Value != 0)
                        {
                            progressBar1.Value = 0;
                        }

                        // All states go back to 未执行 so isWork treats every row as new work, and
                        // the bar was zeroed so it counts from the start.
                        ResetMontageState();
                        setEnabled(false);
                        // Out receives the finished panoramas, and Out\Backup holds one working
                        // folder per point, named by PanoramaNumber.
                        string outputPath = Path.Combine(labelOut.Text, "Out");
                        if (!Directory.Exists(outputPath))
                        {
                            Directory.CreateDirectory(outputPath);
                        }
                        if (!Directory.Exists(outputPath + "\\Backup"))
                        {
                            Directory.CreateDirectory(outputPath + "\\Backup");
                        }

                        // CopyCache runs on a foreground thread, which keeps the process alive
                        // until copying ends. CloudSuture is a background thread and waits inside
                        // stitch() for each point's files.
                        Thread cacheThread = new Thread(CopyCache);//缓冲到本地
                        cacheThread.Start();
                        Thread thread = new Thread(CloudSuture);//启用拼合进程
                        thread.IsBackground = true;
                        thread.Start();


                        // Stopping before starting restarts messageTimer if a previous run left it
                        // active.
                        if (messageTimer.IsActive)
                        {
                            messageTimer.Stop();
                        }
                        messageTimer.Start();
                    }
                    else
                    {
                        MessageBox.Show("程序正在停止中请稍候在试！", "系统提示");
                    }
                }
                else
                {
                    // Stopping with work left needs confirmation and is refused while photos are
                    // still being cached. With the bar full, the run stops at once.
                    if (progressBar1.Value != progressBar1.Maximum)//是否所有照片都完成拼合
                    {
                        if (MessageBox.Show("还有未完成的任务，是否停止？", "系统提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            if (!isCopyCache)
                            {
                                MessageBox.Show("图片缓存中不能停止！", "系统提示");
                            }
                            else
                            {
                                // StopWork sets btnProperty, which CloudSuture sees on its next
                                // row and then exits; the button shows the stopping image until
                                // that happens.
                                StopWork();//停止拼合
                                if (isDelayVideo)
                                {
                                    delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.正在停止;
                                }
                                else
                                {
                                    stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.正在停止;
                                }

                            }
                        }
                    }
                    else
                    {
                        StopWork();//停止拼合
                        if (isDelayVideo)
                        {
                            delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.正在停止;
                        }
                        else
                        {
                            stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.正在停止;
                        }
                    }
                }
            }
        }
        #endregion

        #region 缓冲照片操作
        /// <summary>
        /// 检查照片是否完成缓冲
        /// </summary>
        /// <param name="panoramaNumber"></param>
        /// <returns></returns>
        private bool CheckIsCopy(string panoramaNumber)
        {
            // labelOut.Text is read through Invoke because this runs on the CloudSuture or
            // CopyCache thread.
            string outputPath = this.Invoke(new Func<string>(()=> {
                return this.labelOut.Text;
            })).ToString();
            string workingDir = Path.Combine(outputPath, "Out\\Backup\\" + panoramaNumber);
            // Names 1 to 6 are checked, matching the six names ChangeIndex produces. Any missing
            // or incomplete file makes the point not ready.
            for (int i = 1; i < 7; i++)
            {
                if (!CheckIsSingleCopy(workingDir, i.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckIsSingleCopy(string workingDir, string copyName)
        {
            // The cached file name is the copy number plus the fixed suffix that CopyCache writes.
            // CommonHelper.isFileComplete decides whether the file has been fully written.
            string sourceFileName = workingDir + "\\" + copyName + ".~!@#$.JPG";
            if (File.Exists(sourceFileName))
            {
                if (CommonHelper.isFileComplete(sourceFileName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 缓冲照片到本地
        /// </summary>
        private void CopyCache()
        {
            // Runs on its own thread started by StartStitch. For each checked row it prepares
            // Out\Backup\<PanoramaNumber> and writes PTGuiTemplate.pts; outside the TE-SE-3
            // distinguishing mode it also copies the photos itself.
            cacheArrayPotosList = new List<string[]>();
            string path = templatePath + "\\CameraVersion.txt";
            IList<string> parList1 = CommonHelper.GetInfoText(path);
            int offsetIndex = 0;
            double offsetPitch = 0;
            double offsetRoll = 0;
            // CameraVersion.txt gives the lens offset index and, in the longer layout, pitch and
            // roll offsets. PD1210/TP0521 use 9 or 11 lines and all others 8 or 10; any other
            // count leaves all three at 0.
            if (sn == "PD1210" || sn=="TP0521")
            {
                if (parList1.Count == 9)
                {
                    offsetIndex = Convert.ToInt32(parList1[8]);
                }
                if (parList1.Count == 11)
                {
                    offsetIndex = Convert.ToInt32(parList1[8]);
                    offsetPitch = Convert.ToDouble(parList1[9]);
                    offsetRoll = Convert.ToDouble(parList1[10]);
                }
            }
            else
            {
                if (parList1.Count == 8)
                {
                    offsetIndex = Convert.ToInt32(parList1[7]);
                }
                if (parList1.Count == 10)
                {
                    offsetIndex = Convert.ToInt32(parList1[7]);
                    offsetPitch = Convert.ToDouble(parList1[8]);
                    offsetRoll = Convert.ToDouble(parList1[9]);
                }
            }

            // Reset here so StartStitch refuses a stop while copying; it is set true only after
            // every row is done.
            isCopyCache = false;
            #region 格式化图片名称
            IList<string> oldparList = CommonHelper.GetInfoText(templatePath + "\\info.txt");
            IList<string> parList = CommonHelper.GetRealInfoText(oldparList);
            #endregion

            // The device copy is asynchronous. Folders and templates are prepared first,
            // WpdCommon.CopyCache gets pairs of row index and folder, and this thread then polls
            // until each folder holds all six files.
            if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1) && isDistinguish)
            {
                #region 给便携工作站时，直接传递相机设备的路径信息，让便携工作站异步缓冲到本地保持原文件名称，优点节省时间，但缺点是第一类鱼眼相机的分镜头照片图片名无法保持原图片名称。
                List<string[]> mathArrayList = new List<string[]>();
                for (var i = 0; i < panoramaWorkItemList1.Count; i++)
                {
                    if (panoramaWorkItemList1[i].PanoramaCheck)
                    {
                        string[] keyValues = new string[2];
                        string workingDir = Path.Combine(labelOut.Text, "Out\\Backup\\" + panoramaWorkItemList1[i].PanoramaNumber);
                        // The folder is deleted and recreated so files from an earlier run cannot
                        // satisfy CheckIsCopy or the result check in RefreshWork.
                        if (Directory.Exists(workingDir))
                        {
                            Directory.Delete(workingDir, true);
                        }
                        Directory.CreateDirectory(workingDir);

                        // The row's plan is looked up by id. The built-in default has no
                        // TempParam, which selects the size-only template rewrite.
                        var tempParArr = exposures.First(l => l.ExposureId == panoramaWorkItemList1[i].ExposureName).TempParam;

                        #region 替换模板
                        if (checkBoxCorrection.Checked)
                        {
                            // The chosen template is copied to a temporary file and rewritten into
                            // PTGuiTemplate.pts, leaving the shared file in templatePath\Template
                            // untouched.
                            string templatePath1 = Path.Combine(workingDir, "PTGuiTemporaryTemplate.pts");//临时拼合文件
                            string templatePath2 = Path.Combine(workingDir, "PTGuiTemplate.pts");
                            File.Copy(templatePath + "\\Template\\" + templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[i].TemplateName).PanoramaTemplateFileName, templatePath1, true);

                            double pitch = 0;
                            double roll = 0;
                            // A missing or non-numeric field leaves pitch or roll at 0, so that
                            // axis is not corrected but the point still gets a template.
                            try
                            {
                                pitch = double.Parse(parList[i].Split(Convert.ToChar(","))[5]) + offsetPitch;
                            }
                            catch (Exception ex)
                            {
                                // 忽略这个异常
                            }
                            try
                            {
                                roll = double.Parse(parList[i].Split(Convert.ToChar(","))[6]) + offsetRoll;
                            }
                            catch (Exception ex)
                            {
                                // 忽略这个异常
                            }
                            if (tempParArr == null)
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, pitch, roll, panoramaSize);
                            }
                            else
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, pitch, roll, panoramaSize,
                                    tempParArr.Pmoptvignettingmode, tempParArr.Pmoptexposuremode, tempParArr.Pmoptwbmode, tempParArr.Pmoptflaremode, tempParArr.Pmoptcameracurvemode, tempParArr.Exposurecorrection);
                            }
                        }
                        else
                        {
                            string templatePath1 = Path.Combine(workingDir, "PTGuiTemporaryTemplate.pts");//临时拼合文件
                            string templatePath2 = Path.Combine(workingDir, "PTGuiTemplate.pts");
                            File.Copy(templatePath + "\\Template\\" + templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[i].TemplateName).PanoramaTemplateFileName, templatePath1, true);
                            if (tempParArr == null)
                            {
                                PanoramaOperation.ChangePtSize(templatePath1, templatePath2, panoramaSize);
                            }
                            else
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, panoramaSize,
                                tempParArr.Pmoptvignettingmode, tempParArr.Pmoptexposuremode, tempParArr.Pmoptwbmode, tempParArr.Pmoptflaremode, tempParArr.Pmoptcameracurvemode, tempParArr.Exposurecorrection);
                            }
                        }
                        #endregion

                        keyValues[0] = i.ToString();
                        keyValues[1] = workingDir;
                        mathArrayList.Add(keyValues);
                    }
                }
                WpdCommon.CopyCache(sdHashTable, mathArrayList);

                //等待缓冲完成才进行下一步。
                for (var i = 0; i < panoramaWorkItemList1.Count; i++)
                {
                    if (panoramaWorkItemList1[i].PanoramaCheck)
                    {
                        // Checks once per second with no time limit, so isCopyCache stays false
                        // until every checked point is complete.
                        while (true)
                        {
                            if (!CheckIsCopy(panoramaWorkItemList1[i].PanoramaNumber))
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Photos are copied synchronously, one row at a time in grid order. Because
                // stitch() waits on each folder, stitching can start on early rows while later
                // ones are still copying.
                for (var i = 0; i < panoramaWorkItemList1.Count; i++)
                {
                    if (panoramaWorkItemList1[i].PanoramaCheck)
                    {
                        string workingDir = Path.Combine(labelOut.Text, "Out\\Backup\\" + panoramaWorkItemList1[i].PanoramaNumber);
                        // Folder and copy errors are ignored here; readiness is judged later by
                        // CheckIsCopy.
                        try
                        {
                            if (Directory.Exists(workingDir))
                            {
                                Directory.Delete(workingDir, true);
                            }
                            Directory.CreateDirectory(workingDir);
                        }
                        catch
                        {

                        }

                        string[] tempPhotos = cameraArrayPotosList[i];
                        string[] cachePhotos = new string[tempPhotos.Length];
                        for (int j = 0; j < tempPhotos.Length; j++)
                        {
                            // Photo j+1 is stored under ChangeIndex(j+1, offsetIndex). With offset
                            // 2, upload order 1,2,3,4,5,6 is stored as 4,5,1,2,3,6.
                            string cachePhoto = workingDir + "\\" + ChangeIndex(j + 1, offsetIndex).ToString() + ".~!@#$.JPG";
                            cachePhotos[j] = cachePhoto;
                            try
                            {

                                File.Copy(tempPhotos[j], cachePhoto, true);
                            }
                            catch
                            {

                            }
                        }
                        // Appended even if copies failed, so cacheArrayPotosList keeps exactly one
                        // entry per row.
                        cacheArrayPotosList.Add(cachePhotos);

                        var tempParArr = exposures.First(l => l.ExposureId == panoramaWorkItemList1[i].ExposureName).TempParam;
                        #region 替换模板
                        if (checkBoxCorrection.Checked)
                        {
                            string templatePath1 = Path.Combine(workingDir, "PTGuiTemporaryTemplate.pts");//临时拼合文件
                            string templatePath2 = Path.Combine(workingDir, "PTGuiTemplate.pts");
                            // In this mode stitch() waits for PTGuiTemplate.pts to exist. It is
                            // written only by the PanoramaOperation call below, after this row's
                            // photos are copied.
                            File.Copy(templatePath + "\\Template\\" + templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[i].TemplateName).PanoramaTemplateFileName, templatePath1, true);

                            double pitch = 0;
                            double roll = 0;
                            try
                            {
                                pitch = double.Parse(parList[i].Split(Convert.ToChar(","))[5]) + offsetPitch;
                            }
                            catch (Exception ex)
                            {
                                // 忽略这个异常
                            }
                            try
                            {
                                roll = double.Parse(parList[i].Split(Convert.ToChar(","))[6]) + offsetRoll;
                            }
                            catch (Exception ex)
                            {
                                // 忽略这个异常
                            }

                            if (tempParArr == null)
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, pitch, roll, panoramaSize);
                            }
                            else
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, pitch, roll, panoramaSize,
                                    tempParArr.Pmoptvignettingmode, tempParArr.Pmoptexposuremode, tempParArr.Pmoptwbmode, tempParArr.Pmoptflaremode, tempParArr.Pmoptcameracurvemode, tempParArr.Exposurecorrection);
                            }
                        }
                        else
                        {
                            string templatePath1 = Path.Combine(workingDir, "PTGuiTemporaryTemplate.pts");//临时拼合文件
                            string templatePath2 = Path.Combine(workingDir, "PTGuiTemplate.pts");
                            File.Copy(templatePath + "\\Template\\" + templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[i].TemplateName).PanoramaTemplateFileName, templatePath1, true);

                            if (tempParArr == null)
                            {
                                PanoramaOperation.ChangePtSize(templatePath1, templatePath2, panoramaSize);
                            }
                            else
                            {
                                PanoramaOperation.RotationPt(templatePath1, templatePath2, panoramaSize,
                                tempParArr.Pmoptvignettingmode, tempParArr.Pmoptexposuremode, tempParArr.Pmoptwbmode, tempParArr.Pmoptflaremode, tempParArr.Pmoptcameracurvemode, tempParArr.Exposurecorrection);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Unchecked rows get null to keep the list index-aligned with the grid.
                        cacheArrayPotosList.Add(null);
                    }
                }
            }


            // The flag is set before the message box opens on this worker thread, so stopping is
            // already allowed while the message is shown.
            isCopyCache = true;
            MessageBox.Show("照片已完成缓冲！", "提示信息", MessageBoxButtons.OK);
        }

        /// <summary>
        ///更改索引
        /// </summary>
        /// <param name="index">上传的顺序</param>
        /// <param name="OffsetIndex">中间位置索引</param>
        /// <returns></returns>
        private int ChangeIndex(int index, int OffsetIndex)
        {
            // Positions 6 and 7 keep their number. Positions 1 to 5 move down by OffsetIndex and wrap
            // within 1..5, so index 2 with offset 2 gives 0, which becomes 5; offset 0 leaves
            // every index unchanged.
            if (index >= 6)
            {
                return index;
            }
            else
            {
                int tempIndex = index - OffsetIndex;
                if (tempIndex < 1)
                {
                    tempIndex = tempIndex + 5;
                }
                return tempIndex;
            }
        }
        #endregion

        /// <summary>
        /// 判断是否有足够的空间能缓存图片
        /// </summary>
        /// <returns></returns>
        private bool IsCopy()
        {
            // Estimates 50 MiB plus 0.25% of panoramaSize in MiB per checked point: panoramaSize
            // 8000 adds 20, so ten points need 700 MiB. It compares this with free space on the
            // drive matching the output path.
            double cacheSize = 0;
            double freeSpace = 0;
            // For D:\Work this gives D:, which is matched at position 0 against drive names such
            // as D:\.
            string outPath = labelOut.Text.Substring(0, 2);
            int count = 0;
            if (sn == "PD1210" || sn=="TP0521")
            {
                count = 7;
            }
            else
            {
                count = 6;
            }
            try
            {
                // The photo path count must be 7 for PD1210/TP0521 and 6 otherwise, or the check
                // stops with a message.
                if (photoArrayPaths.Count == count)
                {
                    DriveInfo[] allDrives = DriveInfo.GetDrives();
                    if (allDrives != null && allDrives.Length > 0)
                    {
                        HardDiskPartition part = null;

                        foreach (DriveInfo driver in allDrives)
                        {
                            if (driver.DriveType.ToString() != "Removable" && driver.DriveType.ToString() != "Fixed")
                            {
                                continue;
                            }
                            int index = Convert.ToInt32(driver.DriveType);

                            if (driver.Name.IndexOf(outPath.ToUpper()) == 0)
                            {
                                freeSpace = driver.TotalFreeSpace;
                            }
                        }

                        int offset = Convert.ToInt32(panoramaSize * 0.0025);
                        cacheSize = GetCopyPhotoCount() * (50 + offset) * 1024 * 1024;
                    }
                }
                else
                {
                    MessageBox.Show("读取相片位置信息不对！", "系统提示");
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("验证本地空间是否足够图片缓存到本地报错：" + ex.ToString(), "系统提示");
                return false;
            }
            // Both values near zero happens when no removable or fixed drive matched or no point
            // is checked; the user then confirms the space by hand.
            if (freeSpace < 0.001 && cacheSize < 0.001)
            {
                if (MessageBox.Show("您确定输出目录有足够的使用空间吗？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Otherwise the free space must strictly exceed the estimate.
                if (freeSpace > cacheSize)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// 获取合并照片数
        /// </summary>
        /// <returns></returns>
        private double GetCopyPhotoCount()
        {
            // Counts checked rows as a double so IsCopy can multiply it directly into a byte size.
            double count = 0;
            for (int i = 0; i < panoramaWorkItemList1.Count; i++)
            {
                if (panoramaWorkItemList1[i].PanoramaCheck)
                {
                    count++;
                }
            }
            return count;
        }

        #region  云拼合程序
        private void CloudSuture()
        {
            // Runs until stopped or the bar is full. Each pass walks all rows, collects finished
            // work through RefreshWork and starts the next row isWork accepts; rows marked 重新执行
            // after a timeout are picked up on a later pass.
            isCloudSuture = true;
            // Both dictionaries are replaced per run, so entries left by a stopped run are not
            // collected again.
            switchHt = new Dictionary<string, int>();
            premiumHt = new Dictionary<string, int>();
            System.Threading.Thread.Sleep(2000);

            while (true)
            {
                for (int i = 0; i < panoramaWorkItemList1.Count; i++)
                {
                    RefreshWork();
                    // btnProperty true means StopWork was called. The loop resets the bar and
                    // button images, then clears isCloudSuture so StartStitch may start again.
                    if (btnProperty)//判断是否停止工作
                    {
                        isCloudSuture = false;
                        progressBar1.Value = 0;
                        delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.视频拼合;
                        stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.开始拼合;
                        return;
                    }
                    else if (isWork(i))
                    {
                        // Waits until switchHt is empty, polling RefreshWork every 500 ms, so only
                        // one point is with the stitcher at a time. A stop during the wait leaves
                        // this loop, and the point is then still started.
                        while (true)
                        {
                            if (switchHt.Count >= 1)
                            {
                                if (!btnProperty)
                                {
                                    RefreshWork();
                                    System.Threading.Thread.Sleep(500);
                                }
                                else
                                {
                                    break;

                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        try
                        {
                            // Add throws if the key is already present; the exception is ignored
                            // and the existing entry stays.
                            switchHt.Add(panoramaWorkItemList1[i].PanoramaNumber, i);
                        }
                        catch
                        {

                        }
                        // stitch() blocks until the point's files are cached. BeginTime is set
                        // only after it returns, so the timeout in RefreshWork counts from the
                        // stitcher launch.
                        stitch(panoramaWorkItemList1[i].PanoramaNumber);
                        panoramaWorkItemList1[i].MontageState = "拼合中";
                        panoramaWorkItemList1[i].BeginTime = DateTime.Now;
                    }
                }

                // Rows skipped by isWork also advance the bar, so it reaches Maximum once every
                // row is finished or skipped; otherwise the loop makes another pass.
                if (progressBar1.Value == progressBar1.Maximum)
                {
                    isCloudSuture = false;
                    return;
                }
            }
        }
        #endregion

        #region 云拼合检测工作缓冲区是否已经完成拼合
        private void RefreshWork()
        {
            // A point is done when its PTGuiTemplate.jpg exists and no process with ptgui in its
            // name is running. Each branch that removes from switchHt returns at once, since
            // changing the dictionary during foreach would break the enumerator.
            foreach (KeyValuePair<string, int> de in switchHt)
            {
                try
                {
                    string tempPath = Path.Combine(labelOut.Text, "Out");
                    var n = de.Key;

                    string sourcePath = tempPath + "\\Backup\\" + n + "\\" + "PTGuiTemplate.jpg";
                    if (File.Exists(sourcePath) && !IsExistPtGuiProcess())
                    {
                        // With no ground image path, the result is copied straight to Out.
                        // Otherwise it goes through Premium on a background thread.
                        if (labelImagePath.Text.Equals(""))
                        {
                            var imageName = de.Key;
                            if (isDelayVideo)
                            {
                                // In delay-video mode the output is named by GeneratePhotoName's
                                // sequence, for example 0003.jpg, so the frames sort in capture
                                // order.
                                imageName = dic_photoName[de.Key];
                            }
                            File.Copy(sourcePath, tempPath + "\\" + imageName + ".jpg", true);
                            panoramaLogger.Debug("全景拼合完成!名称:" + panoramaWorkItemList1[de.Value].PanoramaNumber);
                            panoramaWorkItemList1[de.Value].MontageState = "完成";
                            progressBar1.Value++;
                            // Deleting the result file stops a later check from counting this
                            // point twice.
                            File.Delete(tempPath + "\\Backup\\" + de.Key + "\\" + "PTGuiTemplate.jpg");
                            switchHt.Remove(de.Key);
                        }
                        else
                        {
                            if (!Directory.Exists(tempPath + "\\Backup\\" + de.Key + "\\Premium"))
                            {
                                Directory.CreateDirectory(tempPath + "\\Backup\\" + de.Key + "\\Premium");
                            }

                            File.Copy(sourcePath, tempPath + "\\Backup\\" + de.Key + "\\Premium\\" + "PTGuiTemplate.jpg", true);
                            panoramaWorkItemList1[de.Value].MontageState = "补地中";
                            object[] pars = new object[3];
                            pars[0] = tempPath + "\\Backup\\" + de.Key + "\\Premium\\";
                            pars[1] = de.Key;
                            pars[2] = de.Value;
                            // The entry is removed before Premium starts, so CloudSuture can send
                            // the next point to the stitcher while the ground patch is made. The
                            // row stays 补地中 until Premium marks it 完成.
                            switchHt.Remove(de.Key);
                            ParameterizedThreadStart pts = new ParameterizedThreadStart(Premium);
                            Thread thread = new Thread(pts);
                            thread.IsBackground = true;
                            thread.Start(pars);
                        }
                        return;
                    }
                    else
                    {
                        if (panoramaWorkItemList1[de.Value].MontageState == "拼合中")
                        {
                            // With overTime 600, a point started at 10:00:00 times out on the
                            // first check after 10:10:00. All ptgui processes are killed and the
                            // row becomes 重新执行, which isWork accepts again.
                            if (panoramaWorkItemList1[de.Value].BeginTime.AddSeconds(overTime) < DateTime.Now)
                            {
                                deleteProcess();
                                panoramaWorkItemList1[de.Value].MontageState = "重新执行";
                                switchHt.Remove(de.Key);
                                return;
                            }
                        }
                    }
                }
                catch
                {
                    // An exception in the checks falls back to the same timeout handling, so the
                    // point is retried after the timeout instead of stopping the loop.
                    if (panoramaWorkItemList1[de.Value].MontageState == "拼合中")
                    {
                        if (panoramaWorkItemList1[de.Value].BeginTime.AddSeconds(overTime) < DateTime.Now)
                        {
                            deleteProcess();
                            panoramaWorkItemList1[de.Value].MontageState = "重新执行";
                            switchHt.Remove(de.Key);
                            return;
                        }
                    }
                }
            }
        }

        private void deleteProcess()
        {
            // Kills every process whose name contains ptgui. If the listing or any Kill throws,
            // the whole scan repeats, and the method returns only after one scan runs without an
            // exception.
            while (true)
            {
                try
                {
                    Process[] ps = System.Diagnostics.Process.GetProcesses();
                    foreach (Process p in ps)
                    {
                        if (p.ProcessName.ToLower().Contains("ptgui"))
                        {
                            p.Kill();
                        }
                    }
                }
                catch
                {
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Serves as the second readiness test in RefreshWork: a result file alone is not enough
        /// while a stitcher process still exists.
        /// </summary>
        private bool IsExistPtGuiProcess()
        {
            Process[] ps = System.Diagnostics.Process.GetProcesses();
            foreach (Process p in ps)
            {
                if (p.ProcessName.ToLower().Contains("ptgui"))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 补地拼接程序
        private void Premium(object parList)
        {
            // pars holds the Premium folder path ending in a backslash, the PanoramaNumber and the
            // row index, as packed by RefreshWork.
            object[] pars = parList as object[];

            string prepath = pars[0].ToString();
            string panoramaNumber = pars[1].ToString();
            int index = Convert.ToInt32(pars[2]);

            // Reads CameraVersion.txt the same way as CopyCache; only the pitch and roll offsets
            // are used below.
            string path = templatePath + "\\CameraVersion.txt";
            IList<string> parList1 = CommonHelper.GetInfoText(path);
            int offsetIndex = 0;
            double offsetPitch = 0;
            double offsetRoll = 0;
            if (sn == "PD1210" || sn == "TP0521")
            {
                if (parList1.Count == 9)
                {
                    offsetIndex = Convert.ToInt32(parList1[8]);
                }
                if (parList1.Count == 11)
                {
                    offsetIndex = Convert.ToInt32(parList1[8]);
                    offsetPitch = Convert.ToDouble(parList1[9]);
                    offsetRoll = Convert.ToDouble(parList1[10]);
                }
            }
            else
            {
                if (parList1.Count == 8)
                {
                    offsetIndex = Convert.ToInt32(parList1[7]);
                }
                if (parList1.Count == 10)
                {
                    offsetIndex = Convert.ToInt32(parList1[7]);
                    offsetPitch = Convert.ToDouble(parList1[8]);
                    offsetRoll = Convert.ToDouble(parList1[9]);
                }
            }

            if (Directory.Exists(prepath))
            {
                // Waits with no time limit until the copied result is fully written.
                while (true)
                {
                    if (CommonHelper.isFileComplete(prepath + "\\PTGuiTemplate.jpg") == true)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }

                // The helper scripts come from Info\b on 64-bit Windows and Info\a otherwise.
                // b.bat gets the stitched image, and the code then works with PTGuiTemplate_u, _d,
                // _b, _f, _l and _r in the same folder.
                string appPath = Application.StartupPath + "\\Info\\";
                if (is64Bit)
                {
                    appPath = appPath + "b\\";
                }
                else
                {
                    appPath = appPath + "a\\";
                }

                Process p = new Process();
                p.StartInfo.FileName = appPath + "b.bat";
                p.StartInfo.Arguments = " \"" + prepath + "PTGuiTemplate.jpg\"";
                p.StartInfo.CreateNoWindow = false;  //true 专家模式
                p.StartInfo.UseShellExecute = true; //使用CMD执行
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//如果是专家模式一定把这行注释去掉
                p.Start();
                System.Threading.Thread.Sleep(1000);
                // WaitForExit blocks this background thread until the script ends, so the face
                // files exist before they are read.
                p.WaitForExit();

                // imageSize 4000x2000 gives width 4000 and height 2000. Text without an x makes
                // Substring throw, which ends this thread.
                int width = Convert.ToInt32(imageSize.Substring(0, imageSize.IndexOf("x")));
                int heigth = Convert.ToInt32(imageSize.Substring(imageSize.IndexOf("x") + 1, imageSize.Length - imageSize.IndexOf("x") - 1));
                double pitch = 0;
                double roll = 0;
                bool isPath = false;

                // pitch and roll stay 0 unless correction is on. Then they come from fields 5 and
                // 6 of the record at this row index, plus the CameraVersion offsets.
                if (checkBoxCorrection.Checked)
                {
                    var infoList = CommonHelper.GetInfoText(templatePath + "\\info.txt");
                    var parList2 = CommonHelper.GetRealInfoText(infoList);
                    try
                    {
                        pitch = double.Parse(parList2[index].Split(Convert.ToChar(","))[5]) + offsetPitch;
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        roll = double.Parse(parList2[index].Split(Convert.ToChar(","))[6]) + offsetRoll;
                    }
                    catch (Exception ex)
                    {

                    }
                    // A nearly level camera, with pitch between -11 and 11 and roll beyond ±169,
                    // selects the _u image instead of _d, with converted angles.
                    if (pitch > -11 && pitch < 11 && (roll > 169 || roll < -169))
                    {
                        isPath = true;
                    }
                }
                if (isPath)
                {
                    double patchPitch = 0;
                    double patchRoll = 0;
                    // For example, pitch 5 and roll 175 give patchPitch -5 and patchRoll 5; pitch -3 and roll
                    // -172 give patchPitch 3 and patchRoll -8.
                    if (pitch > 0 || (pitch < 0 && roll < 0))
                    {
                        patchPitch = pitch * -1;
                    }
                    else
                    {
                        patchPitch = pitch;
                    }

                    if (roll > 0)
                    {
                        patchRoll = (roll - 180) * -1;
                    }
                    else
                    {
                        patchRoll = (roll + 180) * -1;
                    }

                    // CombinImage merges the ground image into the chosen face. The result is
                    // saved under a new name, then copied over the original face so a.bat receives
                    // it under its usual file name.
                    Image img = CommonHelper.CombinImage(prepath + "PTGuiTemplate_u.jpg", labelImagePath.Text, patchPitch, patchRoll, width, heigth);
                    img.Save((prepath + "PTGuiTemplatePremium_u.jpg").Replace('\\', Path.DirectorySeparatorChar));
                    img.Dispose();
                    System.IO.File.Copy(prepath + "PTGuiTemplatePremium_u.jpg", prepath + "PTGuiTemplate_u.jpg", true);

                    // a.bat takes six face images, and the patched face is passed second in both
                    // branches.
                    Process p1 = new Process();
                    p1.StartInfo.FileName = appPath + "a.bat";
                    string arguments = " \"" + prepath + "PTGuiTemplate_b.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_u.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_f.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_l.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_r.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_d.jpg\"";
                    p1.StartInfo.Arguments = arguments;
                    p1.StartInfo.CreateNoWindow = false;  //true 专家模式
                    p1.StartInfo.UseShellExecute = true; //使用CMD执行
                    p1.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//如果是专家模式一定把这行注释去掉
                    p1.Start();
                    p1.WaitForExit();
                }
                else
                {
                    // Here pitch and roll go to CombinImage unchanged, and both are 0 when
                    // correction is off.
                    Image img = CommonHelper.CombinImage(prepath + "PTGuiTemplate_d.jpg", labelImagePath.Text, pitch, roll, width, heigth);
                    img.Save((prepath + "PTGuiTemplatePremium_d.jpg").Replace('\\', Path.DirectorySeparatorChar));
                    img.Dispose();
                    System.IO.File.Copy(prepath + "PTGuiTemplatePremium_d.jpg", prepath + "PTGuiTemplate_d.jpg", true);

                    Process p1 = new Process();
                    p1.StartInfo.FileName = appPath + "a.bat";
                    string arguments = " \"" + prepath + "PTGuiTemplate_b.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_d.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_f.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_l.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_r.jpg\"";
                    arguments += " \"" + prepath + "PTGuiTemplate_u.jpg\"";
                    p1.StartInfo.Arguments = arguments;
                    p1.StartInfo.CreateNoWindow = false;  //true 专家模式
                    p1.StartInfo.UseShellExecute = true; //使用CMD执行
                    p1.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//如果是专家模式一定把这行注释去掉
                    p1.Start();
                    p1.WaitForExit();
                }

                string outputPath = Path.Combine(labelOut.Text, "Out");
                string imageName = panoramaNumber;
                if (isDelayVideo)
                {
                    imageName = dic_photoName[panoramaNumber];
                }
                // The result read back is PTGuiTemplate_sphere.jpg in the Premium folder. It is
                // saved to Out under the point name or the sequence name.
                File.Copy(prepath + "PTGuiTemplate_sphere.jpg", outputPath + "\\" + imageName + ".jpg", true);
                File.Delete(outputPath + "\\Backup\\" + panoramaNumber + "\\" + "PTGuiTemplate.jpg");

                // The Premium folder is deleted after the copy. Remove on the key RefreshWork
                // already dropped just returns false.
                Directory.Delete(prepath, true);
                switchHt.Remove(panoramaNumber);
                panoramaWorkItemList1[index].MontageState = "完成";
                // Incremented from this thread; messageTimer_Tick sees the full bar and ends the
                // run.
                progressBar1.Value++;
            }
        }
        #endregion

        #region 拼合照片
        /// <summary>
        /// Waits for a point's inputs, then launches the stitcher in batch mode on its template
        /// without waiting for it to exit; RefreshWork detects the result. In the TE-SE-3
        /// distinguishing mode only the six photos are awaited, otherwise PTGuiTemplate.pts is
        /// awaited as well.
        /// </summary>
        private void stitch(string panoramaNumber)
        {
            string workingDir = Path.Combine(labelOut.Text, "Out\\Backup\\" + panoramaNumber);
            if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1) && isDistinguish)
            {
                while (!CheckIsCopy(panoramaNumber))
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
            else
            {
                while (!File.Exists(workingDir + "\\PTGuiTemplate.pts") || !CheckIsCopy(panoramaNumber))
                {
                    System.Threading.Thread.Sleep(500);
                }
            }

            if (isDelayVideo)
            {
                // From the second point of a delay-video run on, the template is rewritten with
                // the values held in TemplateHb, so later frames share settings taken from an
                // earlier stitched point.
                if (consultIndex != 0 && TemplateHb != null)
                {
                    // A point retried after a timeout already has TempPTGuiTemplate.pts from its
                    // first try: it is overwritten.
                    File.Copy(workingDir + "\\" + "PTGuiTemplate.pts", workingDir + "\\" + "TempPTGuiTemplate.pts", true);
                    File.Delete(workingDir + "\\" + "PTGuiTemplate.pts");
                    CommonHelper.ChangeYsMB(workingDir + "\\" + "TempPTGuiTemplate.pts", workingDir + "\\" + "PTGuiTemplate.pts", TemplateHb);
                }
            }

            Process p = new Process();
            p.StartInfo.FileName = runStitcherPath;
            // The template path is quoted so a folder with spaces reaches the stitcher as one
            // argument.
            p.StartInfo.Arguments = " -batch -x \"" + workingDir + "\\PTGuiTemplate.pts\"";
            // A StitchHidden value of 0 launches through the shell with a hidden window; any other
            // value starts the stitcher directly with no window.
            if (stitchHidden == "0")
            {
                p.StartInfo.CreateNoWindow = false;  //true 专家模式
                p.StartInfo.UseShellExecute = true; //使用CMD执行
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//如果是专家模式一定把这行注释去掉
            }
            else
            {
                p.StartInfo.CreateNoWindow = true;  //true 专家模式
                p.StartInfo.UseShellExecute = false; //使用CMD执行
            }
            p.Start();

            if (isDelayVideo)
            {
                // With consultInterval 10, calls 1, 11, 21 and so on sleep 60 seconds and then
                // read TemplateHb from this point's template.
                consultIndex++;
                if (consultIndex % consultInterval == 1)
                {
                    Thread.Sleep(60000);
                    CommonHelper.GetTemplate(workingDir + "\\" + "PTGuiTemplate.pts",out TemplateHb);
                }
            }
        }

        /// <summary>
        /// Runs on each messageTimer tick under objLock. During a run it refreshes the grid, and
        /// once the bar is full it either builds the delay video or stops the run, reports
        /// completion and optionally deletes Out\Backup.
        /// </summary>
        private void messageTimer_Tick(object sender, TickEventEventArgs e)
        {
            lock (objLock)
            {
                if (!btnProperty)
                {
                    PanoramaGridRefresh();
                    if (progressBar1.Value == progressBar1.Maximum)//全部拼合完成
                    {
                        if (isDelayVideo)
                        {
                            GenerateDelayVideo();
                        }
                        else
                        {
                            if (stitchBtn.InvokeRequired)
                            {

                                // The delegate rechecks btnProperty because it runs later on the
                                // UI thread, and the run may have been stopped in the meantime.
                                MethodInvoker method1 = delegate
                                {
                                    if (!btnProperty)
                                    {
                                   
                                        StopWork();
                                        MessageBox.Show("全景图片拼合完成！", "提示信息", MessageBoxButtons.OK);
                                        progressBar1.Value = 0;
                                        // With checkBoxCache checked, the whole Out\Backup folder
                                        // is deleted after the run; errors are shown, not thrown.
                                        if (checkBoxCache.Checked)
                                        {
                                            try
                                            {
                                                string cachePath = System.IO.Path.Combine(labelOut.Text, "Out\\Backup");
                                                if (Directory.Exists(cachePath))
                                                {
                                                    Directory.Delete(cachePath,true);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(ex.ToString());
                                            }
                                        }
                                    }
                                };
                                stitchBtn.Invoke(method1);//停止拼合停止
                            }
                            else
                            {
                                StopWork();//停止拼合
                                MessageBox.Show("上传全景拼合完成！", "提示信息", MessageBoxButtons.OK);
                                progressBar1.Value = 0;
                                if (checkBoxCache.Checked)
                                {
                                    try
                                    {
                                        string cachePath = System.IO.Path.Combine(labelOut.Text, "Out\\Backup");
                                        if (Directory.Exists(cachePath))
                                        {
                                            Directory.Delete(cachePath, true);
                                        }
                                    }
                                    catch(Exception ex)
                                    {
                                        MessageBox.Show(ex.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }/// <summary>
         /// 刷新全景点列表
         /// </summary>
        private void PanoramaGridRefresh()
        {
            // Invoke marshals the refresh to the UI thread and waits for it. Exceptions are
            // logged, so timer ticks and stop requests keep working.
            this.gridPanoramaWorkItemList.Invoke(new MethodInvoker(delegate ()
            {
                try
                {
                    this.gridPanoramaWorkItemList.Refresh();
                }
                catch (Exception exception)
                {
                    panoramaLogger.Debug("刷新全景点列表报错！", exception);
                }
            }), null);
        }

        /// <summary>
        /// Returns the form to idle, which is the stop signal CloudSuture polls. It then refreshes
        /// the grid and ends the stitcher and ffmpeg processes through DealProcess.
        /// </summary>
        private void StopWork()
        {
            setEnabled(true);
            btnProperty = true;
            PanoramaGridRefresh();
            DealProcess();
        }

        /// <summary>
        /// 判断当前工作点是否需要拼合
        /// </summary>
        /// <param name="i">当前工作点需要判断的序号</param>
        /// <returns></returns>
        private bool isWork(int i)
        {
            // Unchecked rows still at 未执行 are marked 不处理 and counted on the bar once. Rows at 未执行
            // or 重新执行 are started, and rows that are 拼合中, 补地中, 完成 or 不处理 are skipped.
            if (!panoramaWorkItemList1[i].PanoramaCheck && panoramaWorkItemList1[i].MontageState == "未执行")
            {
                panoramaLogger.Debug("全景拼合不处理!名称:" + panoramaWorkItemList1[i].PanoramaNumber);
                panoramaWorkItemList1[i].MontageState = "不处理";
                progressBar1.Value++;
                return false;
            }
            else if (panoramaWorkItemList1[i].MontageState == "未执行" || panoramaWorkItemList1[i].MontageState == "重新执行")
            {
                return true;
            }
            return false;

        }
        #endregion

        #region 显示缓冲图片
        private void gridPanoramaWorkItemList_Click(object sender, EventArgs e)
        {
            try
            {
                // Column 7 is the image name column; clicking it previews the row's photos.
                if (gridPanoramaWorkItemList.CurrentCell.ColumnIndex == 7 && gridPanoramaWorkItemList.CurrentCell.RowIndex > (-1))
                {
                    //当前工作为拍照工作时，读取SD卡价图片
                    if ((sn.IndexOf("TE-SE-3") > -1 || sn.IndexOf("TEPCSE3") > -1) && isDistinguish && btnProperty)
                    {
                        PotoImageForm potoImageForm = new PotoImageForm(this.gridPanoramaWorkItemList.CurrentCell.RowIndex, sdHashTable,labelOut.Text);
                        potoImageForm.ShowDialog();
                    }
                    else
                    {
                        string[] arr = null;
                        // Cached copies are shown once caching is done. Rows with no cached array,
                        // including unchecked rows, fall back to the source photos; if the first
                        // file is missing, the camera must be connected.
                        if (isCopyCache)
                        {
                            arr = cacheArrayPotosList[gridPanoramaWorkItemList.CurrentCell.RowIndex];
                        }
                        if (arr == null)
                        {
                            arr = cameraArrayPotosList[gridPanoramaWorkItemList.CurrentCell.RowIndex];
                        }
                        if (arr.Length > 0)
                        {
                            if (!File.Exists(arr[0]))
                            {
                                MessageBox.Show("请连接相机查看图片信息");
                                return;
                            }
                        }
                        if (sn == "PD1210" || sn=="TP0521")
                        {
                            PotoImageFormPro potoImageFormPro = new PotoImageFormPro(arr);
                            potoImageFormPro.ShowDialog();
                        }
                        else
                        {
                            PotoImageForm potoImageForm = new PotoImageForm(arr);
                            potoImageForm.ShowDialog();
                        }

                    }
                }
            }
            catch
            {

            }
        }

        #endregion

        #region 杀死合并进程 弹框左上角包含PTGUI 进程
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs every second while the form is open, passing a fixed name to
            // CommonHelper.DealProcess.
            CommonHelper.DealProcess("HERO4 Silver");//杀死合并进程
        }
        #endregion

        #region 导出至Excel
        /// <summary>
        /// Filter index 1 selects the .xls entry.
        /// </summary>
        string fileFilter = "Excel文?件t(97-2003)|*.xls|Excel文?件t(2007)|*.xlsx";
        private void exportToExcel_Click(object sender, EventArgs e)
        {
            
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = fileFilter;
            fileDialog.RestoreDirectory = true;
            fileDialog.FilterIndex = 1;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = fileDialog.FileName;
                IList<SimpleWorkShowItem> arrays = new List<SimpleWorkShowItem>();
                for (int i = 0; i < panoramaWorkItemList1.Count; i++)
                {
                    SimpleWorkShowItem tempShow = new SimpleWorkShowItem();
                    if (panoramaWorkItemList1[i].PanoramaCheck)
                    {
                        tempShow.PanoramaCheck = "是";
                    }
                    else
                    {
                        tempShow.PanoramaCheck = "否";
                    }
                    
                    tempShow.PanoramaNumber = panoramaWorkItemList1[i].PanoramaNumber;
                    // Ids are mapped back to names from templates and exposures. An id missing
                    // from either list makes First throw, and the export stops.
                    tempShow.TemplateName =templates.First(p => p.PanoramaTemplateId == panoramaWorkItemList1[i].TemplateName).PanoramaTemplateName;
                    tempShow.ExposureName = exposures.First(p => p.ExposureId == panoramaWorkItemList1[i].ExposureName).ExposureName;
                    tempShow.MontageState = panoramaWorkItemList1[i].MontageState;
                    tempShow.ImageName = panoramaWorkItemList1[i].ImageName;
                    tempShow.Pitch = panoramaWorkItemList1[i].Pitch;
                    tempShow.Roll = panoramaWorkItemList1[i].Roll;
                    arrays.Add(tempShow);
                }
                // ExcelHelper turns the rows into a table under excelHeader, then writes the file
                // with NPOI.
                DataTable dataTable = ExcelHelper.ToDataTable(arrays, excelHeader);
                ExcelHelper.ExportExcelWithAspose(dataTable, path);
                MessageBox.Show("Excel导出成功！");
            }

        }
        #endregion

        #region 
        private void ResetMontageState()
        {
            for (int i = 0; i < panoramaWorkItemList1.Count; i++)
            {
                panoramaWorkItemList1[i].MontageState = "未执行";
            }
        }
        #endregion

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // An IsDel value of 1 triggers a one-time warning. Both values are reset, so the
            // warning does not repeat on the next start.
            if (RunRecordIni.IsDel == "1")
            {
                MessageBox.Show("检测到上次删除相机数据异常,可能会影响到相机的正常使用,请接入相机重试删除操作!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                RunRecordIni.IsDel = "0";
                RunRecordIni.DelType = "";
            }
        }

        #region 延时视频拼合
        private void delayVideoBtn_Click(object sender, EventArgs e)
        {
            // While a run is active, this button acts as a stop through StartStitch.
            if (!btnProperty)
            {
                StartStitch();
            }
            else
            {

                var delayVideoForm = new DelayVideoForm();
                if (delayVideoForm.ShowDialog() == DialogResult.OK)
                {
                    // isDelayVideo is set before StartStitch, so setEnabled swaps the button roles
                    // and RefreshWork and Premium use the sequence names. A cancelled dialog
                    // leaves normal mode.
                    isDelayVideo = true;
                    resolution = delayVideoForm.resolution;
                    codeType = delayVideoForm.codeType;
                    bitRate = delayVideoForm.bitRate;
                    audioPath = delayVideoForm.audioPath;
                    consultInterval = delayVideoForm.consultInterval;

                    // The names are made before the run, so skipped rows get no number and frames
                    // are numbered without gaps.
                    GeneratePhotoName();
                    consultIndex = 0;
                    StartStitch();
                }
                else
                {
                    isDelayVideo = false;
                }
            }
        }
        #region 生成序列命名的图片名
        Dictionary<string, string> dic_photoName = new Dictionary<string, string>();
        /// <summary>
        /// Numbers checked rows in grid order with four-digit names: if rows 1, 2 and 4 are
        /// checked, they become 0001, 0002 and 0003. A duplicate PanoramaNumber would make Add
        /// throw.
        /// </summary>
        private void GeneratePhotoName()
        {
            dic_photoName.Clear();
            int index = 1;
            for (int i = 0; i < panoramaWorkItemList1.Count; i++)
            {
                if (panoramaWorkItemList1[i].PanoramaCheck)
                {
                    dic_photoName.Add(panoramaWorkItemList1[i].PanoramaNumber, index.ToString().PadLeft(4, '0'));
                    index++;
                }
            }
        }
        #endregion

        #region 生成延时视频
        /// <summary>
        /// Called from messageTimer_Tick. StopWork runs first, so btnProperty is true and later
        /// ticks do nothing. BeginInvoke then shows GenerateVideoForm on the UI thread without
        /// blocking the tick, passing the settings saved in delayVideoBtn_Click and the Out folder
        /// holding the numbered frames.
        /// </summary>
        private void GenerateDelayVideo()
        {
            StopWork();
            string outputPath = this.labelOut.Text + "\\Out";
            this.BeginInvoke(new Action(()=> {
                GenerateVideoForm generateVideoForm = new GenerateVideoForm(this.resolution, this.codeType, this.bitRate, this.audioPath, outputPath);
                if (generateVideoForm.ShowDialog() == DialogResult.OK)
                {
                    MessageBox.Show("视频拼合完成！", "提示信息", MessageBoxButtons.OK);
                    if (checkBoxCache.Checked)
                    {
                        try
                        {
                            string cachePath = System.IO.Path.Combine(this.labelOut.Text, "Out\\Backup");
                            if (Directory.Exists(cachePath))
                            {
                                Directory.Delete(cachePath, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }
                }
                else
                {
                    MessageBox.Show("视频拼合失败！", "提示信息", MessageBoxButtons.OK);
                }
                progressBar1.Value = 0;
            }));  
        }
        #endregion

        #endregion

        /// <summary>
        /// Passes ffmpeg and PTGui to CommonHelper.DealProcess. Failures are logged, so StopWork
        /// still completes.
        /// </summary>
        private void DealProcess()
        {
            try
            {
                CommonHelper.DealProcess("ffmpeg");
                CommonHelper.DealProcess("PTGui");
            }
            catch (Exception ex)
            {
                panoramaLogger.Error(ex);
            }
        }

    }
}
