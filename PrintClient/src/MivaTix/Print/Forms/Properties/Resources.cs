using System.Drawing;
using System.Resources;

namespace MivaTix.Print.Forms.Properties
{
    /// <summary>
    /// The print forms' images (embedded MivaTix.Print.Forms.Properties.Resources.resources)
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceMan == null)
                {
                    _resourceMan = new ResourceManager("MivaTix.Print.Forms.Properties.Resources", typeof(Resources).Assembly);
                }
                return _resourceMan;
            }
        }

        internal static Bitmap check_checked_hover
        {
            get { return (Bitmap)ResourceManager.GetObject("check_checked_hover"); }
        }

        internal static Bitmap btnPreview
        {
            get { return (Bitmap)ResourceManager.GetObject("btnPreview"); }
        }
    }
}
