using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    /// <summary>
    /// PDF Color 的本地化字符串(与陷印共用引擎消息表 Trap/Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.PDFColor.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ALLSEP_INVALID { get { return ResourceManager.GetString("ALLSEP_INVALID", Culture); } }
        internal static string ASSISTDEBUG_ENDJOB { get { return ResourceManager.GetString("ASSISTDEBUG_ENDJOB", Culture); } }
        internal static string CHARACTER_ABSENT { get { return ResourceManager.GetString("CHARACTER_ABSENT", Culture); } }
        internal static string COMPUTEOPCS_ERROR { get { return ResourceManager.GetString("COMPUTEOPCS_ERROR", Culture); } }
        internal static string CURRENTPAGE_TRAP_INFO { get { return ResourceManager.GetString("CURRENTPAGE_TRAP_INFO", Culture); } }
        internal static string DestinationFile { get { return ResourceManager.GetString("DestinationFile", Culture); } }
        internal static string FFFF1001 { get { return ResourceManager.GetString("FFFF1001", Culture); } }
        internal static string FFFF1002 { get { return ResourceManager.GetString("FFFF1002", Culture); } }
        internal static string FFFF1003 { get { return ResourceManager.GetString("FFFF1003", Culture); } }
        internal static string FFFF1004 { get { return ResourceManager.GetString("FFFF1004", Culture); } }
        internal static string FFFF1005 { get { return ResourceManager.GetString("FFFF1005", Culture); } }
        internal static string FFFF1006 { get { return ResourceManager.GetString("FFFF1006", Culture); } }
        internal static string FFFF1007 { get { return ResourceManager.GetString("FFFF1007", Culture); } }
        internal static string FFFF1008 { get { return ResourceManager.GetString("FFFF1008", Culture); } }
        internal static string FFFF1009 { get { return ResourceManager.GetString("FFFF1009", Culture); } }
        internal static string FFFF100A { get { return ResourceManager.GetString("FFFF100A", Culture); } }
        internal static string FFFF100B { get { return ResourceManager.GetString("FFFF100B", Culture); } }
        internal static string FFFF100C { get { return ResourceManager.GetString("FFFF100C", Culture); } }
        internal static string FFFF100D { get { return ResourceManager.GetString("FFFF100D", Culture); } }
        internal static string FFFF100E { get { return ResourceManager.GetString("FFFF100E", Culture); } }
        internal static string FFFF100F { get { return ResourceManager.GetString("FFFF100F", Culture); } }
        internal static string FFFF1010 { get { return ResourceManager.GetString("FFFF1010", Culture); } }
        internal static string FFFF1011 { get { return ResourceManager.GetString("FFFF1011", Culture); } }
        internal static string FFFF1012 { get { return ResourceManager.GetString("FFFF1012", Culture); } }
        internal static string FFFF1013 { get { return ResourceManager.GetString("FFFF1013", Culture); } }
        internal static string FFFF1014 { get { return ResourceManager.GetString("FFFF1014", Culture); } }
        internal static string FFFF1015 { get { return ResourceManager.GetString("FFFF1015", Culture); } }
        internal static string FFFF1016 { get { return ResourceManager.GetString("FFFF1016", Culture); } }
        internal static string FFFF1017 { get { return ResourceManager.GetString("FFFF1017", Culture); } }
        internal static string FFFF1018 { get { return ResourceManager.GetString("FFFF1018", Culture); } }
        internal static string FFFF1019 { get { return ResourceManager.GetString("FFFF1019", Culture); } }
        internal static string FFFF101A { get { return ResourceManager.GetString("FFFF101A", Culture); } }
        internal static string FFFF101B { get { return ResourceManager.GetString("FFFF101B", Culture); } }
        internal static string FFFF101C { get { return ResourceManager.GetString("FFFF101C", Culture); } }
        internal static string FFFF101D { get { return ResourceManager.GetString("FFFF101D", Culture); } }
        internal static string FFFF1021 { get { return ResourceManager.GetString("FFFF1021", Culture); } }
        internal static string FFFF1022 { get { return ResourceManager.GetString("FFFF1022", Culture); } }
        internal static string FFFF1023 { get { return ResourceManager.GetString("FFFF1023", Culture); } }
        internal static string FFFF2001 { get { return ResourceManager.GetString("FFFF2001", Culture); } }
        internal static string FFFF2002 { get { return ResourceManager.GetString("FFFF2002", Culture); } }
        internal static string FFFF2003 { get { return ResourceManager.GetString("FFFF2003", Culture); } }
        internal static string FFFF2004 { get { return ResourceManager.GetString("FFFF2004", Culture); } }
        internal static string FFFF2005 { get { return ResourceManager.GetString("FFFF2005", Culture); } }
        internal static string FFFF2006 { get { return ResourceManager.GetString("FFFF2006", Culture); } }
        internal static string FFFF2007 { get { return ResourceManager.GetString("FFFF2007", Culture); } }
        internal static string FFFF2008 { get { return ResourceManager.GetString("FFFF2008", Culture); } }
        internal static string FFFF2009 { get { return ResourceManager.GetString("FFFF2009", Culture); } }
        internal static string FFFF200A { get { return ResourceManager.GetString("FFFF200A", Culture); } }
        internal static string FFFF200B { get { return ResourceManager.GetString("FFFF200B", Culture); } }
        internal static string FFFF200C { get { return ResourceManager.GetString("FFFF200C", Culture); } }
        internal static string FFFF200D { get { return ResourceManager.GetString("FFFF200D", Culture); } }
        internal static string FFFF200E { get { return ResourceManager.GetString("FFFF200E", Culture); } }
        internal static string FFFF200F { get { return ResourceManager.GetString("FFFF200F", Culture); } }
        internal static string FFFF2010 { get { return ResourceManager.GetString("FFFF2010", Culture); } }
        internal static string FFFF2011 { get { return ResourceManager.GetString("FFFF2011", Culture); } }
        internal static string FFFF2012 { get { return ResourceManager.GetString("FFFF2012", Culture); } }
        internal static string FFFF2013 { get { return ResourceManager.GetString("FFFF2013", Culture); } }
        internal static string FONT_SUBSTITUTION { get { return ResourceManager.GetString("FONT_SUBSTITUTION", Culture); } }
        internal static string GENARATE_NCOLOR_AbsentParam_INPDFColor_ERROR { get { return ResourceManager.GetString("GENARATE_NCOLOR_AbsentParam_INPDFColor_ERROR", Culture); } }
        internal static string HASTRANSPARENT_INFO { get { return ResourceManager.GetString("HASTRANSPARENT_INFO", Culture); } }
        internal static string HASUNDEFSPOTCOLOR_INFO { get { return ResourceManager.GetString("HASUNDEFSPOTCOLOR_INFO", Culture); } }
        internal static string HASUNFITCSTOTRAP_INFO { get { return ResourceManager.GetString("HASUNFITCSTOTRAP_INFO", Culture); } }
        internal static string IMAGE_CANNOTFINDIMGINSTANCE_ERROR { get { return ResourceManager.GetString("IMAGE_CANNOTFINDIMGINSTANCE_ERROR", Culture); } }
        internal static string IMAGE_CURPNTNOTMEETBLACKTRAP { get { return ResourceManager.GetString("IMAGE_CURPNTNOTMEETBLACKTRAP", Culture); } }
        internal static string IMAGE_GETPNTIMAGEVALUEFAIL_ERROR { get { return ResourceManager.GetString("IMAGE_GETPNTIMAGEVALUEFAIL_ERROR", Culture); } }
        internal static string IMAGE_GETPNTMASKVALUEFAIL_ERROR { get { return ResourceManager.GetString("IMAGE_GETPNTMASKVALUEFAIL_ERROR", Culture); } }
        internal static string IMAGE_IMAGEOBJTYPEWRONG_ERROR { get { return ResourceManager.GetString("IMAGE_IMAGEOBJTYPEWRONG_ERROR", Culture); } }
        internal static string IMAGE_INCORPNULL_ERROR { get { return ResourceManager.GetString("IMAGE_INCORPNULL_ERROR", Culture); } }
        internal static string IMAGE_INVALIDCSTYPE_ERROR { get { return ResourceManager.GetString("IMAGE_INVALIDCSTYPE_ERROR", Culture); } }
        internal static string IMAGE_INVALIDCTM_ERROR { get { return ResourceManager.GetString("IMAGE_INVALIDCTM_ERROR", Culture); } }
        internal static string IMAGE_INVALIDIMAGEPARAM_ERROR { get { return ResourceManager.GetString("IMAGE_INVALIDIMAGEPARAM_ERROR", Culture); } }
        internal static string IMAGE_INVALIDOBJTYPE_ERROR { get { return ResourceManager.GetString("IMAGE_INVALIDOBJTYPE_ERROR", Culture); } }
        internal static string IMAGE_NEWOBJMEMBEROVERLOAD_ERROR { get { return ResourceManager.GetString("IMAGE_NEWOBJMEMBEROVERLOAD_ERROR", Culture); } }
        internal static string IMAGE_NOEDGEDOINGIMAGETRAP_ERROR { get { return ResourceManager.GetString("IMAGE_NOEDGEDOINGIMAGETRAP_ERROR", Culture); } }
        internal static string IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR { get { return ResourceManager.GetString("IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR", Culture); } }
        internal static string IMAGE_NOTFINPOINTEDOBJ { get { return ResourceManager.GetString("IMAGE_NOTFINPOINTEDOBJ", Culture); } }
        internal static string IMAGE_READORGVALIDDATA_ERROR { get { return ResourceManager.GetString("IMAGE_READORGVALIDDATA_ERROR", Culture); } }
        internal static string IMAGE_TRAPOBJARRAYOVERLOAD_ERROR { get { return ResourceManager.GetString("IMAGE_TRAPOBJARRAYOVERLOAD_ERROR", Culture); } }
        internal static string INCORPORATECS_SAMPLEPOINT_ERROR { get { return ResourceManager.GetString("INCORPORATECS_SAMPLEPOINT_ERROR", Culture); } }
        internal static string INCORPORATECS_SEPNUMBER_ERROR { get { return ResourceManager.GetString("INCORPORATECS_SEPNUMBER_ERROR", Culture); } }
        internal static string PAGE_TOOCOMPLEX_ERROR { get { return ResourceManager.GetString("PAGE_TOOCOMPLEX_ERROR", Culture); } }
        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string PATH_ERROR { get { return ResourceManager.GetString("PATH_ERROR", Culture); } }
        internal static string PDF_OverprintFileWhenPDFColor { get { return ResourceManager.GetString("PDF_OverprintFileWhenPDFColor", Culture); } }
        internal static string PDF_SepFileWhenPDFColor { get { return ResourceManager.GetString("PDF_SepFileWhenPDFColor", Culture); } }
        internal static string PDF_TransFileWhenPDFColor { get { return ResourceManager.GetString("PDF_TransFileWhenPDFColor", Culture); } }
        internal static string PDFColor { get { return ResourceManager.GetString("PDFColor", Culture); } }
        internal static string PDFColor_Fail { get { return ResourceManager.GetString("PDFColor_Fail", Culture); } }
        internal static string PDFColor_Suc { get { return ResourceManager.GetString("PDFColor_Suc", Culture); } }
        internal static string REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASLABG_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASLABG_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING { get { return ResourceManager.GetString("REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING", Culture); } }
        internal static string REPORT_NOICCTRANSFERINPAGE_WARNING { get { return ResourceManager.GetString("REPORT_NOICCTRANSFERINPAGE_WARNING", Culture); } }
        internal static string REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING { get { return ResourceManager.GetString("REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING", Culture); } }
        internal static string REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING { get { return ResourceManager.GetString("REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
        internal static string SHADING_NOGENNODE { get { return ResourceManager.GetString("SHADING_NOGENNODE", Culture); } }
        internal static string SHADING_TYPE45_NODELINK_NULL { get { return ResourceManager.GetString("SHADING_TYPE45_NODELINK_NULL", Culture); } }
        internal static string SHADING_TYPE45_NODELINK_TOOSHORT { get { return ResourceManager.GetString("SHADING_TYPE45_NODELINK_TOOSHORT", Culture); } }
        internal static string SHADING_TYPE45_NOTFOUNDLINK { get { return ResourceManager.GetString("SHADING_TYPE45_NOTFOUNDLINK", Culture); } }
    }
}
