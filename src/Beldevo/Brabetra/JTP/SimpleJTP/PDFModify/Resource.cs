using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFModify
{
    /// <summary>
    /// 修边/出血的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.PDFModify.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string BLANK_FILE { get { return ResourceManager.GetString("BLANK_FILE", Culture); } }
        internal static string CLIP_JPG_FAILED { get { return ResourceManager.GetString("CLIP_JPG_FAILED", Culture); } }
        internal static string CLIP_PDF_FAILED { get { return ResourceManager.GetString("CLIP_PDF_FAILED", Culture); } }
        internal static string CLIP_PDF_SUCCESS { get { return ResourceManager.GetString("CLIP_PDF_SUCCESS", Culture); } }
        internal static string MARGIN_BIG { get { return ResourceManager.GetString("MARGIN_BIG", Culture); } }
        internal static string MARGIN_OVERFLOW { get { return ResourceManager.GetString("MARGIN_OVERFLOW", Culture); } }
        internal static string NO_JPG { get { return ResourceManager.GetString("NO_JPG", Culture); } }
        internal static string NO_PERMISSION { get { return ResourceManager.GetString("NO_PERMISSION", Culture); } }
        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string ProcessorName { get { return ResourceManager.GetString("ProcessorName", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
    }
}
