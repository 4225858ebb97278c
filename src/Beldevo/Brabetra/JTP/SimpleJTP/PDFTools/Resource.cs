using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    /// <summary>
    /// PDF 工具的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.PDFTools.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string ProcessorName { get { return ResourceManager.GetString("ProcessorName", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
    }
}
