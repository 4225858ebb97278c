using System;
using System.Windows.Forms;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Base of the print forms: a form's own loading goes into DoLoad
    /// </summary>
    public class BaseFrm : Form
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DoLoad();
        }

        protected virtual void DoLoad()
        {
        }
    }
}
