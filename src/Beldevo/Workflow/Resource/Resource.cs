using System.Globalization;
using System.Resources;

namespace Beldevo.Workflow.Resource
{
    /// <summary>
    /// PDF 工具处理的消息(与 PDF 工具 JTP 共用 PDFTools/Resource.resx)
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

        internal static string Convert2Grary_Fail { get { return ResourceManager.GetString("Convert2Grary_Fail", Culture); } }
        internal static string Convert2Grary_Suc { get { return ResourceManager.GetString("Convert2Grary_Suc", Culture); } }
        internal static string PDF_DAM { get { return ResourceManager.GetString("PDF_DAM", Culture); } }
        internal static string PDFColor_Fail { get { return ResourceManager.GetString("PDFColor_Fail", Culture); } }
        internal static string PDFColor_Succ { get { return ResourceManager.GetString("PDFColor_Succ", Culture); } }
        internal static string ReplateColor { get { return ResourceManager.GetString("ReplateColor", Culture); } }
        internal static string Scale_Finish { get { return ResourceManager.GetString("Scale_Finish", Culture); } }
    }
}
