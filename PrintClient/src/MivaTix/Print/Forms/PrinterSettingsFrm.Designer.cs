namespace MivaTix.Print.Forms
{
    partial class PrinterSettingsFrm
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.cmbPrinters = new System.Windows.Forms.ComboBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.myInstaller1 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.myInstaller2 = new MivaTix.Monitor.InstallComponent.MyInstaller();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(10, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(101, 12);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "请选择专用打印机";
            // 
            // cmbPrinters
            // 
            this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinters.FormattingEnabled = true;
            this.cmbPrinters.Items.AddRange(new object[] {
            "A"});
            this.cmbPrinters.Location = new System.Drawing.Point(9, 29);
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.Size = new System.Drawing.Size(399, 20);
            this.cmbPrinters.TabIndex = 1;
            this.cmbPrinters.SelectedValueChanged += new System.EventHandler(this.cmbPrinters_SelectedValueChanged);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(328, 59);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 28);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "返回";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(242, 59);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(80, 28);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "确定";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // myInstaller1
            // 
            this.myInstaller1.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.myInstaller1_AfterInstall);
            // 
            // myInstaller2
            // 
            this.myInstaller2.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.myInstaller2_AfterInstall);
            // 
            // PrinterSettingsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(422, 97);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.cmbPrinters);
            this.Controls.Add(this.lblTitle);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrinterSettingsFrm";
            this.ShowIcon = false;
            this.Text = "打印机设置";
            this.Load += new System.EventHandler(this.PrinterSettingsFrm_Load);
            this.Shown += new System.EventHandler(this.PrinterSettingsFrm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ComboBox cmbPrinters;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnAdd;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller1;
        private MivaTix.Monitor.InstallComponent.MyInstaller myInstaller2;

        #endregion
    }
}
