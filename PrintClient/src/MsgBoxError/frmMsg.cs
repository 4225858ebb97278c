using System.Drawing;
using System.Windows.Forms;

namespace MsgBoxError
{
    /// <summary>
    /// Shows an error's details
    /// </summary>
    public class frmMsg : Form
    {
        private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public frmMsg()
        {
            Text = "错误信息";
            Size = new Size(480, 300);
            Controls.Add(_text);
        }

        public string Msg
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
