namespace RAWanizer
{
    partial class frmDcraw
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.txtArguments = new System.Windows.Forms.TextBox();
            this.btnDevelop = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbSaturation = new System.Windows.Forms.TrackBar();
            this.label15 = new System.Windows.Forms.Label();
            this.cboWBPreset = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tbBlack = new System.Windows.Forms.TrackBar();
            this.btnReset = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.tbCAblumag = new System.Windows.Forms.TrackBar();
            this.label12 = new System.Windows.Forms.Label();
            this.tbCAredmag = new System.Windows.Forms.TrackBar();
            this.label10 = new System.Windows.Forms.Label();
            this.tbWBGreen2 = new System.Windows.Forms.TrackBar();
            this.label11 = new System.Windows.Forms.Label();
            this.tbWBGreen1 = new System.Windows.Forms.TrackBar();
            this.label9 = new System.Windows.Forms.Label();
            this.tbWBBlue = new System.Windows.Forms.TrackBar();
            this.label8 = new System.Windows.Forms.Label();
            this.tbWBRed = new System.Windows.Forms.TrackBar();
            this.chkHalfSize = new System.Windows.Forms.CheckBox();
            this.chkUseCameraWB = new System.Windows.Forms.CheckBox();
            this.chk16bit = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cboColorSpace = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbSlope = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this.tbGamma = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.tbQuality = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.tbNoise = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.tbHighlight = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.tbBrigtness = new System.Windows.Forms.TrackBar();
            this.chkAutoDev = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSaturation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBlack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCAblumag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCAredmag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBGreen2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBGreen1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBBlue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbSlope)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGamma)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNoise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbHighlight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBrigtness)).BeginInit();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            this.pbMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbMain.Location = new System.Drawing.Point(5, 4);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(1220, 480);
            this.pbMain.TabIndex = 0;
            this.pbMain.TabStop = false;
            // 
            // openFile
            // 
            this.openFile.DefaultExt = "*.dng";
            this.openFile.Filter = "DNG file|*.dng";
            this.openFile.ShowReadOnly = true;
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOpenFile.Location = new System.Drawing.Point(5, 676);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(106, 26);
            this.btnOpenFile.TabIndex = 1;
            this.btnOpenFile.Text = "Select image";
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
            // 
            // txtArguments
            // 
            this.txtArguments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtArguments.Location = new System.Drawing.Point(117, 680);
            this.txtArguments.Name = "txtArguments";
            this.txtArguments.ReadOnly = true;
            this.txtArguments.Size = new System.Drawing.Size(811, 20);
            this.txtArguments.TabIndex = 2;
            // 
            // btnDevelop
            // 
            this.btnDevelop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDevelop.Location = new System.Drawing.Point(1038, 676);
            this.btnDevelop.Name = "btnDevelop";
            this.btnDevelop.Size = new System.Drawing.Size(80, 26);
            this.btnDevelop.TabIndex = 3;
            this.btnDevelop.Text = "Preview";
            this.btnDevelop.UseVisualStyleBackColor = true;
            this.btnDevelop.Click += new System.EventHandler(this.btnDevelop_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(1124, 677);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(102, 25);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.tbSaturation);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.cboWBPreset);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.tbBlack);
            this.groupBox1.Controls.Add(this.btnReset);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.tbCAblumag);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.tbCAredmag);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.tbWBGreen2);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.tbWBGreen1);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.tbWBBlue);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.tbWBRed);
            this.groupBox1.Controls.Add(this.chkHalfSize);
            this.groupBox1.Controls.Add(this.chkUseCameraWB);
            this.groupBox1.Controls.Add(this.chk16bit);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cboColorSpace);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.tbSlope);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.tbGamma);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.tbQuality);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tbNoise);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbHighlight);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tbBrigtness);
            this.groupBox1.Location = new System.Drawing.Point(5, 481);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1220, 189);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Conversion settings";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(629, 112);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(80, 13);
            this.label16.TabIndex = 44;
            this.label16.Text = "Saturation level";
            // 
            // tbSaturation
            // 
            this.tbSaturation.Location = new System.Drawing.Point(618, 80);
            this.tbSaturation.Name = "tbSaturation";
            this.tbSaturation.Size = new System.Drawing.Size(193, 45);
            this.tbSaturation.TabIndex = 43;
            this.tbSaturation.Scroll += new System.EventHandler(this.tbSaturation_Scroll_1);
            this.tbSaturation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbSaturation_MouseDown);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(629, 139);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(58, 13);
            this.label15.TabIndex = 42;
            this.label15.Text = "WB Preset";
            // 
            // cboWBPreset
            // 
            this.cboWBPreset.FormattingEnabled = true;
            this.cboWBPreset.Location = new System.Drawing.Point(632, 155);
            this.cboWBPreset.Name = "cboWBPreset";
            this.cboWBPreset.Size = new System.Drawing.Size(171, 21);
            this.cboWBPreset.TabIndex = 41;
            this.cboWBPreset.SelectedIndexChanged += new System.EventHandler(this.cboWBPreset_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(629, 51);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(60, 13);
            this.label14.TabIndex = 40;
            this.label14.Text = "Black point";
            // 
            // tbBlack
            // 
            this.tbBlack.Location = new System.Drawing.Point(618, 19);
            this.tbBlack.Name = "tbBlack";
            this.tbBlack.Size = new System.Drawing.Size(193, 45);
            this.tbBlack.TabIndex = 39;
            this.tbBlack.Scroll += new System.EventHandler(this.tbBlack_Scroll);
            this.tbBlack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlack_MouseDown);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(533, 152);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(66, 20);
            this.btnReset.TabIndex = 38;
            this.btnReset.Text = "Reset all";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(1027, 171);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(63, 13);
            this.label13.TabIndex = 37;
            this.label13.Text = "CA blu/mag";
            // 
            // tbCAblumag
            // 
            this.tbCAblumag.Location = new System.Drawing.Point(1016, 139);
            this.tbCAblumag.Name = "tbCAblumag";
            this.tbCAblumag.Size = new System.Drawing.Size(193, 45);
            this.tbCAblumag.TabIndex = 36;
            this.tbCAblumag.Scroll += new System.EventHandler(this.tbCA_Scroll);
            this.tbCAblumag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbCAblumag_MouseDown);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(828, 171);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(64, 13);
            this.label12.TabIndex = 35;
            this.label12.Text = "CA red/mag";
            // 
            // tbCAredmag
            // 
            this.tbCAredmag.Location = new System.Drawing.Point(817, 139);
            this.tbCAredmag.Name = "tbCAredmag";
            this.tbCAredmag.Size = new System.Drawing.Size(193, 45);
            this.tbCAredmag.TabIndex = 34;
            this.tbCAredmag.Scroll += new System.EventHandler(this.tbCA_Scroll);
            this.tbCAredmag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbCAredmag_MouseDown);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(1027, 112);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(105, 13);
            this.label10.TabIndex = 33;
            this.label10.Text = "WB Green 2 Mulipier";
            // 
            // tbWBGreen2
            // 
            this.tbWBGreen2.Location = new System.Drawing.Point(1016, 80);
            this.tbWBGreen2.Name = "tbWBGreen2";
            this.tbWBGreen2.Size = new System.Drawing.Size(193, 45);
            this.tbWBGreen2.TabIndex = 32;
            this.tbWBGreen2.Scroll += new System.EventHandler(this.tbWB_Scroll);
            this.tbWBGreen2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbWBGreen2_MouseDown);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(1027, 51);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(96, 13);
            this.label11.TabIndex = 31;
            this.label11.Text = "WB Green Mulipier";
            // 
            // tbWBGreen1
            // 
            this.tbWBGreen1.Location = new System.Drawing.Point(1016, 19);
            this.tbWBGreen1.Name = "tbWBGreen1";
            this.tbWBGreen1.Size = new System.Drawing.Size(193, 45);
            this.tbWBGreen1.TabIndex = 30;
            this.tbWBGreen1.Scroll += new System.EventHandler(this.tbWB_Scroll);
            this.tbWBGreen1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbWBGreen1_MouseDown);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(828, 112);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(88, 13);
            this.label9.TabIndex = 29;
            this.label9.Text = "WB Blue Mulipier";
            // 
            // tbWBBlue
            // 
            this.tbWBBlue.Location = new System.Drawing.Point(817, 80);
            this.tbWBBlue.Name = "tbWBBlue";
            this.tbWBBlue.Size = new System.Drawing.Size(193, 45);
            this.tbWBBlue.TabIndex = 28;
            this.tbWBBlue.Scroll += new System.EventHandler(this.tbWB_Scroll);
            this.tbWBBlue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbWBBlue_MouseDown);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(828, 51);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(90, 13);
            this.label8.TabIndex = 27;
            this.label8.Text = "WB Red Multipier";
            // 
            // tbWBRed
            // 
            this.tbWBRed.Location = new System.Drawing.Point(817, 19);
            this.tbWBRed.Name = "tbWBRed";
            this.tbWBRed.Size = new System.Drawing.Size(193, 45);
            this.tbWBRed.TabIndex = 26;
            this.tbWBRed.Scroll += new System.EventHandler(this.tbWB_Scroll);
            this.tbWBRed.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbWBRed_MouseDown);
            // 
            // chkHalfSize
            // 
            this.chkHalfSize.AutoSize = true;
            this.chkHalfSize.Location = new System.Drawing.Point(402, 155);
            this.chkHalfSize.Name = "chkHalfSize";
            this.chkHalfSize.Size = new System.Drawing.Size(66, 17);
            this.chkHalfSize.TabIndex = 25;
            this.chkHalfSize.Text = "Half size";
            this.chkHalfSize.UseVisualStyleBackColor = true;
            this.chkHalfSize.CheckedChanged += new System.EventHandler(this.chkHalfSize_CheckedChanged);
            // 
            // chkUseCameraWB
            // 
            this.chkUseCameraWB.AutoSize = true;
            this.chkUseCameraWB.Location = new System.Drawing.Point(291, 155);
            this.chkUseCameraWB.Name = "chkUseCameraWB";
            this.chkUseCameraWB.Size = new System.Drawing.Size(105, 17);
            this.chkUseCameraWB.TabIndex = 24;
            this.chkUseCameraWB.Text = "Use Camera WB";
            this.chkUseCameraWB.UseVisualStyleBackColor = true;
            this.chkUseCameraWB.CheckedChanged += new System.EventHandler(this.chkUseCameraWB_CheckedChanged);
            // 
            // chk16bit
            // 
            this.chk16bit.AutoSize = true;
            this.chk16bit.Location = new System.Drawing.Point(233, 155);
            this.chk16bit.Name = "chk16bit";
            this.chk16bit.Size = new System.Drawing.Size(52, 17);
            this.chk16bit.TabIndex = 23;
            this.chk16bit.Text = "16-bit";
            this.chk16bit.UseVisualStyleBackColor = true;
            this.chk16bit.CheckedChanged += new System.EventHandler(this.chk16bit_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(29, 139);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 13);
            this.label7.TabIndex = 22;
            this.label7.Text = "Color space";
            // 
            // cboColorSpace
            // 
            this.cboColorSpace.FormattingEnabled = true;
            this.cboColorSpace.Location = new System.Drawing.Point(32, 155);
            this.cboColorSpace.Name = "cboColorSpace";
            this.cboColorSpace.Size = new System.Drawing.Size(171, 21);
            this.cboColorSpace.TabIndex = 21;
            this.cboColorSpace.SelectedIndexChanged += new System.EventHandler(this.cboColorSpace_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(230, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "Gamma slope";
            this.label6.Click += new System.EventHandler(this.label6_Click);
            // 
            // tbSlope
            // 
            this.tbSlope.Location = new System.Drawing.Point(219, 80);
            this.tbSlope.Name = "tbSlope";
            this.tbSlope.Size = new System.Drawing.Size(194, 45);
            this.tbSlope.TabIndex = 19;
            this.tbSlope.Scroll += new System.EventHandler(this.tbSlope_Scroll);
            this.tbSlope.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbSlope_MouseDown);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(29, 112);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Gamma";
            // 
            // tbGamma
            // 
            this.tbGamma.Location = new System.Drawing.Point(19, 80);
            this.tbGamma.Name = "tbGamma";
            this.tbGamma.Size = new System.Drawing.Size(194, 45);
            this.tbGamma.TabIndex = 17;
            this.tbGamma.Scroll += new System.EventHandler(this.tbGamma_Scroll);
            this.tbGamma.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbGamma_MouseDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(429, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Quality";
            // 
            // tbQuality
            // 
            this.tbQuality.Location = new System.Drawing.Point(419, 80);
            this.tbQuality.Name = "tbQuality";
            this.tbQuality.Size = new System.Drawing.Size(193, 45);
            this.tbQuality.TabIndex = 15;
            this.tbQuality.Scroll += new System.EventHandler(this.tbQuality_Scroll);
            this.tbQuality.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbQuality_MouseDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(430, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Noise Reduction";
            // 
            // tbNoise
            // 
            this.tbNoise.Location = new System.Drawing.Point(419, 19);
            this.tbNoise.Name = "tbNoise";
            this.tbNoise.Size = new System.Drawing.Size(193, 45);
            this.tbNoise.TabIndex = 13;
            this.tbNoise.Scroll += new System.EventHandler(this.tbNoise_Scroll);
            this.tbNoise.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbNoise_MouseDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(230, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Highlight recovery";
            // 
            // tbHighlight
            // 
            this.tbHighlight.Location = new System.Drawing.Point(219, 19);
            this.tbHighlight.Name = "tbHighlight";
            this.tbHighlight.Size = new System.Drawing.Size(193, 45);
            this.tbHighlight.TabIndex = 11;
            this.tbHighlight.Scroll += new System.EventHandler(this.tbHighlight_Scroll);
            this.tbHighlight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbHighlight_MouseDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Brightness";
            // 
            // tbBrigtness
            // 
            this.tbBrigtness.Location = new System.Drawing.Point(19, 19);
            this.tbBrigtness.Name = "tbBrigtness";
            this.tbBrigtness.Size = new System.Drawing.Size(193, 45);
            this.tbBrigtness.TabIndex = 9;
            this.tbBrigtness.Scroll += new System.EventHandler(this.tbBrigtness_Scroll_1);
            this.tbBrigtness.ValueChanged += new System.EventHandler(this.tbBrigtness_ValueChanged);
            this.tbBrigtness.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBrigtness_MouseDown_1);
            // 
            // chkAutoDev
            // 
            this.chkAutoDev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAutoDev.AutoSize = true;
            this.chkAutoDev.Location = new System.Drawing.Point(943, 682);
            this.chkAutoDev.Name = "chkAutoDev";
            this.chkAutoDev.Size = new System.Drawing.Size(89, 17);
            this.chkAutoDev.TabIndex = 10;
            this.chkAutoDev.Text = "Auto Preview";
            this.chkAutoDev.UseVisualStyleBackColor = true;
            this.chkAutoDev.CheckedChanged += new System.EventHandler(this.chkAutoDev_CheckedChanged);
            // 
            // frmDcraw
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1230, 711);
            this.Controls.Add(this.chkAutoDev);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDevelop);
            this.Controls.Add(this.txtArguments);
            this.Controls.Add(this.btnOpenFile);
            this.Controls.Add(this.pbMain);
            this.MinimizeBox = false;
            this.Name = "frmDcraw";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dcraw settings";
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbSaturation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBlack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCAblumag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCAredmag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBGreen2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBGreen1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBBlue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWBRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbSlope)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbGamma)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNoise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbHighlight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBrigtness)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pbMain;
        private System.Windows.Forms.OpenFileDialog openFile;
        private System.Windows.Forms.Button btnOpenFile;
        private System.Windows.Forms.Button btnDevelop;
        private System.Windows.Forms.Button btnSave;
        public System.Windows.Forms.TextBox txtArguments;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar tbHighlight;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar tbBrigtness;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TrackBar tbNoise;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar tbQuality;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TrackBar tbSlope;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TrackBar tbGamma;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cboColorSpace;
        private System.Windows.Forms.CheckBox chkHalfSize;
        private System.Windows.Forms.CheckBox chkUseCameraWB;
        private System.Windows.Forms.CheckBox chk16bit;
        private System.Windows.Forms.CheckBox chkAutoDev;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TrackBar tbWBGreen2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TrackBar tbWBGreen1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TrackBar tbWBBlue;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TrackBar tbWBRed;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TrackBar tbCAblumag;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TrackBar tbCAredmag;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TrackBar tbBlack;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox cboWBPreset;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TrackBar tbSaturation;

    }
}
