using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenneTec
{
    public class FrmDongMengPrint : Form
    {
        private System.ComponentModel.IContainer components = null;

        private ComboBox cmbPrint;
        private Label label1;
        private Button btnOK;
        private Button btnCancle;
        private Label label2;

        public string model = "";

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
            this.cmbPrint = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbPrint
            // 
            this.cmbPrint.FormattingEnabled = true;
            this.cmbPrint.Location = new System.Drawing.Point(115, 56);
            this.cmbPrint.Name = "cmbPrint";
            this.cmbPrint.Size = new System.Drawing.Size(121, 20);
            this.cmbPrint.TabIndex = 0;
            this.cmbPrint.SelectedIndexChanged += new System.EventHandler(this.cmbPrint_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "请选择打印模式：";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(82, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(176, 112);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "取消";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(76, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 12);
            this.label2.TabIndex = 4;
            // 
            // FrmDongMengPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 157);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbPrint);
            this.Name = "FrmDongMengPrint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "请选择东盟证书背页打印";
            this.Load += new System.EventHandler(this.FrmDongMengPrint_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public FrmDongMengPrint()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.model = cmbPrint.SelectedItem.ToString().Trim();
        }

        private void FrmDongMengPrint_Load(object sender, EventArgs e)
        {
            cmbPrint.Items.Add("打印正本背页");
            cmbPrint.Items.Add("不打印");
            cmbPrint.SelectedIndex = cmbPrint.Items.IndexOf("打印正本背页");
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmbPrint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbPrint.SelectedItem.ToString() == "不打印")
                label2.Text = "您可以在待打印列表中继续打印背面！";
            else
                label2.Text = "";
        }
    }
}
