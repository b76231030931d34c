namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gridPanoramaWorkItemList = new System.Windows.Forms.DataGridView();
            this.ColumnCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.SerialNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanoramaTaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gridPanoramaName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TemplateName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ExposureName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.gridStitchWorkState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.photosName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BeginTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Patch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Roll = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.checkBoxCache = new System.Windows.Forms.CheckBox();
            this.checkBoxCorrection = new System.Windows.Forms.CheckBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelOut = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.photoPathLab = new System.Windows.Forms.Label();
            this.labelImagePath = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.exportToExcel = new System.Windows.Forms.Button();
            this.delayVideoBtn = new System.Windows.Forms.Button();
            this.stitchBtn = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.newPanoramaBtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanoramaWorkItemList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.gridPanoramaWorkItemList);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox1.ForeColor = System.Drawing.Color.Coral;
            this.groupBox1.Location = new System.Drawing.Point(0, 125);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(932, 379);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "工作列表";
            // 
            // gridPanoramaWorkItemList
            // 
            this.gridPanoramaWorkItemList.AllowUserToAddRows = false;
            this.gridPanoramaWorkItemList.AllowUserToDeleteRows = false;
            this.gridPanoramaWorkItemList.AllowUserToOrderColumns = true;
            this.gridPanoramaWorkItemList.BackgroundColor = System.Drawing.SystemColors.Info;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridPanoramaWorkItemList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridPanoramaWorkItemList.ColumnHeadersHeight = 25;
            this.gridPanoramaWorkItemList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridPanoramaWorkItemList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCheck,
            this.SerialNum,
            this.PanoramaTaskName,
            this.gridPanoramaName,
            this.TemplateName,
            this.ExposureName,
            this.gridStitchWorkState,
            this.photosName,
            this.BeginTime,
            this.Patch,
            this.Roll});
            this.gridPanoramaWorkItemList.Location = new System.Drawing.Point(3, 18);
            this.gridPanoramaWorkItemList.Name = "gridPanoramaWorkItemList";
            this.gridPanoramaWorkItemList.RowHeadersVisible = false;
            this.gridPanoramaWorkItemList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridPanoramaWorkItemList.RowTemplate.Height = 23;
            this.gridPanoramaWorkItemList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.gridPanoramaWorkItemList.Size = new System.Drawing.Size(929, 361);
            this.gridPanoramaWorkItemList.TabIndex = 2;
            this.gridPanoramaWorkItemList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridPanoramaWorkItemList_CellContentClick);
            this.gridPanoramaWorkItemList.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.gridPanoramaWorkItemList_EditingControlShowing);
            this.gridPanoramaWorkItemList.Click += new System.EventHandler(this.gridPanoramaWorkItemList_Click);
            // 
            // ColumnCheck
            // 
            this.ColumnCheck.DataPropertyName = "PanoramaCheck";
            this.ColumnCheck.HeaderText = "";
            this.ColumnCheck.Name = "ColumnCheck";
            this.ColumnCheck.Width = 28;
            // 
            // SerialNum
            // 
            this.SerialNum.DataPropertyName = "SerialNum";
            this.SerialNum.HeaderText = "序号";
            this.SerialNum.Name = "SerialNum";
            this.SerialNum.ReadOnly = true;
            this.SerialNum.Width = 35;
            // 
            // PanoramaTaskName
            // 
            this.PanoramaTaskName.DataPropertyName = "PanoramaTask";
            this.PanoramaTaskName.HeaderText = "拍摄工作";
            this.PanoramaTaskName.MinimumWidth = 2;
            this.PanoramaTaskName.Name = "PanoramaTaskName";
            this.PanoramaTaskName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PanoramaTaskName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.PanoramaTaskName.Width = 2;
            // 
            // gridPanoramaName
            // 
            this.gridPanoramaName.DataPropertyName = "PanoramaNumber";
            this.gridPanoramaName.HeaderText = "全景点名称";
            this.gridPanoramaName.Name = "gridPanoramaName";
            this.gridPanoramaName.ReadOnly = true;
            this.gridPanoramaName.Width = 160;
            // 
            // TemplateName
            // 
            this.TemplateName.DataPropertyName = "TemplateName";
            this.TemplateName.HeaderText = "拼合模板";
            this.TemplateName.Name = "TemplateName";
            this.TemplateName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.TemplateName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.TemplateName.Width = 150;
            // 
            // ExposureName
            // 
            this.ExposureName.DataPropertyName = "ExposureName";
            this.ExposureName.HeaderText = "曝光方案";
            this.ExposureName.MaxDropDownItems = 22;
            this.ExposureName.Name = "ExposureName";
            this.ExposureName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // gridStitchWorkState
            // 
            this.gridStitchWorkState.DataPropertyName = "MontageState";
            this.gridStitchWorkState.HeaderText = "工作状态";
            this.gridStitchWorkState.Name = "gridStitchWorkState";
            this.gridStitchWorkState.ReadOnly = true;
            this.gridStitchWorkState.Width = 80;
            // 
            // photosName
            // 
            this.photosName.DataPropertyName = "ImageName";
            this.photosName.HeaderText = "上传信息";
            this.photosName.Name = "photosName";
            this.photosName.ReadOnly = true;
            this.photosName.Width = 250;
            // 
            // BeginTime
            // 
            this.BeginTime.DataPropertyName = "BeginTime";
            this.BeginTime.HeaderText = "BeginTime";
            this.BeginTime.Name = "BeginTime";
            this.BeginTime.Visible = false;
            // 
            // Patch
            // 
            this.Patch.DataPropertyName = "Pitch";
            this.Patch.HeaderText = "俯仰";
            this.Patch.Name = "Patch";
            this.Patch.ReadOnly = true;
            this.Patch.Width = 50;
            // 
            // Roll
            // 
            this.Roll.DataPropertyName = "Roll";
            this.Roll.HeaderText = "滚转";
            this.Roll.Name = "Roll";
            this.Roll.Width = 50;
            // 
            // checkBoxCache
            // 
            this.checkBoxCache.AutoSize = true;
            this.checkBoxCache.ForeColor = System.Drawing.Color.White;
            this.checkBoxCache.Location = new System.Drawing.Point(150, 514);
            this.checkBoxCache.Name = "checkBoxCache";
            this.checkBoxCache.Size = new System.Drawing.Size(132, 16);
            this.checkBoxCache.TabIndex = 18;
            this.checkBoxCache.Text = "拼合完成后删除备份";
            this.checkBoxCache.UseVisualStyleBackColor = true;
            // 
            // checkBoxCorrection
            // 
            this.checkBoxCorrection.AutoSize = true;
            this.checkBoxCorrection.ForeColor = System.Drawing.Color.White;
            this.checkBoxCorrection.Location = new System.Drawing.Point(12, 515);
            this.checkBoxCorrection.Name = "checkBoxCorrection";
            this.checkBoxCorrection.Size = new System.Drawing.Size(132, 16);
            this.checkBoxCorrection.TabIndex = 17;
            this.checkBoxCorrection.Text = "启用陀螺仪数据纠偏";
            this.checkBoxCorrection.UseVisualStyleBackColor = true;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(324, 514);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(608, 18);
            this.progressBar1.TabIndex = 16;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(292, 516);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "进度：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(417, 111);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 51;
            this.label1.Text = "全景输出目录：";
            // 
            // labelOut
            // 
            this.labelOut.AutoSize = true;
            this.labelOut.BackColor = System.Drawing.Color.Transparent;
            this.labelOut.ForeColor = System.Drawing.Color.White;
            this.labelOut.Location = new System.Drawing.Point(501, 111);
            this.labelOut.Name = "labelOut";
            this.labelOut.Size = new System.Drawing.Size(0, 12);
            this.labelOut.TabIndex = 52;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // photoPathLab
            // 
            this.photoPathLab.AutoSize = true;
            this.photoPathLab.BackColor = System.Drawing.Color.Transparent;
            this.photoPathLab.ForeColor = System.Drawing.Color.White;
            this.photoPathLab.Location = new System.Drawing.Point(417, 89);
            this.photoPathLab.Name = "photoPathLab";
            this.photoPathLab.Size = new System.Drawing.Size(89, 12);
            this.photoPathLab.TabIndex = 54;
            this.photoPathLab.Text = "补地图片路径：";
            // 
            // labelImagePath
            // 
            this.labelImagePath.AutoSize = true;
            this.labelImagePath.BackColor = System.Drawing.Color.Transparent;
            this.labelImagePath.ForeColor = System.Drawing.Color.White;
            this.labelImagePath.Location = new System.Drawing.Point(501, 89);
            this.labelImagePath.Name = "labelImagePath";
            this.labelImagePath.Size = new System.Drawing.Size(0, 12);
            this.labelImagePath.TabIndex = 55;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.DimGray;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(865, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 57;
            this.label3.Text = "版本:V6.0";
            // 
            // exportToExcel
            // 
            this.exportToExcel.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.导出excel;
            this.exportToExcel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.exportToExcel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exportToExcel.ForeColor = System.Drawing.Color.White;
            this.exportToExcel.Location = new System.Drawing.Point(314, 65);
            this.exportToExcel.Name = "exportToExcel";
            this.exportToExcel.Size = new System.Drawing.Size(80, 53);
            this.exportToExcel.TabIndex = 56;
            this.exportToExcel.UseVisualStyleBackColor = true;
            this.exportToExcel.Click += new System.EventHandler(this.exportToExcel_Click);
            // 
            // delayVideoBtn
            // 
            this.delayVideoBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.视频拼合;
            this.delayVideoBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.delayVideoBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.delayVideoBtn.ForeColor = System.Drawing.Color.White;
            this.delayVideoBtn.Location = new System.Drawing.Point(218, 65);
            this.delayVideoBtn.Name = "delayVideoBtn";
            this.delayVideoBtn.Size = new System.Drawing.Size(80, 53);
            this.delayVideoBtn.TabIndex = 12;
            this.delayVideoBtn.UseVisualStyleBackColor = true;
            this.delayVideoBtn.Click += new System.EventHandler(this.delayVideoBtn_Click);
            // 
            // stitchBtn
            // 
            this.stitchBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.开始拼合;
            this.stitchBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.stitchBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.stitchBtn.ForeColor = System.Drawing.Color.White;
            this.stitchBtn.Location = new System.Drawing.Point(121, 65);
            this.stitchBtn.Name = "stitchBtn";
            this.stitchBtn.Size = new System.Drawing.Size(80, 53);
            this.stitchBtn.TabIndex = 12;
            this.stitchBtn.UseVisualStyleBackColor = true;
            this.stitchBtn.Click += new System.EventHandler(this.stitchBtn_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.logo;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(941, 54);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // newPanoramaBtn
            // 
            this.newPanoramaBtn.BackgroundImage = global::ValnoLio.WindowsUI.SimplePanoramaBuilder.Properties.Resources.加载图像;
            this.newPanoramaBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.newPanoramaBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.newPanoramaBtn.ForeColor = System.Drawing.Color.White;
            this.newPanoramaBtn.Location = new System.Drawing.Point(25, 65);
            this.newPanoramaBtn.Name = "newPanoramaBtn";
            this.newPanoramaBtn.Size = new System.Drawing.Size(80, 53);
            this.newPanoramaBtn.TabIndex = 5;
            this.newPanoramaBtn.UseVisualStyleBackColor = true;
            this.newPanoramaBtn.Click += new System.EventHandler(this.newPanoramaBtn_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DimGray;
            this.ClientSize = new System.Drawing.Size(936, 539);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.exportToExcel);
            this.Controls.Add(this.labelImagePath);
            this.Controls.Add(this.photoPathLab);
            this.Controls.Add(this.labelOut);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBoxCache);
            this.Controls.Add(this.checkBoxCorrection);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.delayVideoBtn);
            this.Controls.Add(this.stitchBtn);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.newPanoramaBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(952, 577);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(952, 577);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridPanoramaWorkItemList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button newPanoramaBtn;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button stitchBtn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBoxCache;
        private System.Windows.Forms.CheckBox checkBoxCorrection;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView gridPanoramaWorkItemList;
        private System.Windows.Forms.Label labelOut;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label photoPathLab;
        private System.Windows.Forms.Label labelImagePath;
        private System.Windows.Forms.Button exportToExcel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button delayVideoBtn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn SerialNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn PanoramaTaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn gridPanoramaName;
        private System.Windows.Forms.DataGridViewComboBoxColumn TemplateName;
        private System.Windows.Forms.DataGridViewComboBoxColumn ExposureName;
        private System.Windows.Forms.DataGridViewTextBoxColumn gridStitchWorkState;
        private System.Windows.Forms.DataGridViewTextBoxColumn photosName;
        private System.Windows.Forms.DataGridViewTextBoxColumn BeginTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn Patch;
        private System.Windows.Forms.DataGridViewTextBoxColumn Roll;
    }
}
