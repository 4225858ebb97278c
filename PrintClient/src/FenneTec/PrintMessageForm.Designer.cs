namespace FenneTec
{
    partial class PrintMessageForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintMessageForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.eCOFilePostatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewATSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnContinue = new System.Windows.Forms.ToolStripButton();
            this.btnClear = new System.Windows.Forms.ToolStripButton();
            this.TSB_Retry = new System.Windows.Forms.ToolStripButton();
            this.btnStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.TSB_History = new System.Windows.Forms.ToolStripButton();
            this.CStatus = new System.Windows.Forms.StatusStrip();
            this.stPrintStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.stPrintQty = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSL_ICO = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSL_FileName = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSL_DownloadPercentage = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSL_ATS = new System.Windows.Forms.ToolStripStatusLabel();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.No = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnInvoiceNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnOriginalAndCopyCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCompCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCompName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel3 = new System.Windows.Forms.Panel();
            this.SplitContainer = new System.Windows.Forms.SplitContainer();
            this.panel4 = new System.Windows.Forms.Panel();
            this.TV_Complete = new System.Windows.Forms.TreeView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.CLB_DownloadFail = new System.Windows.Forms.CheckedListBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.TSB_ReDownloadSelected = new System.Windows.Forms.ToolStripButton();
            this.TSB_AllReDownload = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.menuStrip2 = new System.Windows.Forms.MenuStrip();
            this.选择模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选择打印模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.billBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.zForm2Service1 = new MivaTix.Print.Services.ZForm2ServiceReference.ZForm2Service();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.CStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.billBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.eCOFilePostatToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(630, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // eCOFilePostatToolStripMenuItem
            // 
            this.eCOFilePostatToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewATSToolStripMenuItem});
            this.eCOFilePostatToolStripMenuItem.Name = "eCOFilePostatToolStripMenuItem";
            this.eCOFilePostatToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.eCOFilePostatToolStripMenuItem.Size = new System.Drawing.Size(110, 21);
            this.eCOFilePostatToolStripMenuItem.Text = "ECOFilePosition";
            this.eCOFilePostatToolStripMenuItem.Click += new System.EventHandler(this.oPENECOFileToolStripMenuItem_Click);
            // 
            // viewATSToolStripMenuItem
            // 
            this.viewATSToolStripMenuItem.Name = "viewATSToolStripMenuItem";
            this.viewATSToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.T)));
            this.viewATSToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.viewATSToolStripMenuItem.Text = "ViewATS";
            this.viewATSToolStripMenuItem.Click += new System.EventHandler(this.viewATSToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(232, 130, 153);
            this.panel1.Controls.Add(this.toolStrip);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(629, 32);
            this.panel1.TabIndex = 4;
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.Color.FromArgb(232, 130, 153);
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnContinue,
            this.btnClear,
            this.TSB_Retry,
            this.btnStop,
            this.toolStripButton4,
            this.TSB_History});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 4, 1, 5);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.Size = new System.Drawing.Size(630, 35);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip";
            this.toolStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStrip_Paint);
            this.toolStrip.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.toolStrip_MouseDoubleClick);
            // 
            // btnContinue
            // 
            this.btnContinue.AutoSize = false;
            this.btnContinue.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnContinue.Image = ((System.Drawing.Image)(resources.GetObject("btnContinue.Image")));
            this.btnContinue.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnContinue.Margin = new System.Windows.Forms.Padding(5, 0, 0, 2);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(86, 26);
            this.btnContinue.Text = "继续打印";
            this.btnContinue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnContinue.Visible = false;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnClear
            // 
            this.btnClear.AutoSize = false;
            this.btnClear.ForeColor = System.Drawing.Color.White;
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClear.Margin = new System.Windows.Forms.Padding(2, 0, 0, 2);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(120, 26);
            this.btnClear.Text = "移除当前单证";
            this.btnClear.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // TSB_Retry
            // 
            this.TSB_Retry.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.TSB_Retry.Enabled = false;
            this.TSB_Retry.ForeColor = System.Drawing.Color.White;
            this.TSB_Retry.Image = ((System.Drawing.Image)(resources.GetObject("TSB_Retry.Image")));
            this.TSB_Retry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_Retry.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
            this.TSB_Retry.Name = "TSB_Retry";
            this.TSB_Retry.Size = new System.Drawing.Size(52, 23);
            this.TSB_Retry.Text = "重试";
            this.TSB_Retry.Click += new System.EventHandler(this.TSB_Retry_Click);
            // 
            // btnStop
            // 
            this.btnStop.AutoSize = false;
            this.btnStop.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStop.Margin = new System.Windows.Forms.Padding(2, 0, 0, 2);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(86, 26);
            this.btnStop.Text = "暂停打印";
            this.btnStop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnStop.Visible = false;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.ForeColor = System.Drawing.Color.White;
            this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(123, 23);
            this.toolStripButton4.Text = "toolStripButton4";
            this.toolStripButton4.Visible = false;
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // TSB_History
            // 
            this.TSB_History.AutoSize = false;
            this.TSB_History.ForeColor = System.Drawing.Color.White;
            this.TSB_History.Image = ((System.Drawing.Image)(resources.GetObject("TSB_History.Image")));
            this.TSB_History.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_History.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.TSB_History.Name = "TSB_History";
            this.TSB_History.Size = new System.Drawing.Size(120, 26);
            this.TSB_History.Text = "历史记录 [ 0 ]";
            this.TSB_History.ToolTipText = "点击查看打印完成记录";
            this.TSB_History.Click += new System.EventHandler(this.toolStripButton1_Click_1);
            // 
            // CStatus
            // 
            this.CStatus.AutoSize = false;
            this.CStatus.BackColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.CStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stPrintStatus,
            this.stPrintQty,
            this.toolStripProgressBar1,
            this.toolStripProgressBar2,
            this.toolStripStatusLabel1,
            this.TSSL_ICO,
            this.TSSL_FileName,
            this.TSSL_DownloadPercentage,
            this.TSL_ATS});
            this.CStatus.Location = new System.Drawing.Point(0, 346);
            this.CStatus.Name = "CStatus";
            this.CStatus.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.CStatus.Size = new System.Drawing.Size(629, 25);
            this.CStatus.SizingGrip = false;
            this.CStatus.TabIndex = 5;
            // 
            // stPrintStatus
            // 
            this.stPrintStatus.Image = ((System.Drawing.Image)(resources.GetObject("stPrintStatus.Image")));
            this.stPrintStatus.Margin = new System.Windows.Forms.Padding(5, 3, 0, 2);
            this.stPrintStatus.Name = "stPrintStatus";
            this.stPrintStatus.Size = new System.Drawing.Size(63, 20);
            this.stPrintStatus.Text = "打印机:";
            // 
            // stPrintQty
            // 
            this.stPrintQty.Image = ((System.Drawing.Image)(resources.GetObject("stPrintQty.Image")));
            this.stPrintQty.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stPrintQty.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
            this.stPrintQty.Name = "stPrintQty";
            this.stPrintQty.Size = new System.Drawing.Size(102, 20);
            this.stPrintQty.Text = "打印数量: 0 个";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(0, 20);
            // 
            // toolStripProgressBar2
            // 
            this.toolStripProgressBar2.Name = "toolStripProgressBar2";
            this.toolStripProgressBar2.Size = new System.Drawing.Size(0, 20);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 20);
            // 
            // TSSL_ICO
            // 
            this.TSSL_ICO.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSSL_ICO.Image = ((System.Drawing.Image)(resources.GetObject("TSSL_ICO.Image")));
            this.TSSL_ICO.Margin = new System.Windows.Forms.Padding(5, 3, 0, 2);
            this.TSSL_ICO.Name = "TSSL_ICO";
            this.TSSL_ICO.Size = new System.Drawing.Size(16, 20);
            this.TSSL_ICO.Text = "toolStripStatusLabel3";
            // 
            // TSSL_FileName
            // 
            this.TSSL_FileName.AutoToolTip = true;
            this.TSSL_FileName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.TSSL_FileName.Name = "TSSL_FileName";
            this.TSSL_FileName.Size = new System.Drawing.Size(357, 20);
            this.TSSL_FileName.Spring = true;
            this.TSSL_FileName.Text = "没有下载任务";
            this.TSSL_FileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSSL_FileName.TextChanged += new System.EventHandler(this.TSSL_FileName_TextChanged);
            // 
            // TSSL_DownloadPercentage
            // 
            this.TSSL_DownloadPercentage.AutoSize = false;
            this.TSSL_DownloadPercentage.Name = "TSSL_DownloadPercentage";
            this.TSSL_DownloadPercentage.Size = new System.Drawing.Size(60, 20);
            this.TSSL_DownloadPercentage.Text = "0 %";
            // 
            // TSL_ATS
            // 
            this.TSL_ATS.Name = "TSL_ATS";
            this.TSL_ATS.Size = new System.Drawing.Size(44, 20);
            this.TSL_ATS.Text = "ATS: 0";
            this.TSL_ATS.Visible = false;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView.ColumnHeadersHeight = 26;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.No,
            this.ColumnInvoiceNo,
            this.ColumnState,
            this.ColumnOriginalAndCopyCount,
            this.ColumnCompCode,
            this.ColumnCompName});
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Left;
            this.dataGridView.Location = new System.Drawing.Point(0, 0);
            this.dataGridView.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 25;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowCellErrors = false;
            this.dataGridView.ShowRowErrors = false;
            this.dataGridView.Size = new System.Drawing.Size(630, 314);
            this.dataGridView.TabIndex = 2;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellClick);
            // 
            // No
            // 
            this.No.HeaderText = "编号";
            this.No.Name = "No";
            this.No.ReadOnly = true;
            this.No.Visible = false;
            this.No.Width = 40;
            // 
            // ColumnInvoiceNo
            // 
            this.ColumnInvoiceNo.DataPropertyName = "InvoiceNo";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnInvoiceNo.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnInvoiceNo.HeaderText = "发票号";
            this.ColumnInvoiceNo.Name = "ColumnInvoiceNo";
            this.ColumnInvoiceNo.ReadOnly = true;
            this.ColumnInvoiceNo.Width = 120;
            // 
            // ColumnState
            // 
            this.ColumnState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnState.DataPropertyName = "State";
            this.ColumnState.HeaderText = "状态";
            this.ColumnState.Name = "ColumnState";
            this.ColumnState.ReadOnly = true;
            // 
            // ColumnOriginalAndCopyCount
            // 
            this.ColumnOriginalAndCopyCount.DataPropertyName = "OriginalAndCopy";
            this.ColumnOriginalAndCopyCount.HeaderText = "打印信息";
            this.ColumnOriginalAndCopyCount.Name = "ColumnOriginalAndCopyCount";
            this.ColumnOriginalAndCopyCount.ReadOnly = true;
            this.ColumnOriginalAndCopyCount.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnOriginalAndCopyCount.Width = 120;
            // 
            // ColumnCompCode
            // 
            this.ColumnCompCode.DataPropertyName = "CompCode";
            this.ColumnCompCode.HeaderText = "企业注册号";
            this.ColumnCompCode.Name = "ColumnCompCode";
            this.ColumnCompCode.ReadOnly = true;
            // 
            // ColumnCompName
            // 
            this.ColumnCompName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnCompName.DataPropertyName = "CompName";
            this.ColumnCompName.HeaderText = "企业名称";
            this.ColumnCompName.Name = "ColumnCompName";
            this.ColumnCompName.ReadOnly = true;
            // 
            // panel3
            // 
            this.panel3.Location = new System.Drawing.Point(222, 35);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(655, 345);
            this.panel3.TabIndex = 7;
            // 
            // SplitContainer
            // 
            this.SplitContainer.BackColor = System.Drawing.Color.Gainsboro;
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer.Location = new System.Drawing.Point(0, 32);
            this.SplitContainer.Name = "SplitContainer";
            this.SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer.Panel1
            // 
            this.SplitContainer.Panel1.Controls.Add(this.panel4);
            this.SplitContainer.Panel1.Controls.Add(this.dataGridView);
            // 
            // SplitContainer.Panel2
            // 
            this.SplitContainer.Panel2.BackColor = System.Drawing.Color.Gainsboro;
            this.SplitContainer.Panel2.Controls.Add(this.panel2);
            this.SplitContainer.Panel2.Controls.Add(this.toolStrip1);
            this.SplitContainer.Panel2Collapsed = true;
            this.SplitContainer.Size = new System.Drawing.Size(629, 314);
            this.SplitContainer.SplitterDistance = 138;
            this.SplitContainer.TabIndex = 8;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.Controls.Add(this.TV_Complete);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(630, 0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panel4.Size = new System.Drawing.Size(0, 314);
            this.panel4.TabIndex = 3;
            // 
            // TV_Complete
            // 
            this.TV_Complete.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TV_Complete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TV_Complete.ItemHeight = 18;
            this.TV_Complete.Location = new System.Drawing.Point(0, 5);
            this.TV_Complete.Name = "TV_Complete";
            this.TV_Complete.Size = new System.Drawing.Size(0, 309);
            this.TV_Complete.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.CLB_DownloadFail);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 25);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(8, 5, 5, 5);
            this.panel2.Size = new System.Drawing.Size(150, 21);
            this.panel2.TabIndex = 2;
            // 
            // CLB_DownloadFail
            // 
            this.CLB_DownloadFail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.CLB_DownloadFail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CLB_DownloadFail.FormattingEnabled = true;
            this.CLB_DownloadFail.Location = new System.Drawing.Point(8, 5);
            this.CLB_DownloadFail.Name = "CLB_DownloadFail";
            this.CLB_DownloadFail.Size = new System.Drawing.Size(137, 11);
            this.CLB_DownloadFail.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSB_ReDownloadSelected,
            this.TSB_AllReDownload,
            this.toolStripButton3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(150, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // TSB_ReDownloadSelected
            // 
            this.TSB_ReDownloadSelected.Image = ((System.Drawing.Image)(resources.GetObject("TSB_ReDownloadSelected.Image")));
            this.TSB_ReDownloadSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_ReDownloadSelected.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.TSB_ReDownloadSelected.Name = "TSB_ReDownloadSelected";
            this.TSB_ReDownloadSelected.Size = new System.Drawing.Size(124, 22);
            this.TSB_ReDownloadSelected.Text = "重新下载受损文件";
            this.TSB_ReDownloadSelected.Click += new System.EventHandler(this.TSB_ReDownloadSelected_Click);
            // 
            // TSB_AllReDownload
            // 
            this.TSB_AllReDownload.Image = ((System.Drawing.Image)(resources.GetObject("TSB_AllReDownload.Image")));
            this.TSB_AllReDownload.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_AllReDownload.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.TSB_AllReDownload.Name = "TSB_AllReDownload";
            this.TSB_AllReDownload.Size = new System.Drawing.Size(124, 21);
            this.TSB_AllReDownload.Text = "全部文件重新下载";
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton3.Text = "忽略";
            this.toolStripButton3.ToolTipText = "忽略损坏的文件";
            // 
            // menuStrip2
            // 
            this.menuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.选择模式ToolStripMenuItem});
            this.menuStrip2.Location = new System.Drawing.Point(0, 0);
            this.menuStrip2.Name = "menuStrip2";
            this.menuStrip2.Size = new System.Drawing.Size(629, 25);
            this.menuStrip2.TabIndex = 9;
            this.menuStrip2.Text = "menuStrip2";
            this.menuStrip2.Visible = false;
            // 
            // 选择模式ToolStripMenuItem
            // 
            this.选择模式ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.选择打印模式ToolStripMenuItem});
            this.选择模式ToolStripMenuItem.Name = "选择模式ToolStripMenuItem";
            this.选择模式ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.选择模式ToolStripMenuItem.Text = "选项";
            // 
            // 选择打印模式ToolStripMenuItem
            // 
            this.选择打印模式ToolStripMenuItem.Name = "选择打印模式ToolStripMenuItem";
            this.选择打印模式ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.选择打印模式ToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.选择打印模式ToolStripMenuItem.Text = "选择打印模式";
            this.选择打印模式ToolStripMenuItem.Click += new System.EventHandler(this.选择打印模式ToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "page_white_flash.png");
            this.imageList1.Images.SetKeyName(1, "exclamation_octagon_fram.png");
            this.imageList1.Images.SetKeyName(2, "lightbulb.png");
            this.imageList1.Images.SetKeyName(3, "layers.png");
            // 
            // billBindingSource
            // 
            this.billBindingSource.DataSource = typeof(FenneTec.Entities.Bill);
            // 
            // zForm2Service1
            // 
            this.zForm2Service1.Credentials = null;
            this.zForm2Service1.Url = "http://203.0.113.76:8003/zf2ws/Services/ZForm2Service.svc";
            this.zForm2Service1.UseDefaultCredentials = false;
            // 
            // PrintMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DimGray;
            this.ClientSize = new System.Drawing.Size(629, 371);
            this.Controls.Add(this.SplitContainer);
            this.Controls.Add(this.CStatus);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.menuStrip2);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "PrintMessageForm";
            this.Text = "eCO";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintMessageForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PrintMessageForm_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.PrintMessageForm_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.CStatus.ResumeLayout(false);
            this.CStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            this.SplitContainer.Panel2.PerformLayout();
            this.SplitContainer.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip2.ResumeLayout(false);
            this.menuStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.billBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem eCOFilePostatToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btnContinue;
        private System.Windows.Forms.ToolStripButton btnClear;
        private System.Windows.Forms.StatusStrip CStatus;
        private System.Windows.Forms.ToolStripStatusLabel stPrintStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripProgressBar2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripButton btnStop;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ToolStripStatusLabel TSSL_DownloadPercentage;
        private System.Windows.Forms.SplitContainer SplitContainer;
        public System.Windows.Forms.CheckedListBox CLB_DownloadFail;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton TSB_ReDownloadSelected;
        private System.Windows.Forms.ToolStripButton TSB_AllReDownload;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.BindingSource billBindingSource;
        public System.Windows.Forms.ToolStripStatusLabel stPrintQty;
        private System.Windows.Forms.Panel panel4;
        public System.Windows.Forms.TreeView TV_Complete;
        private System.Windows.Forms.MenuStrip menuStrip2;
        private System.Windows.Forms.ToolStripMenuItem 选择模式ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 选择打印模式ToolStripMenuItem;
        public System.Windows.Forms.ToolStripStatusLabel TSL_ATS;
        private System.Windows.Forms.ToolStripMenuItem viewATSToolStripMenuItem;
        public System.Windows.Forms.ToolStripStatusLabel TSSL_FileName;
        public System.Windows.Forms.ToolStripStatusLabel TSSL_ICO;
        public System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.ToolStripButton TSB_Retry;
        public System.Windows.Forms.ToolStripButton TSB_History;
        private System.Windows.Forms.DataGridViewTextBoxColumn No;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnInvoiceNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnState;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnOriginalAndCopyCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCompCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCompName;
        private MivaTix.Print.Services.ZForm2ServiceReference.ZForm2Service zForm2Service1;
    }
}
