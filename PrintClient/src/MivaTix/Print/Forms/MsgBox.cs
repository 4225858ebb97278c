using System.Windows.Forms;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// A prompt to the user
    /// </summary>
    public class MsgBox
    {
        public static DialogResult Show(string aMsg)
        {
            return MessageBox.Show(aMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
