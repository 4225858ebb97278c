using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    /// <summary>
    /// 降低分辨率的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string File_NotSupported { get { return ResourceManager.GetString("File_NotSupported", Culture); } }
        internal static string LowResPDF_Fail { get { return ResourceManager.GetString("LowResPDF_Fail", Culture); } }
        internal static string LowResPDF_Suc { get { return ResourceManager.GetString("LowResPDF_Suc", Culture); } }
        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string ProcessorName { get { return ResourceManager.GetString("ProcessorName", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
    }
}
