using System;
using System.Drawing;
using System.Windows.Forms;

namespace MivaTix.Print.Forms.Forms
{
    /// <summary>
    /// Confirmation of an FX print: the serial number it will carry and whether the document may have been issued before
    /// </summary>
    public class FrmPreferentialPrint : Form
    {
        public string sRptID = "";
        public string CopySendDesc = "";
        public string PrintSerialNo = "";

        /// <summary>
        /// The user closed the dialog without printing
        /// </summary>
        public bool Cancel = true;

        /// <summary>
        /// The user asked to print
        /// </summary>
        public bool FXAllowPrint = false;

        private readonly Label _info = new Label { Dock = DockStyle.Fill };
        public readonly Button btnPrint = new Button { Text = "打印", Dock = DockStyle.Bottom };
        public readonly Button btnCancel = new Button { Text = "取消", Dock = DockStyle.Bottom };

        public FrmPreferentialPrint()
        {
            Text = "打印确认";
            Size = new Size(320, 160);
            StartPosition = FormStartPosition.CenterScreen;
            btnPrint.Click += btnPrint_Click;
            btnCancel.Click += btnCancel_Click;
            Controls.Add(_info);
            Controls.Add(btnCancel);
            Controls.Add(btnPrint);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _info.Text = "单证：" + sRptID + "\r\n打印序号：" + PrintSerialNo + "\r\n" + CopySendDesc;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            Cancel = false;
            FXAllowPrint = true;
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel = true;
            FXAllowPrint = false;
            DialogResult = DialogResult.Cancel;
        }
    }
}
