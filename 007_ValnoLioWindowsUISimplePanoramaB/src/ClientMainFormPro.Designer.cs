namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    partial class ClientMainFormPro
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.photoInfoPathLab = new System.Windows.Forms.Label();
            this.choosePhotoInfoPathBtn = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn6 = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn5 = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn4 = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn3 = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn2 = new System.Windows.Forms.Button();
            this.photoInfoPathText = new System.Windows.Forms.TextBox();
            this.photoPathText6 = new System.Windows.Forms.TextBox();
            this.photoPathText5 = new System.Windows.Forms.TextBox();
            this.photoPathText4 = new System.Windows.Forms.TextBox();
            this.photoPathText3 = new System.Windows.Forms.TextBox();
            this.photoPathText2 = new System.Windows.Forms.TextBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.uploadBtn = new System.Windows.Forms.Button();
            this.choosePhotoPathBtn1 = new System.Windows.Forms.Button();
            this.photoPathText1 = new System.Windows.Forms.TextBox();
            this.photoPathLab = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.choosePhotoOutPathBtn = new System.Windows.Forms.Button();
            this.photoOutPath = new System.Windows.Forms.TextBox();
            this.deleteBtn = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.imagePathBtn = new System.Windows.Forms.Button();
            this.imagePathText = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.PremiumSizeCmb = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.labelSize = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.choosePhotoPathBtn7 = new System.Windows.Forms.Button();
            this.photoPathText7 = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // photoInfoPathLab
            // 
            this.photoInfoPathLab.AutoSize = true;
            this.photoInfoPathLab.BackColor = System.Drawing.Color.Transparent;
            this.photoInfoPathLab.ForeColor = System.Drawing.Color.White;
            this.photoInfoPathLab.Location = new System.Drawing.Point(75, 309);
            this.photoInfoPathLab.Name = "photoInfoPathLab";
            this.photoInfoPathLab.Size = new System.Drawing.Size(89, 12);
            this.photoInfoPathLab.TabIndex = 47;
            this.photoInfoPathLab.Text = "全景信息目录：";
            // 
            // choosePhotoInfoPathBtn
            // 
            this.choosePhotoInfoPathBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoInfoPathBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoInfoPathBtn.ForeColor = System.Drawing.Color.White;
            this.choosePhotoInfoPathBtn.Location = new System.Drawing.Point(607, 303);
            this.choosePhotoInfoPathBtn.Name = "choosePhotoInfoPathBtn";
            this.choosePhotoInfoPathBtn.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoInfoPathBtn.TabIndex = 46;
            this.choosePhotoInfoPathBtn.Text = "浏览";
            this.choosePhotoInfoPathBtn.UseVisualStyleBackColor = true;
            this.choosePhotoInfoPathBtn.Click += new System.EventHandler(this.choosePhotoInfoPathBtn_Click);
            // 
            // choosePhotoPathBtn6
            // 
            this.choosePhotoPathBtn6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn6.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn6.Location = new System.Drawing.Point(607, 220);
            this.choosePhotoPathBtn6.Name = "choosePhotoPathBtn6";
            this.choosePhotoPathBtn6.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn6.TabIndex = 45;
            this.choosePhotoPathBtn6.Text = "浏览";
            this.choosePhotoPathBtn6.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn6.Click += new System.EventHandler(this.choosePhotoPathBtn6_Click);
            // 
            // choosePhotoPathBtn5
            // 
            this.choosePhotoPathBtn5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn5.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn5.Location = new System.Drawing.Point(607, 179);
            this.choosePhotoPathBtn5.Name = "choosePhotoPathBtn5";
            this.choosePhotoPathBtn5.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn5.TabIndex = 44;
            this.choosePhotoPathBtn5.Text = "浏览";
            this.choosePhotoPathBtn5.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn5.Click += new System.EventHandler(this.choosePhotoPathBtn5_Click);
            // 
            // choosePhotoPathBtn4
            // 
            this.choosePhotoPathBtn4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn4.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn4.Location = new System.Drawing.Point(607, 139);
            this.choosePhotoPathBtn4.Name = "choosePhotoPathBtn4";
            this.choosePhotoPathBtn4.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn4.TabIndex = 43;
            this.choosePhotoPathBtn4.Text = "浏览";
            this.choosePhotoPathBtn4.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn4.Click += new System.EventHandler(this.choosePhotoPathBtn4_Click);
            // 
            // choosePhotoPathBtn3
            // 
            this.choosePhotoPathBtn3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn3.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn3.Location = new System.Drawing.Point(607, 99);
            this.choosePhotoPathBtn3.Name = "choosePhotoPathBtn3";
            this.choosePhotoPathBtn3.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn3.TabIndex = 42;
            this.choosePhotoPathBtn3.Text = "浏览";
            this.choosePhotoPathBtn3.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn3.Click += new System.EventHandler(this.choosePhotoPathBtn3_Click);
            // 
            // choosePhotoPathBtn2
            // 
            this.choosePhotoPathBtn2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn2.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn2.Location = new System.Drawing.Point(607, 58);
            this.choosePhotoPathBtn2.Name = "choosePhotoPathBtn2";
            this.choosePhotoPathBtn2.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn2.TabIndex = 41;
            this.choosePhotoPathBtn2.Text = "浏览";
            this.choosePhotoPathBtn2.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn2.Click += new System.EventHandler(this.choosePhotoPathBtn2_Click);
            // 
            // photoInfoPathText
            // 
            this.photoInfoPathText.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoInfoPathText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoInfoPathText.Location = new System.Drawing.Point(170, 304);
            this.photoInfoPathText.Name = "photoInfoPathText";
            this.photoInfoPathText.Size = new System.Drawing.Size(403, 21);
            this.photoInfoPathText.TabIndex = 8;
            // 
            // photoPathText6
            // 
            this.photoPathText6.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText6.Location = new System.Drawing.Point(170, 222);
            this.photoPathText6.Name = "photoPathText6";
            this.photoPathText6.Size = new System.Drawing.Size(403, 21);
            this.photoPathText6.TabIndex = 6;
            // 
            // photoPathText5
            // 
            this.photoPathText5.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText5.Location = new System.Drawing.Point(170, 182);
            this.photoPathText5.Name = "photoPathText5";
            this.photoPathText5.Size = new System.Drawing.Size(403, 21);
            this.photoPathText5.TabIndex = 5;
            // 
            // photoPathText4
            // 
            this.photoPathText4.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText4.Location = new System.Drawing.Point(170, 142);
            this.photoPathText4.Name = "photoPathText4";
            this.photoPathText4.Size = new System.Drawing.Size(403, 21);
            this.photoPathText4.TabIndex = 4;
            // 
            // photoPathText3
            // 
            this.photoPathText3.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText3.Location = new System.Drawing.Point(170, 102);
            this.photoPathText3.Name = "photoPathText3";
            this.photoPathText3.Size = new System.Drawing.Size(403, 21);
            this.photoPathText3.TabIndex = 3;
            // 
            // photoPathText2
            // 
            this.photoPathText2.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText2.Location = new System.Drawing.Point(170, 62);
            this.photoPathText2.Name = "photoPathText2";
            this.photoPathText2.Size = new System.Drawing.Size(403, 21);
            this.photoPathText2.TabIndex = 2;
            // 
            // cancelBtn
            // 
            this.cancelBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelBtn.ForeColor = System.Drawing.Color.White;
            this.cancelBtn.Location = new System.Drawing.Point(451, 534);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 27);
            this.cancelBtn.TabIndex = 34;
            this.cancelBtn.Text = "取消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // uploadBtn
            // 
            this.uploadBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.uploadBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uploadBtn.ForeColor = System.Drawing.Color.White;
            this.uploadBtn.Location = new System.Drawing.Point(228, 534);
            this.uploadBtn.Name = "uploadBtn";
            this.uploadBtn.Size = new System.Drawing.Size(75, 27);
            this.uploadBtn.TabIndex = 33;
            this.uploadBtn.Text = "确定";
            this.uploadBtn.UseVisualStyleBackColor = true;
            this.uploadBtn.Click += new System.EventHandler(this.uploadBtn_Click);
            // 
            // choosePhotoPathBtn1
            // 
            this.choosePhotoPathBtn1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn1.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn1.Location = new System.Drawing.Point(607, 19);
            this.choosePhotoPathBtn1.Name = "choosePhotoPathBtn1";
            this.choosePhotoPathBtn1.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn1.TabIndex = 32;
            this.choosePhotoPathBtn1.Text = "浏览";
            this.choosePhotoPathBtn1.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn1.Click += new System.EventHandler(this.choosePhotoPathBtn1_Click);
            // 
            // photoPathText1
            // 
            this.photoPathText1.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText1.Location = new System.Drawing.Point(170, 22);
            this.photoPathText1.Name = "photoPathText1";
            this.photoPathText1.Size = new System.Drawing.Size(403, 21);
            this.photoPathText1.TabIndex = 1;
            // 
            // photoPathLab
            // 
            this.photoPathLab.AutoSize = true;
            this.photoPathLab.BackColor = System.Drawing.Color.Transparent;
            this.photoPathLab.ForeColor = System.Drawing.Color.White;
            this.photoPathLab.Location = new System.Drawing.Point(75, 25);
            this.photoPathLab.Name = "photoPathLab";
            this.photoPathLab.Size = new System.Drawing.Size(89, 12);
            this.photoPathLab.TabIndex = 28;
            this.photoPathLab.Text = "七组照片目录：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(75, 350);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 50;
            this.label1.Text = "全景输出目录：";
            // 
            // choosePhotoOutPathBtn
            // 
            this.choosePhotoOutPathBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoOutPathBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoOutPathBtn.ForeColor = System.Drawing.Color.White;
            this.choosePhotoOutPathBtn.Location = new System.Drawing.Point(607, 342);
            this.choosePhotoOutPathBtn.Name = "choosePhotoOutPathBtn";
            this.choosePhotoOutPathBtn.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoOutPathBtn.TabIndex = 49;
            this.choosePhotoOutPathBtn.Text = "浏览";
            this.choosePhotoOutPathBtn.UseVisualStyleBackColor = true;
            this.choosePhotoOutPathBtn.Click += new System.EventHandler(this.choosePhotoOutPathBtn_Click);
            // 
            // photoOutPath
            // 
            this.photoOutPath.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoOutPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoOutPath.Location = new System.Drawing.Point(170, 344);
            this.photoOutPath.Name = "photoOutPath";
            this.photoOutPath.Size = new System.Drawing.Size(403, 21);
            this.photoOutPath.TabIndex = 9;
            // 
            // deleteBtn
            // 
            this.deleteBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.deleteBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteBtn.ForeColor = System.Drawing.Color.White;
            this.deleteBtn.Location = new System.Drawing.Point(341, 534);
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Size = new System.Drawing.Size(75, 27);
            this.deleteBtn.TabIndex = 51;
            this.deleteBtn.Text = "删除数据";
            this.deleteBtn.UseVisualStyleBackColor = true;
            this.deleteBtn.Visible = false;
            this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.messageTimer_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(29, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 54;
            this.label2.Text = "补地图片路径：";
            // 
            // imagePathBtn
            // 
            this.imagePathBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.imagePathBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.imagePathBtn.ForeColor = System.Drawing.Color.White;
            this.imagePathBtn.Location = new System.Drawing.Point(558, 22);
            this.imagePathBtn.Name = "imagePathBtn";
            this.imagePathBtn.Size = new System.Drawing.Size(86, 27);
            this.imagePathBtn.TabIndex = 53;
            this.imagePathBtn.Text = "浏览";
            this.imagePathBtn.UseVisualStyleBackColor = true;
            this.imagePathBtn.Click += new System.EventHandler(this.imagePathBtn_Click);
            // 
            // imagePathText
            // 
            this.imagePathText.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.imagePathText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imagePathText.Location = new System.Drawing.Point(124, 26);
            this.imagePathText.Name = "imagePathText";
            this.imagePathText.ReadOnly = true;
            this.imagePathText.Size = new System.Drawing.Size(403, 21);
            this.imagePathText.TabIndex = 52;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PremiumSizeCmb);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.imagePathBtn);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.imagePathText);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(46, 413);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(666, 104);
            this.groupBox1.TabIndex = 55;
            this.groupBox1.TabStop = false;
            // 
            // PremiumSizeCmb
            // 
            this.PremiumSizeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PremiumSizeCmb.FormattingEnabled = true;
            this.PremiumSizeCmb.Location = new System.Drawing.Point(124, 61);
            this.PremiumSizeCmb.Name = "PremiumSizeCmb";
            this.PremiumSizeCmb.Size = new System.Drawing.Size(403, 20);
            this.PremiumSizeCmb.TabIndex = 56;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(17, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 12);
            this.label3.TabIndex = 55;
            this.label3.Text = "补地尺寸(像素)：";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.ForeColor = System.Drawing.Color.White;
            this.checkBox1.Location = new System.Drawing.Point(51, 412);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(72, 16);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "自动补地";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(75, 384);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 56;
            this.label4.Text = "全景输出尺寸：";
            // 
            // labelSize
            // 
            this.labelSize.AutoSize = true;
            this.labelSize.BackColor = System.Drawing.Color.Transparent;
            this.labelSize.ForeColor = System.Drawing.Color.White;
            this.labelSize.Location = new System.Drawing.Point(311, 386);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new System.Drawing.Size(29, 12);
            this.labelSize.TabIndex = 57;
            this.labelSize.Text = "4096";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDown1.Location = new System.Drawing.Point(170, 382);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            15000,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 21);
            this.numericUpDown1.TabIndex = 10;
            this.numericUpDown1.Value = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this.numericUpDown1.Leave += new System.EventHandler(this.numericUpDown1_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(296, 385);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(11, 12);
            this.label6.TabIndex = 59;
            this.label6.Text = "x";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(339, 386);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 60;
            this.label7.Text = "像素";
            // 
            // choosePhotoPathBtn7
            // 
            this.choosePhotoPathBtn7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.choosePhotoPathBtn7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePhotoPathBtn7.ForeColor = System.Drawing.Color.White;
            this.choosePhotoPathBtn7.Location = new System.Drawing.Point(607, 262);
            this.choosePhotoPathBtn7.Name = "choosePhotoPathBtn7";
            this.choosePhotoPathBtn7.Size = new System.Drawing.Size(86, 27);
            this.choosePhotoPathBtn7.TabIndex = 62;
            this.choosePhotoPathBtn7.Text = "浏览";
            this.choosePhotoPathBtn7.UseVisualStyleBackColor = true;
            this.choosePhotoPathBtn7.Click += new System.EventHandler(this.choosePhotoPathBtn7_Click);
            // 
            // photoPathText7
            // 
            this.photoPathText7.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.photoPathText7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPathText7.Location = new System.Drawing.Point(170, 264);
            this.photoPathText7.Name = "photoPathText7";
            this.photoPathText7.Size = new System.Drawing.Size(403, 21);
            this.photoPathText7.TabIndex = 7;
            // 
            // ClientMainFormPro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DimGray;
            this.ClientSize = new System.Drawing.Size(769, 582);
            this.Controls.Add(this.choosePhotoPathBtn7);
            this.Controls.Add(this.photoPathText7);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.labelSize);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.deleteBtn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.choosePhotoOutPathBtn);
            this.Controls.Add(this.photoOutPath);
            this.Controls.Add(this.photoInfoPathLab);
            this.Controls.Add(this.choosePhotoInfoPathBtn);
            this.Controls.Add(this.choosePhotoPathBtn6);
            this.Controls.Add(this.choosePhotoPathBtn5);
            this.Controls.Add(this.choosePhotoPathBtn4);
            this.Controls.Add(this.choosePhotoPathBtn3);
            this.Controls.Add(this.choosePhotoPathBtn2);
            this.Controls.Add(this.photoInfoPathText);
            this.Controls.Add(this.photoPathText6);
            this.Controls.Add(this.photoPathText5);
            this.Controls.Add(this.photoPathText4);
            this.Controls.Add(this.photoPathText3);
            this.Controls.Add(this.photoPathText2);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.uploadBtn);
            this.Controls.Add(this.choosePhotoPathBtn1);
            this.Controls.Add(this.photoPathText1);
            this.Controls.Add(this.photoPathLab);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(785, 620);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(785, 620);
            this.Name = "ClientMainFormPro";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "拍照记录";
            this.Load += new System.EventHandler(this.ClientMainForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label photoInfoPathLab;
        private System.Windows.Forms.Button choosePhotoInfoPathBtn;
        private System.Windows.Forms.Button choosePhotoPathBtn6;
        private System.Windows.Forms.Button choosePhotoPathBtn5;
        private System.Windows.Forms.Button choosePhotoPathBtn4;
        private System.Windows.Forms.Button choosePhotoPathBtn3;
        private System.Windows.Forms.Button choosePhotoPathBtn2;
        private System.Windows.Forms.TextBox photoInfoPathText;
        private System.Windows.Forms.TextBox photoPathText6;
        private System.Windows.Forms.TextBox photoPathText5;
        private System.Windows.Forms.TextBox photoPathText4;
        private System.Windows.Forms.TextBox photoPathText3;
        private System.Windows.Forms.TextBox photoPathText2;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button uploadBtn;
        private System.Windows.Forms.Button choosePhotoPathBtn1;
        private System.Windows.Forms.TextBox photoPathText1;
        private System.Windows.Forms.Label photoPathLab;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button choosePhotoOutPathBtn;
        private System.Windows.Forms.TextBox photoOutPath;
        private System.Windows.Forms.Button deleteBtn;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button imagePathBtn;
        private System.Windows.Forms.TextBox imagePathText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox PremiumSizeCmb;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button choosePhotoPathBtn7;
        private System.Windows.Forms.TextBox photoPathText7;
    }
}
