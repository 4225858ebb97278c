namespace MivaTix.Print.Forms
{
    partial class CustomPreviewFrm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPreviewFrm));
            this.report = new FastReport.Report();
            this.ToolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.previewCtl = new FastReport.Preview.PreviewControl();
            this.Panel_COP = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.CB_COPYCount = new System.Windows.Forms.ComboBox();
            this.LB_PrinteInfo = new System.Windows.Forms.Label();
            this.LB_HSFS = new System.Windows.Forms.Label();
            this.LB_HFZ = new System.Windows.Forms.Label();
            this.LB_CFSQ = new System.Windows.Forms.Label();
            this.CB_SHZ = new System.Windows.Forms.CheckBox();
            this.CB_PrintSignature = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tbPrint = new System.Windows.Forms.ToolStripButton();
            this.TSB_PrintF = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.tbPrintingOptions = new System.Windows.Forms.ToolStripButton();
            this.tbTaodaBtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.tbTaoda = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbForceAPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tbSelectPrinter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_Save = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.TSB_Find = new System.Windows.Forms.ToolStripButton();
            this.TSB_PageSetup = new System.Windows.Forms.ToolStripButton();
            this.TSB_PageEdit = new System.Windows.Forms.ToolStripButton();
            this.tb_NextOne = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.默认ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.模式2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.adobeReaderToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_FirstPage = new System.Windows.Forms.ToolStripButton();
            this.TSB_PrevPage = new System.Windows.Forms.ToolStripButton();
            this.TSTB_PageNo = new System.Windows.Forms.ToolStripTextBox();
            this.TSLB_PageNums = new System.Windows.Forms.ToolStripLabel();
            this.TSB_NextPage = new System.Windows.Forms.ToolStripButton();
            this.TSB_LastPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.TSB_Close = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewEditerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openEcoDirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTempZFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewCOPTaberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeSelectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printSingerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zForm2Service1 = new MivaTix.Print.Services.ZForm2ServiceReference.ZForm2Service();
            this.zForm2Service2 = new MivaTix.Print.Services.ZForm2ServiceReference.ZForm2Service();
            ((System.ComponentModel.ISupportInitialize)(this.report)).BeginInit();
            this.panel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.Panel_COP.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // report
            // 
            this.report.ReportResourceString = resources.GetString("report.ReportResourceString");
            // 
            // ToolBarImages
            // 
            this.ToolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ToolBarImages.ImageStream")));
            this.ToolBarImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ToolBarImages.Images.SetKeyName(0, "photo.png");
            this.ToolBarImages.Images.SetKeyName(1, "accept.png");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 61);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1068, 605);
            this.panel2.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.previewCtl);
            // 
            // splitContainer1.Panel2Collapsed
            // 
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(1068, 605);
            this.splitContainer1.SplitterDistance = 25;
            this.splitContainer1.TabIndex = 2;
            // 
            // previewCtl
            // 
            this.previewCtl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.previewCtl.BackColor = System.Drawing.Color.DimGray;
            this.previewCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewCtl.Font = new System.Drawing.Font("宋体", 9F);
            this.previewCtl.Location = new System.Drawing.Point(0, 0);
            this.previewCtl.Name = "previewCtl";
            this.previewCtl.PageOffset = new System.Drawing.Point(10, 10);
            this.previewCtl.Size = new System.Drawing.Size(1068, 605);
            this.previewCtl.TabIndex = 1;
            this.previewCtl.ToolbarVisible = false;
            this.previewCtl.UIStyle = FastReport.Utils.UIStyle.Office2007Black;
            this.previewCtl.UseBackColor = true;
            this.previewCtl.PageChanged += new System.EventHandler(this.previewCtl_PageChanged);
            // 
            // Panel_COP
            // 
            this.Panel_COP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(101)))), ((int)(((byte)(124)))));
            this.Panel_COP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Panel_COP.Controls.Add(this.label1);
            this.Panel_COP.Controls.Add(this.CB_COPYCount);
            this.Panel_COP.Controls.Add(this.LB_PrinteInfo);
            this.Panel_COP.Controls.Add(this.LB_HSFS);
            this.Panel_COP.Controls.Add(this.LB_HFZ);
            this.Panel_COP.Controls.Add(this.LB_CFSQ);
            this.Panel_COP.Controls.Add(this.CB_SHZ);
            this.Panel_COP.Controls.Add(this.CB_PrintSignature);
            this.Panel_COP.Dock = System.Windows.Forms.DockStyle.Top;
            this.Panel_COP.Location = new System.Drawing.Point(0, 32);
            this.Panel_COP.Name = "Panel_COP";
            this.Panel_COP.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Panel_COP.Size = new System.Drawing.Size(1068, 29);
            this.Panel_COP.TabIndex = 6;
            this.Panel_COP.Visible = false;
            this.Panel_COP.Paint += new System.Windows.Forms.PaintEventHandler(this.Panel_COP_Paint);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.label1.Location = new System.Drawing.Point(918, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "副本数";
            // 
            // CB_COPYCount
            // 
            this.CB_COPYCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_COPYCount.Enabled = false;
            this.CB_COPYCount.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.CB_COPYCount.Location = new System.Drawing.Point(965, 3);
            this.CB_COPYCount.Name = "CB_COPYCount";
            this.CB_COPYCount.Size = new System.Drawing.Size(71, 20);
            this.CB_COPYCount.TabIndex = 3;
            this.CB_COPYCount.SelectedIndexChanged += new System.EventHandler(this.CB_COPYCount_SelectedIndexChanged);
            // 
            // LB_PrinteInfo
            // 
            this.LB_PrinteInfo.AutoSize = true;
            this.LB_PrinteInfo.BackColor = System.Drawing.Color.Transparent;
            this.LB_PrinteInfo.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LB_PrinteInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.LB_PrinteInfo.Location = new System.Drawing.Point(710, 5);
            this.LB_PrinteInfo.Name = "LB_PrinteInfo";
            this.LB_PrinteInfo.Size = new System.Drawing.Size(13, 17);
            this.LB_PrinteInfo.TabIndex = 2;
            this.LB_PrinteInfo.Text = "-";
            // 
            // LB_HSFS
            // 
            this.LB_HSFS.AutoSize = true;
            this.LB_HSFS.BackColor = System.Drawing.Color.Transparent;
            this.LB_HSFS.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LB_HSFS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.LB_HSFS.Location = new System.Drawing.Point(285, 5);
            this.LB_HSFS.Name = "LB_HSFS";
            this.LB_HSFS.Size = new System.Drawing.Size(73, 17);
            this.LB_HSFS.TabIndex = 2;
            this.LB_HSFS.Text = "回送方式：-";
            // 
            // LB_HFZ
            // 
            this.LB_HFZ.AutoSize = true;
            this.LB_HFZ.BackColor = System.Drawing.Color.Transparent;
            this.LB_HFZ.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LB_HFZ.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.LB_HFZ.Location = new System.Drawing.Point(175, 5);
            this.LB_HFZ.Name = "LB_HFZ";
            this.LB_HFZ.Size = new System.Drawing.Size(85, 17);
            this.LB_HFZ.TabIndex = 2;
            this.LB_HFZ.Text = "是否后发证：-";
            // 
            // LB_CFSQ
            // 
            this.LB_CFSQ.AutoSize = true;
            this.LB_CFSQ.BackColor = System.Drawing.Color.Transparent;
            this.LB_CFSQ.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LB_CFSQ.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.LB_CFSQ.Location = new System.Drawing.Point(5, 5);
            this.LB_CFSQ.Name = "LB_CFSQ";
            this.LB_CFSQ.Size = new System.Drawing.Size(145, 17);
            this.LB_CFSQ.TabIndex = 2;
            this.LB_CFSQ.Text = "重发证申请是否打印过：-";
            // 
            // CB_SHZ
            // 
            this.CB_SHZ.AutoSize = true;
            this.CB_SHZ.BackColor = System.Drawing.Color.Transparent;
            this.CB_SHZ.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CB_SHZ.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.CB_SHZ.Location = new System.Drawing.Point(433, 4);
            this.CB_SHZ.Name = "CB_SHZ";
            this.CB_SHZ.Size = new System.Drawing.Size(111, 21);
            this.CB_SHZ.TabIndex = 1;
            this.CB_SHZ.Text = "需要加盖商会章";
            this.CB_SHZ.UseVisualStyleBackColor = false;
            // 
            // CB_PrintSignature
            // 
            this.CB_PrintSignature.AutoSize = true;
            this.CB_PrintSignature.BackColor = System.Drawing.Color.Transparent;
            this.CB_PrintSignature.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CB_PrintSignature.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
            this.CB_PrintSignature.Location = new System.Drawing.Point(561, 4);
            this.CB_PrintSignature.Name = "CB_PrintSignature";
            this.CB_PrintSignature.Size = new System.Drawing.Size(87, 21);
            this.CB_PrintSignature.TabIndex = 0;
            this.CB_PrintSignature.Text = "打印签印章";
            this.CB_PrintSignature.UseVisualStyleBackColor = false;
            this.CB_PrintSignature.Visible = false;
            this.CB_PrintSignature.CheckedChanged += new System.EventHandler(this.CB_PrintSignature_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Controls.Add(this.toolStrip);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1068, 32);
            this.panel1.TabIndex = 3;
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.Color.Gray;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbPrint,
            this.TSB_PrintF,
            this.toolStripButton3,
            this.tbPrintingOptions,
            this.tbTaodaBtn,
            this.toolStripSeparator4,
            this.tbForceAPage,
            this.toolStripButton2,
            this.toolStripSeparator5,
            this.tbSelectPrinter,
            this.toolStripSeparator1,
            this.TSB_Save,
            this.TSB_Find,
            this.TSB_PageSetup,
            this.TSB_PageEdit,
            this.tb_NextOne,
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.TSB_FirstPage,
            this.TSB_PrevPage,
            this.TSTB_PageNo,
            this.TSLB_PageNums,
            this.TSB_NextPage,
            this.TSB_LastPage,
            this.toolStripSeparator3,
            this.TSB_Close});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 1, 2);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.Size = new System.Drawing.Size(1068, 34);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip";
            this.toolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip_ItemClicked);
            // 
            // tbPrint
            // 
            this.tbPrint.AutoSize = false;
            this.tbPrint.Enabled = false;
            this.tbPrint.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tbPrint.Image = ((System.Drawing.Image)(resources.GetObject("tbPrint.Image")));
            this.tbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPrint.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Size = new System.Drawing.Size(60, 26);
            this.tbPrint.Text = "打印";
            this.tbPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tbPrint.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.tbPrint.Click += new System.EventHandler(this.tbPrint_Click);
            // 
            // TSB_PrintF
            // 
            this.TSB_PrintF.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.TSB_PrintF.Image = ((System.Drawing.Image)(resources.GetObject("TSB_PrintF.Image")));
            this.TSB_PrintF.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_PrintF.Name = "TSB_PrintF";
            this.TSB_PrintF.Size = new System.Drawing.Size(88, 29);
            this.TSB_PrintF.Text = "打印当前页";
            this.TSB_PrintF.Click += new System.EventHandler(this.TSB_PrintF_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.toolStripButton3.Image = global::MivaTix.Print.Forms.Properties.Resources.check_checked_hover;
            this.toolStripButton3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(53, 29);
            this.toolStripButton3.Text = "套打";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            this.toolStripButton3.MouseEnter += new System.EventHandler(this.toolStripButton3_MouseEnter);
            // 
            // tbPrintingOptions
            // 
            this.tbPrintingOptions.AutoSize = false;
            this.tbPrintingOptions.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tbPrintingOptions.Image = ((System.Drawing.Image)(resources.GetObject("tbPrintingOptions.Image")));
            this.tbPrintingOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbPrintingOptions.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.tbPrintingOptions.Name = "tbPrintingOptions";
            this.tbPrintingOptions.Size = new System.Drawing.Size(86, 26);
            this.tbPrintingOptions.Text = "打印选项";
            this.tbPrintingOptions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tbPrintingOptions.Click += new System.EventHandler(this.tbPrintingOptions_Click);
            // 
            // tbTaodaBtn
            // 
            this.tbTaodaBtn.AutoSize = false;
            this.tbTaodaBtn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbTaoda});
            this.tbTaodaBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tbTaodaBtn.Image = ((System.Drawing.Image)(resources.GetObject("tbTaodaBtn.Image")));
            this.tbTaodaBtn.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.tbTaodaBtn.Name = "tbTaodaBtn";
            this.tbTaodaBtn.Size = new System.Drawing.Size(100, 26);
            this.tbTaodaBtn.Text = "套打选项";
            this.tbTaodaBtn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tbTaodaBtn.Visible = false;

            // 
            // tbTaoda
            // 
            this.tbTaoda.CheckOnClick = true;
            this.tbTaoda.Name = "tbTaoda";
            this.tbTaoda.Size = new System.Drawing.Size(100, 22);
            this.tbTaoda.Text = "套打";
            this.tbTaoda.Click += new System.EventHandler(this.tbTaoda_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.AutoSize = false;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 18);
            // 
            // tbForceAPage
            // 
            this.tbForceAPage.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tbForceAPage.Image = ((System.Drawing.Image)(resources.GetObject("tbForceAPage.Image")));
            this.tbForceAPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbForceAPage.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.tbForceAPage.Name = "tbForceAPage";
            this.tbForceAPage.Size = new System.Drawing.Size(76, 30);
            this.tbForceAPage.Text = "强制一页";
            this.tbForceAPage.Visible = false;
            this.tbForceAPage.Click += new System.EventHandler(this.tbForceAPage_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(52, 29);
            this.toolStripButton2.Text = "还原";
            this.toolStripButton2.Visible = false;


            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click_1);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.AutoSize = false;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 18);
            // 
            // tbSelectPrinter
            // 
            this.tbSelectPrinter.AutoSize = false;
            this.tbSelectPrinter.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tbSelectPrinter.Image = ((System.Drawing.Image)(resources.GetObject("tbSelectPrinter.Image")));
            this.tbSelectPrinter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbSelectPrinter.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.tbSelectPrinter.Name = "tbSelectPrinter";
            this.tbSelectPrinter.Size = new System.Drawing.Size(100, 26);
            this.tbSelectPrinter.Text = "选择打印机";
            this.tbSelectPrinter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tbSelectPrinter.Click += new System.EventHandler(this.tbSelectPrinter_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AutoSize = false;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 18);
            // 
            // TSB_Save
            // 
            this.TSB_Save.AutoSize = false;
            this.TSB_Save.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4});
            this.TSB_Save.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.TSB_Save.Image = ((System.Drawing.Image)(resources.GetObject("TSB_Save.Image")));
            this.TSB_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_Save.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_Save.Name = "TSB_Save";
            this.TSB_Save.Size = new System.Drawing.Size(80, 31);
            this.TSB_Save.Text = "保存";
            this.TSB_Save.Click += new System.EventHandler(this.TSB_Save_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(269, 22);
            this.toolStripMenuItem2.Text = "Adobe Acrobat (*.PDF)";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(269, 22);
            this.toolStripMenuItem3.Text = "Microsoft Word 2007 file (*.DOC)";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(269, 22);
            this.toolStripMenuItem4.Text = "图形文件...";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // TSB_Find
            // 
            this.TSB_Find.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_Find.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_Find.Image = ((System.Drawing.Image)(resources.GetObject("TSB_Find.Image")));
            this.TSB_Find.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_Find.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_Find.Name = "TSB_Find";
            this.TSB_Find.Size = new System.Drawing.Size(23, 29);
            this.TSB_Find.Text = "toolStripButton2";
            this.TSB_Find.ToolTipText = "内容查找";
            this.TSB_Find.Click += new System.EventHandler(this.TSB_Find_Click);
            // 
            // TSB_PageSetup
            // 
            this.TSB_PageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_PageSetup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_PageSetup.Image = ((System.Drawing.Image)(resources.GetObject("TSB_PageSetup.Image")));
            this.TSB_PageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_PageSetup.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_PageSetup.Name = "TSB_PageSetup";
            this.TSB_PageSetup.Size = new System.Drawing.Size(23, 29);
            this.TSB_PageSetup.Text = "toolStripButton3";
            this.TSB_PageSetup.ToolTipText = "页面打印设置";
            this.TSB_PageSetup.Click += new System.EventHandler(this.TSB_PageSetup_Click);
            // 
            // TSB_PageEdit
            // 
            this.TSB_PageEdit.AutoSize = false;
            this.TSB_PageEdit.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.TSB_PageEdit.Image = ((System.Drawing.Image)(resources.GetObject("TSB_PageEdit.Image")));
            this.TSB_PageEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_PageEdit.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_PageEdit.Name = "TSB_PageEdit";
            this.TSB_PageEdit.Size = new System.Drawing.Size(86, 29);
            this.TSB_PageEdit.Text = "预览修改";
            this.TSB_PageEdit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.TSB_PageEdit.ToolTipText = "编辑当前页";
            this.TSB_PageEdit.Visible = false;
            this.TSB_PageEdit.Click += new System.EventHandler(this.TSB_PageEdit_Click);
            // 
            // tb_NextOne
            // 
            this.tb_NextOne.Enabled = false;
            this.tb_NextOne.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tb_NextOne.Image = global::MivaTix.Print.Forms.Properties.Resources.btnPreview;
            this.tb_NextOne.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tb_NextOne.Name = "tb_NextOne";
            this.tb_NextOne.Size = new System.Drawing.Size(88, 29);
            this.tb_NextOne.Text = "预览下一份";
            this.tb_NextOne.Click += new System.EventHandler(this.tb_NextOne_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.默认ToolStripMenuItem,
            this.模式2ToolStripMenuItem,
            this.adobeReaderToolStripMenuItem1,
            this.windowsToolStripMenuItem});
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(32, 29);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.ToolTipText = "选择打印提供程序";
            this.toolStripButton1.Visible = false;
            // 
            // 默认ToolStripMenuItem
            // 
            this.默认ToolStripMenuItem.Name = "默认ToolStripMenuItem";
            this.默认ToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.默认ToolStripMenuItem.Text = "模式 1";
            this.默认ToolStripMenuItem.Click += new System.EventHandler(this.默认ToolStripMenuItem_Click);
            // 
            // 模式2ToolStripMenuItem
            // 
            this.模式2ToolStripMenuItem.Name = "模式2ToolStripMenuItem";
            this.模式2ToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.模式2ToolStripMenuItem.Text = "模式 2";
            this.模式2ToolStripMenuItem.Click += new System.EventHandler(this.模式2ToolStripMenuItem_Click);
            // 
            // adobeReaderToolStripMenuItem1
            // 
            this.adobeReaderToolStripMenuItem1.Name = "adobeReaderToolStripMenuItem1";
            this.adobeReaderToolStripMenuItem1.Size = new System.Drawing.Size(161, 22);
            this.adobeReaderToolStripMenuItem1.Text = "Adobe Reader";
            this.adobeReaderToolStripMenuItem1.Visible = false;
            this.adobeReaderToolStripMenuItem1.Click += new System.EventHandler(this.adobeReaderToolStripMenuItem1_Click);
            // 
            // windowsToolStripMenuItem
            // 
            this.windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
            this.windowsToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.windowsToolStripMenuItem.Text = "Foxit Reader";
            this.windowsToolStripMenuItem.Visible = false;
            this.windowsToolStripMenuItem.Click += new System.EventHandler(this.windowsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AutoSize = false;
            this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 18);
            // 
            // TSB_FirstPage
            // 
            this.TSB_FirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_FirstPage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_FirstPage.Image = ((System.Drawing.Image)(resources.GetObject("TSB_FirstPage.Image")));
            this.TSB_FirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_FirstPage.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_FirstPage.Name = "TSB_FirstPage";
            this.TSB_FirstPage.Size = new System.Drawing.Size(23, 29);
            this.TSB_FirstPage.Text = "首页";
            this.TSB_FirstPage.Click += new System.EventHandler(this.TSB_FirstPage_Click);
            // 
            // TSB_PrevPage
            // 
            this.TSB_PrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_PrevPage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_PrevPage.Image = ((System.Drawing.Image)(resources.GetObject("TSB_PrevPage.Image")));
            this.TSB_PrevPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_PrevPage.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_PrevPage.Name = "TSB_PrevPage";
            this.TSB_PrevPage.Size = new System.Drawing.Size(23, 29);
            this.TSB_PrevPage.Text = "上一页";
            this.TSB_PrevPage.Click += new System.EventHandler(this.TSB_PrevPage_Click);
            // 
            // TSTB_PageNo
            // 
            this.TSTB_PageNo.AutoSize = false;
            this.TSTB_PageNo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSTB_PageNo.Name = "TSTB_PageNo";
            this.TSTB_PageNo.Size = new System.Drawing.Size(40, 29);
            this.TSTB_PageNo.Text = "1";
            this.TSTB_PageNo.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TSTB_PageNo.ToolTipText = "页码";
            this.TSTB_PageNo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TSTB_PageNo_KeyUp);

            // 
            // TSLB_PageNums
            // 
            this.TSLB_PageNums.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.TSLB_PageNums.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSLB_PageNums.Name = "TSLB_PageNums";
            this.TSLB_PageNums.Size = new System.Drawing.Size(47, 29);
            this.TSLB_PageNums.Text = "共 1 页";
            // 
            // TSB_NextPage
            // 
            this.TSB_NextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_NextPage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_NextPage.Image = ((System.Drawing.Image)(resources.GetObject("TSB_NextPage.Image")));
            this.TSB_NextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_NextPage.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_NextPage.Name = "TSB_NextPage";
            this.TSB_NextPage.Size = new System.Drawing.Size(23, 29);
            this.TSB_NextPage.Text = "下一页";
            this.TSB_NextPage.Click += new System.EventHandler(this.TSB_NextPage_Click);
            // 
            // TSB_LastPage
            // 
            this.TSB_LastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_LastPage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(31)))), ((int)(((byte)(31)))));
            this.TSB_LastPage.Image = ((System.Drawing.Image)(resources.GetObject("TSB_LastPage.Image")));
            this.TSB_LastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_LastPage.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_LastPage.Name = "TSB_LastPage";
            this.TSB_LastPage.Size = new System.Drawing.Size(23, 29);
            this.TSB_LastPage.Text = "尾页";
            this.TSB_LastPage.Click += new System.EventHandler(this.TSB_LastPage_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AutoSize = false;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 18);
            // 
            // TSB_Close
            // 
            this.TSB_Close.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TSB_Close.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.TSB_Close.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_Close.Margin = new System.Windows.Forms.Padding(4, 1, 0, 2);
            this.TSB_Close.Name = "TSB_Close";
            this.TSB_Close.Size = new System.Drawing.Size(36, 29);
            this.TSB_Close.Text = "关闭";
            this.TSB_Close.Click += new System.EventHandler(this.TSB_Close_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1068, 25);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // menuToolStripMenuItem
            // 
            this.menuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewEditerToolStripMenuItem,
            this.openEcoDirToolStripMenuItem,
            this.openTempZFormToolStripMenuItem,
            this.viewCOPTaberToolStripMenuItem,
            this.modeSelectToolStripMenuItem,
            this.printSingerToolStripMenuItem});
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            this.menuToolStripMenuItem.Size = new System.Drawing.Size(53, 21);
            this.menuToolStripMenuItem.Text = "Menu";
            // 
            // viewEditerToolStripMenuItem
            // 
            this.viewEditerToolStripMenuItem.Name = "viewEditerToolStripMenuItem";
            this.viewEditerToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Control)));
            this.viewEditerToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.viewEditerToolStripMenuItem.Text = "ViewEditer";
            this.viewEditerToolStripMenuItem.Click += new System.EventHandler(this.viewEditerToolStripMenuItem_Click);
            // 
            // openEcoDirToolStripMenuItem
            // 
            this.openEcoDirToolStripMenuItem.Name = "openEcoDirToolStripMenuItem";
            this.openEcoDirToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.openEcoDirToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.openEcoDirToolStripMenuItem.Text = "OpenEcoDir";
            this.openEcoDirToolStripMenuItem.Click += new System.EventHandler(this.openEcoDirToolStripMenuItem_Click);
            // 
            // openTempZFormToolStripMenuItem
            // 
            this.openTempZFormToolStripMenuItem.Name = "openTempZFormToolStripMenuItem";
            this.openTempZFormToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control)));
            this.openTempZFormToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.openTempZFormToolStripMenuItem.Text = "OpenTempZForm";
            this.openTempZFormToolStripMenuItem.Click += new System.EventHandler(this.openTempZFormToolStripMenuItem_Click);
            // 
            // viewCOPTaberToolStripMenuItem
            // 
            this.viewCOPTaberToolStripMenuItem.Name = "viewCOPTaberToolStripMenuItem";
            this.viewCOPTaberToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)));
            this.viewCOPTaberToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.viewCOPTaberToolStripMenuItem.Text = "ViewCOP";
            this.viewCOPTaberToolStripMenuItem.Click += new System.EventHandler(this.viewCOPTaberToolStripMenuItem_Click);
            // 
            // modeSelectToolStripMenuItem
            // 
            this.modeSelectToolStripMenuItem.Name = "modeSelectToolStripMenuItem";
            this.modeSelectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
            this.modeSelectToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.modeSelectToolStripMenuItem.Text = "ModeSelect";
            this.modeSelectToolStripMenuItem.Click += new System.EventHandler(this.modeSelectToolStripMenuItem_Click);
            // 
            // printSingerToolStripMenuItem
            // 
            this.printSingerToolStripMenuItem.Name = "printSingerToolStripMenuItem";
            this.printSingerToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Q | System.Windows.Forms.Keys.Control)));
            this.printSingerToolStripMenuItem.Size = new System.Drawing.Size(222, 22);
            this.printSingerToolStripMenuItem.Text = "PrintSignature";
            this.printSingerToolStripMenuItem.Click += new System.EventHandler(this.printSingerToolStripMenuItem_Click);
            // 
            // zForm2Service1
            // 
            this.zForm2Service1.Credentials = null;
            this.zForm2Service1.Url = "http://192.168.1.72:8003/ZForm2Service";
            this.zForm2Service1.UseDefaultCredentials = false;
            // 
            // zForm2Service2
            // 
            this.zForm2Service2.Credentials = null;
            this.zForm2Service2.Url = "http://192.168.1.76:8008/Services/ZForm2Service.svc";
            this.zForm2Service2.UseDefaultCredentials = false;
            // 
            // CustomPreviewFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1068, 666);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.Panel_COP);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "CustomPreviewFrm";
            this.Text = "打印预览";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomPreviewFrm_FormClosing);
            this.Load += new System.EventHandler(this.CustPreview_Load);
            this.Shown += new System.EventHandler(this.CustomPreviewFrm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CustomPreviewFrm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.report)).EndInit();
            this.panel2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.Panel_COP.ResumeLayout(false);
            this.Panel_COP.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private FastReport.Preview.PreviewControl previewCtl;
        public FastReport.Report report;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tbForceAPage;
        private System.Windows.Forms.ToolStripButton tbPrintingOptions;
        private System.Windows.Forms.ToolStripButton tbSelectPrinter;
        private System.Windows.Forms.ToolStripDropDownButton tbTaodaBtn;
        private System.Windows.Forms.ToolStripMenuItem tbTaoda;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton TSB_Save;
        private System.Windows.Forms.ToolStripButton TSB_Find;
        private System.Windows.Forms.ToolStripButton TSB_PageSetup;
        private System.Windows.Forms.ToolStripButton TSB_PageEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton TSB_FirstPage;
        private System.Windows.Forms.ToolStripButton TSB_PrevPage;
        private System.Windows.Forms.ToolStripTextBox TSTB_PageNo;
        private System.Windows.Forms.ToolStripButton TSB_NextPage;
        private System.Windows.Forms.ToolStripButton TSB_LastPage;

     
        private System.Windows.Forms.ToolStripButton TSB_Close;


        private System.Windows.Forms.ImageList ToolBarImages;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;

        private System.Windows.Forms.ToolStripLabel TSLB_PageNums;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripSplitButton toolStripButton1;
        private System.Windows.Forms.ToolStripMenuItem 默认ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem adobeReaderToolStripMenuItem1;
        public System.Windows.Forms.ToolStripButton tbPrint;
        private System.Windows.Forms.ToolStripMenuItem windowsToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;

        private System.Windows.Forms.ToolStripMenuItem menuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewEditerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openEcoDirToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openTempZFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewCOPTaberToolStripMenuItem;
        public System.Windows.Forms.Panel Panel_COP;
        private System.Windows.Forms.ToolStripMenuItem 模式2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem modeSelectToolStripMenuItem;
        public System.Windows.Forms.Label LB_CFSQ;
        public System.Windows.Forms.CheckBox CB_SHZ;
        public System.Windows.Forms.Label LB_HFZ;
        public System.Windows.Forms.Label LB_HSFS;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        public System.Windows.Forms.CheckBox CB_PrintSignature;
        public System.Windows.Forms.Label LB_PrinteInfo;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox CB_COPYCount;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripButton TSB_PrintF;
        private System.Windows.Forms.ToolStripMenuItem printSingerToolStripMenuItem;
        private Monitor.InstallComponent.MyInstaller myInstaller1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private Monitor.InstallComponent.MyInstaller myInstaller2;
        private Monitor.InstallComponent.MyInstaller myInstaller3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private Monitor.InstallComponent.MyInstaller myInstaller4;
        private Monitor.InstallComponent.MyInstaller myInstaller5;
        private Monitor.InstallComponent.MyInstaller myInstaller6;

        private Services.ZForm2ServiceReference.ZForm2Service zForm2Service1;
        private Services.ZForm2ServiceReference.ZForm2Service zForm2Service2;
        private System.Windows.Forms.ToolStripButton tb_NextOne;

        #region
        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(System.IntPtr wnd, int msg, System.IntPtr wP, System.IntPtr lP);

        public static bool SetDefaultPrinter(string Name) { return FenneTec.PrinterAPI.SetDefaultPrinter(Name); }
        #endregion

        private PrintingOptionsFrm printingOptionsFrm { get; set; }
        private Services.ZForm2ServiceReference.ZForm2Service zp { get; set; }
        private Services.AntiPdfServiceReference.AntiPdfSvc AntiService { get; set; }
        private Forms.FrmPreferentialPrint FPP { get; set; }
        private FastReport.Watermark m_Watermark { get; set; }
        public System.Diagnostics.Process PRC { get; set; }
        public string ReprotConfigFile { get; set; }
        private System.Collections.Specialized.NameValueCollection ECOPrinters { get; set; }
        private string DMPrinterName { get; set; }
        private string FRLocalizationFile { get; set; }
        private System.Timers.Timer STT { get; set; }
        private System.Xml.XmlNode XN_Default { get; set; }
        private System.Xml.XmlNode XN_CO { get; set; }
        private System.Xml.XmlNode XN_ECO { get; set; }
        private System.IO.FileStream inFile { get; set; }
        private TallComponents.PDF.Document PDFDoc { get; set; }
        private TallComponents.PDF.Printing.PrintSettings PS { get; set; }


        #region 成员变量

        private bool m_Taoda = true;



        public System.Data.DataSet ds = null;     //用来打印报表的dataset
        public string sRptID = "";

        private string PSFile = "";
        private System.IntPtr ECOHwand = System.IntPtr.Zero;
        public bool Bool_PrintSignature = true;
        private string PrintEngine = "PDFC";

        private System.Xml.XmlDocument XDOC = new System.Xml.XmlDocument();
        /// <summary>
        /// 上一张单是否被重发
        /// </summary>
        private bool isReisRevoke = false;
        #endregion



    }
}
