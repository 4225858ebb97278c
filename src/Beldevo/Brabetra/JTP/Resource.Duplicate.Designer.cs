using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Beldevo.Brabetra.JTP.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ComTicket
        {
            get { return ResourceManager.GetString("ComTicket", resourceCulture); }
        }

        internal static string FinishAPage
        {
            get { return ResourceManager.GetString("FinishAPage", resourceCulture); }
        }

        internal static string JTP_Name
        {
            get { return ResourceManager.GetString("JTP_Name", resourceCulture); }
        }

        internal static string Preview_Fail
        {
            get { return ResourceManager.GetString("Preview_Fail", resourceCulture); }
        }

        internal static string SaveJDF_Fail
        {
            get { return ResourceManager.GetString("SaveJDF_Fail", resourceCulture); }
        }

        internal static string SendPage_Fail
        {
            get { return ResourceManager.GetString("SendPage_Fail", resourceCulture); }
        }

        internal static string SepTicket
        {
            get { return ResourceManager.GetString("SepTicket", resourceCulture); }
        }
    }
}
