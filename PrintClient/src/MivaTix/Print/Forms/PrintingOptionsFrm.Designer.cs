namespace MivaTix.Print.Forms
{
    partial class PrintingOptionsFrm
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

        private void InitializeComponent()
        {
            this.tabCtl = new System.Windows.Forms.TabControl();
            this.tbCo = new System.Windows.Forms.TabPage();
            this.grpCo = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CKB_KaTaEr = new System.Windows.Forms.CheckBox();
            this.edtReCreateHeigh = new System.Windows.Forms.TextBox();
            this.chkPrintCoNo = new System.Windows.Forms.CheckBox();
            this.chkPrintPrintNo = new System.Windows.Forms.CheckBox();
            this.chkCompanyDeclare = new System.Windows.Forms.CheckBox();
            this.chkPrintExporter = new System.Windows.Forms.CheckBox();
            this.chkPrintSign = new System.Windows.Forms.CheckBox();
            this.chkCOPrintDupHS = new System.Windows.Forms.CheckBox();
            this.chkCOPrintOnTop = new System.Windows.Forms.CheckBox();
            this.chkCoMarkMode = new System.Windows.Forms.CheckBox();
            this.chkPrintEmptyMark = new System.Windows.Forms.CheckBox();
            this.chkConModal = new System.Windows.Forms.CheckBox();
            this.edtInvNoWrap = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabIV = new System.Windows.Forms.TabPage();
            this.grpIV = new System.Windows.Forms.GroupBox();
            this.chkPrintUnit = new System.Windows.Forms.CheckBox();
            this.chkPrintUp = new System.Windows.Forms.CheckBox();
            this.chkPrintCurrency = new System.Windows.Forms.CheckBox();
            this.chkVMarkMode = new System.Windows.Forms.CheckBox();
            this.chkConModal_INV = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.myInstaller1 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.myInstaller2 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.myInstaller3 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.myInstaller4 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.tabCtl.SuspendLayout();
            this.tbCo.SuspendLayout();
            this.grpCo.SuspendLayout();
            this.tabIV.SuspendLayout();
            this.grpIV.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCtl
            // 
            this.tabCtl.Controls.Add(this.tbCo);
            this.tabCtl.Controls.Add(this.tabIV);
            this.tabCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtl.Location = new System.Drawing.Point(0, 0);
            this.tabCtl.Name = "tabCtl";
            this.tabCtl.SelectedIndex = 0;
            this.tabCtl.Size = new System.Drawing.Size(374, 389);
            this.tabCtl.TabIndex = 0;
            // 
            // tbCo
            // 
            this.tbCo.Controls.Add(this.grpCo);
            this.tbCo.Location = new System.Drawing.Point(4, 22);
            this.tbCo.Name = "tbCo";
            this.tbCo.Padding = new System.Windows.Forms.Padding(3);
            this.tbCo.Size = new System.Drawing.Size(366, 363);
            this.tbCo.TabIndex = 0;
            this.tbCo.Text = "产地证";
            this.tbCo.UseVisualStyleBackColor = true;
            // 
            // grpCo
            // 
            this.grpCo.Controls.Add(this.groupBox1);
            this.grpCo.Controls.Add(this.CKB_KaTaEr);
            this.grpCo.Controls.Add(this.edtReCreateHeigh);
            this.grpCo.Controls.Add(this.chkPrintCoNo);
            this.grpCo.Controls.Add(this.chkPrintPrintNo);
            this.grpCo.Controls.Add(this.chkCompanyDeclare);
            this.grpCo.Controls.Add(this.chkPrintExporter);
            this.grpCo.Controls.Add(this.chkPrintSign);
            this.grpCo.Controls.Add(this.chkCOPrintDupHS);
            this.grpCo.Controls.Add(this.chkCOPrintOnTop);
            this.grpCo.Controls.Add(this.chkCoMarkMode);
            this.grpCo.Controls.Add(this.chkPrintEmptyMark);
            this.grpCo.Controls.Add(this.chkConModal);
            this.grpCo.Controls.Add(this.edtInvNoWrap);
            this.grpCo.Controls.Add(this.label1);
            this.grpCo.Controls.Add(this.label3);
            this.grpCo.Controls.Add(this.label2);
            this.grpCo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpCo.Location = new System.Drawing.Point(3, 3);
            this.grpCo.Name = "grpCo";
            this.grpCo.Size = new System.Drawing.Size(360, 357);
            this.grpCo.TabIndex = 0;
            this.grpCo.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(6, 195);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(349, 10);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // CKB_KaTaEr
            // 
            this.CKB_KaTaEr.AutoSize = true;
            this.CKB_KaTaEr.Location = new System.Drawing.Point(213, 53);
            this.CKB_KaTaEr.Name = "CKB_KaTaEr";
            this.CKB_KaTaEr.Size = new System.Drawing.Size(84, 16);
            this.CKB_KaTaEr.TabIndex = 16;
            this.CKB_KaTaEr.Text = "打印签印章";
            this.CKB_KaTaEr.UseVisualStyleBackColor = true;
            this.CKB_KaTaEr.Visible = false;
            // 
            // edtReCreateHeigh
            // 
            this.edtReCreateHeigh.Location = new System.Drawing.Point(152, 313);
            this.edtReCreateHeigh.Name = "edtReCreateHeigh";
            this.edtReCreateHeigh.Size = new System.Drawing.Size(55, 21);
            this.edtReCreateHeigh.TabIndex = 15;
            this.edtReCreateHeigh.Text = "40";
            this.edtReCreateHeigh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chkPrintCoNo
            // 
            this.chkPrintCoNo.AutoSize = true;
            this.chkPrintCoNo.Location = new System.Drawing.Point(21, 221);
            this.chkPrintCoNo.Name = "chkPrintCoNo";
            this.chkPrintCoNo.Size = new System.Drawing.Size(84, 16);
            this.chkPrintCoNo.TabIndex = 12;
            this.chkPrintCoNo.Text = "打印申请号";
            this.chkPrintCoNo.UseVisualStyleBackColor = true;
            // 
            // chkPrintPrintNo
            // 
            this.chkPrintPrintNo.AutoSize = true;
            this.chkPrintPrintNo.Location = new System.Drawing.Point(21, 243);
            this.chkPrintPrintNo.Name = "chkPrintPrintNo";
            this.chkPrintPrintNo.Size = new System.Drawing.Size(84, 16);
            this.chkPrintPrintNo.TabIndex = 10;
            this.chkPrintPrintNo.Text = "打印印刷号";
            this.chkPrintPrintNo.UseVisualStyleBackColor = true;
            // 
            // chkCompanyDeclare
            // 
            this.chkCompanyDeclare.AutoSize = true;
            this.chkCompanyDeclare.Location = new System.Drawing.Point(21, 265);
            this.chkCompanyDeclare.Name = "chkCompanyDeclare";
            this.chkCompanyDeclare.Size = new System.Drawing.Size(120, 16);
            this.chkCompanyDeclare.TabIndex = 9;
            this.chkCompanyDeclare.Text = "打印签证机构声明";
            this.chkCompanyDeclare.UseVisualStyleBackColor = true;
            // 
            // chkPrintExporter
            // 
            this.chkPrintExporter.AutoSize = true;
            this.chkPrintExporter.Location = new System.Drawing.Point(21, 169);
            this.chkPrintExporter.Name = "chkPrintExporter";
            this.chkPrintExporter.Size = new System.Drawing.Size(120, 16);
            this.chkPrintExporter.TabIndex = 8;
            this.chkPrintExporter.Text = "打印出口单位名址";
            this.chkPrintExporter.UseVisualStyleBackColor = true;
            // 
            // chkPrintSign
            // 
            this.chkPrintSign.AutoSize = true;
            this.chkPrintSign.Location = new System.Drawing.Point(21, 147);
            this.chkPrintSign.Name = "chkPrintSign";
            this.chkPrintSign.Size = new System.Drawing.Size(108, 16);
            this.chkPrintSign.TabIndex = 7;
            this.chkPrintSign.Text = "打印手签员姓名";
            this.chkPrintSign.UseVisualStyleBackColor = true;
            // 
            // chkCOPrintDupHS
            // 
            this.chkCOPrintDupHS.AutoSize = true;
            this.chkCOPrintDupHS.Location = new System.Drawing.Point(21, 125);
            this.chkCOPrintDupHS.Name = "chkCOPrintDupHS";
            this.chkCOPrintDupHS.Size = new System.Drawing.Size(120, 16);
            this.chkCOPrintDupHS.TabIndex = 6;
            this.chkCOPrintDupHS.Text = "相同HS码省略打印";
            this.chkCOPrintDupHS.UseVisualStyleBackColor = true;
            // 
            // chkCOPrintOnTop
            // 
            this.chkCOPrintOnTop.AutoSize = true;
            this.chkCOPrintOnTop.Location = new System.Drawing.Point(21, 103);
            this.chkCOPrintOnTop.Name = "chkCOPrintOnTop";
            this.chkCOPrintOnTop.Size = new System.Drawing.Size(180, 16);
            this.chkCOPrintOnTop.TabIndex = 5;
            this.chkCOPrintOnTop.Text = "结束符的位置打在特殊条款前";
            this.chkCOPrintOnTop.UseVisualStyleBackColor = true;
            // 
            // chkCoMarkMode
            // 
            this.chkCoMarkMode.AutoSize = true;
            this.chkCoMarkMode.Location = new System.Drawing.Point(21, 78);
            this.chkCoMarkMode.Name = "chkCoMarkMode";
            this.chkCoMarkMode.Size = new System.Drawing.Size(132, 16);
            this.chkCoMarkMode.TabIndex = 4;
            this.chkCoMarkMode.Text = "唛头与商品一一对齐";
            this.chkCoMarkMode.UseVisualStyleBackColor = true;
            // 
            // chkPrintEmptyMark
            // 
            this.chkPrintEmptyMark.AutoSize = true;
            this.chkPrintEmptyMark.Location = new System.Drawing.Point(21, 287);
            this.chkPrintEmptyMark.Name = "chkPrintEmptyMark";
            this.chkPrintEmptyMark.Size = new System.Drawing.Size(174, 16);
            this.chkPrintEmptyMark.TabIndex = 3;
            this.chkPrintEmptyMark.Text = "空唛头打印 SEE ATTACHMENT";
            this.chkPrintEmptyMark.UseVisualStyleBackColor = true;
            this.chkPrintEmptyMark.Visible = false;
            // 
            // chkConModal
            // 
            this.chkConModal.AutoSize = true;
            this.chkConModal.Location = new System.Drawing.Point(21, 53);
            this.chkConModal.Name = "chkConModal";
            this.chkConModal.Size = new System.Drawing.Size(120, 16);
            this.chkConModal.TabIndex = 2;
            this.chkConModal.Text = "续页采用非空白页";
            this.chkConModal.UseVisualStyleBackColor = true;
            // 
            // edtInvNoWrap
            // 
            this.edtInvNoWrap.Location = new System.Drawing.Point(112, 20);
            this.edtInvNoWrap.Name = "edtInvNoWrap";
            this.edtInvNoWrap.Size = new System.Drawing.Size(55, 21);
            this.edtInvNoWrap.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(317, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "发票号长度超过           个字符就换行（0表示不换行）";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(213, 317);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 14;
            this.label3.Text = "毫米";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 316);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 12);
            this.label2.TabIndex = 14;
            this.label2.Text = "强制一页时调整的高度";
            // 
            // tabIV
            // 
            this.tabIV.Controls.Add(this.grpIV);
            this.tabIV.Location = new System.Drawing.Point(4, 22);
            this.tabIV.Name = "tabIV";
            this.tabIV.Padding = new System.Windows.Forms.Padding(3);
            this.tabIV.Size = new System.Drawing.Size(366, 363);
            this.tabIV.TabIndex = 1;
            this.tabIV.Text = "发票";
            this.tabIV.UseVisualStyleBackColor = true;
            // 
            // grpIV
            // 
            this.grpIV.Controls.Add(this.chkPrintUnit);
            this.grpIV.Controls.Add(this.chkPrintUp);
            this.grpIV.Controls.Add(this.chkPrintCurrency);
            this.grpIV.Controls.Add(this.chkVMarkMode);
            this.grpIV.Controls.Add(this.chkConModal_INV);
            this.grpIV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpIV.Location = new System.Drawing.Point(3, 3);
            this.grpIV.Name = "grpIV";
            this.grpIV.Size = new System.Drawing.Size(360, 357);
            this.grpIV.TabIndex = 0;
            this.grpIV.TabStop = false;
            // 
            // chkPrintUnit
            // 
            this.chkPrintUnit.AutoSize = true;
            this.chkPrintUnit.Location = new System.Drawing.Point(23, 123);
            this.chkPrintUnit.Name = "chkPrintUnit";
            this.chkPrintUnit.Size = new System.Drawing.Size(180, 16);
            this.chkPrintUnit.TabIndex = 11;
            this.chkPrintUnit.Text = "发票商品单价打印(单数)单位";
            this.chkPrintUnit.UseVisualStyleBackColor = true;
            // 
            // chkPrintUp
            // 
            this.chkPrintUp.AutoSize = true;
            this.chkPrintUp.Location = new System.Drawing.Point(23, 98);
            this.chkPrintUp.Name = "chkPrintUp";
            this.chkPrintUp.Size = new System.Drawing.Size(120, 16);
            this.chkPrintUp.TabIndex = 10;
            this.chkPrintUp.Text = "发票打印金额大写";
            this.chkPrintUp.UseVisualStyleBackColor = true;
            // 
            // chkPrintCurrency
            // 
            this.chkPrintCurrency.AutoSize = true;
            this.chkPrintCurrency.Location = new System.Drawing.Point(23, 73);
            this.chkPrintCurrency.Name = "chkPrintCurrency";
            this.chkPrintCurrency.Size = new System.Drawing.Size(192, 16);
            this.chkPrintCurrency.TabIndex = 9;
            this.chkPrintCurrency.Text = "发票商品单价与金额前打印币种";
            this.chkPrintCurrency.UseVisualStyleBackColor = true;
            // 
            // chkVMarkMode
            // 
            this.chkVMarkMode.AutoSize = true;
            this.chkVMarkMode.Location = new System.Drawing.Point(23, 48);
            this.chkVMarkMode.Name = "chkVMarkMode";
            this.chkVMarkMode.Size = new System.Drawing.Size(132, 16);
            this.chkVMarkMode.TabIndex = 8;
            this.chkVMarkMode.Text = "唛头与商品一一对齐";
            this.chkVMarkMode.UseVisualStyleBackColor = true;
            // 
            // chkConModal_INV
            // 
            this.chkConModal_INV.AutoSize = true;
            this.chkConModal_INV.Location = new System.Drawing.Point(23, 23);
            this.chkConModal_INV.Name = "chkConModal_INV";
            this.chkConModal_INV.Size = new System.Drawing.Size(120, 16);
            this.chkConModal_INV.TabIndex = 7;
            this.chkConModal_INV.Text = "续页采用非空白页";
            this.chkConModal_INV.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 389);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(374, 38);
            this.panel1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnCancel.Location = new System.Drawing.Point(270, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnOK.Location = new System.Drawing.Point(175, 7);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 24);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // PrintingOptionsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(374, 427);
            this.Controls.Add(this.tabCtl);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintingOptionsFrm";
            this.Text = "打印选项";
            this.Load += new System.EventHandler(this.PrintingOptionsFrm_Load);
            this.Shown += new System.EventHandler(this.PrintingOptionsFrm_Shown);
            this.tabCtl.ResumeLayout(false);
            this.tbCo.ResumeLayout(false);
            this.grpCo.ResumeLayout(false);
            this.grpCo.PerformLayout();
            this.tabIV.ResumeLayout(false);
            this.grpIV.ResumeLayout(false);
            this.grpIV.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabCtl;
        private System.Windows.Forms.TabPage tbCo;
        private System.Windows.Forms.TabPage tabIV;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grpCo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox edtInvNoWrap;
        private System.Windows.Forms.CheckBox chkConModal;
        private System.Windows.Forms.CheckBox chkPrintExporter;
        private System.Windows.Forms.CheckBox chkPrintSign;
        private System.Windows.Forms.CheckBox chkCOPrintDupHS;
        private System.Windows.Forms.CheckBox chkPrintEmptyMark;
        private System.Windows.Forms.CheckBox chkPrintPrintNo;
        private System.Windows.Forms.TextBox edtReCreateHeigh;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox grpIV;
        private System.Windows.Forms.CheckBox chkPrintUnit;
        private System.Windows.Forms.CheckBox chkPrintUp;
        private System.Windows.Forms.CheckBox chkPrintCurrency;
        private System.Windows.Forms.CheckBox chkVMarkMode;
        private System.Windows.Forms.CheckBox chkConModal_INV;
        private System.Windows.Forms.CheckBox CKB_KaTaEr;
        private System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.CheckBox chkCoMarkMode;
        public System.Windows.Forms.CheckBox chkPrintCoNo;
        public System.Windows.Forms.CheckBox chkCompanyDeclare;
        public System.Windows.Forms.CheckBox chkCOPrintOnTop;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller1;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller2;
        private System.Windows.Forms.Label label3;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller3;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller4;
    }
}
