using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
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
                    ResourceManager temp = new ResourceManager("Beldevo.Elecroc.JTP.Resource", typeof(Resource).Assembly);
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

        internal static string DeleteAbsentFontCompleted
        {
            get { return ResourceManager.GetString("DeleteAbsentFontCompleted", resourceCulture); }
        }

        internal static string DeletedAbsentFontName
        {
            get { return ResourceManager.GetString("DeletedAbsentFontName", resourceCulture); }
        }

        internal static string DeletedFontNum
        {
            get { return ResourceManager.GetString("DeletedFontNum", resourceCulture); }
        }
    }
}
