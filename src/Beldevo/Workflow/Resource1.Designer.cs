using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Beldevo.Workflow
{
    /// <summary>
    /// 强类型资源类
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource1
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource1()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Beldevo.Workflow.Resource1", typeof(Resource1).Assembly);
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

        internal static string ASCMF
        {
            get { return ResourceManager.GetString("ASCMF", resourceCulture); }
        }

        internal static string ASCustomSpotTable
        {
            get { return ResourceManager.GetString("ASCustomSpotTable", resourceCulture); }
        }

        internal static string ASPageSpot
        {
            get { return ResourceManager.GetString("ASPageSpot", resourceCulture); }
        }
    }
}
