using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>
    /// PDF 油墨的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.PDFInk.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DestinationFile { get { return ResourceManager.GetString("DestinationFile", Culture); } }
        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string PDFInk { get { return ResourceManager.GetString("PDFInk", Culture); } }
        internal static string PDFInk_Fail { get { return ResourceManager.GetString("PDFInk_Fail", Culture); } }
        internal static string PDFInk_Suc { get { return ResourceManager.GetString("PDFInk_Suc", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
    }
}
