namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Abort_Timeout {
            get {
                return ResourceManager.GetString("Abort_Timeout", resourceCulture);
            }
        }
        
        internal static string ALLSEP_INVALID {
            get {
                return ResourceManager.GetString("ALLSEP_INVALID", resourceCulture);
            }
        }
        
        internal static string ASSISTDEBUG_ENDJOB {
            get {
                return ResourceManager.GetString("ASSISTDEBUG_ENDJOB", resourceCulture);
            }
        }
        
        internal static string AutoSpotDensity {
            get {
                return ResourceManager.GetString("AutoSpotDensity", resourceCulture);
            }
        }
        
        internal static string BAD_PARAM_FILE_ERROR {
            get {
                return ResourceManager.GetString("BAD_PARAM_FILE_ERROR", resourceCulture);
            }
        }
        
        internal static string BEGINADJUSTOBJECTEDGE_INFO {
            get {
                return ResourceManager.GetString("BEGINADJUSTOBJECTEDGE_INFO", resourceCulture);
            }
        }
        
        internal static string BEGINTRAPPING_INFO {
            get {
                return ResourceManager.GetString("BEGINTRAPPING_INFO", resourceCulture);
            }
        }
        
        internal static string CHARACTER_ABSENT {
            get {
                return ResourceManager.GetString("CHARACTER_ABSENT", resourceCulture);
            }
        }
        
        internal static string COMPUTEOPCS_ERROR {
            get {
                return ResourceManager.GetString("COMPUTEOPCS_ERROR", resourceCulture);
            }
        }
        
        internal static string COPYFILE_FAILED {
            get {
                return ResourceManager.GetString("COPYFILE_FAILED", resourceCulture);
            }
        }
        
        internal static string CURRENTPAGE_TRAP_INFO {
            get {
                return ResourceManager.GetString("CURRENTPAGE_TRAP_INFO", resourceCulture);
            }
        }
        
        internal static string DestinationFile {
            get {
                return ResourceManager.GetString("DestinationFile", resourceCulture);
            }
        }
        
        internal static string EndTime {
            get {
                return ResourceManager.GetString("EndTime", resourceCulture);
            }
        }
        
        internal static string FFFF1001 {
            get {
                return ResourceManager.GetString("FFFF1001", resourceCulture);
            }
        }
        
        internal static string FFFF1002 {
            get {
                return ResourceManager.GetString("FFFF1002", resourceCulture);
            }
        }
        
        internal static string FFFF1003 {
            get {
                return ResourceManager.GetString("FFFF1003", resourceCulture);
            }
        }
        
        internal static string FFFF1004 {
            get {
                return ResourceManager.GetString("FFFF1004", resourceCulture);
            }
        }
        
        internal static string FFFF1005 {
            get {
                return ResourceManager.GetString("FFFF1005", resourceCulture);
            }
        }
        
        internal static string FFFF1006 {
            get {
                return ResourceManager.GetString("FFFF1006", resourceCulture);
            }
        }
        
        internal static string FFFF1007 {
            get {
                return ResourceManager.GetString("FFFF1007", resourceCulture);
            }
        }
        
        internal static string FFFF1008 {
            get {
                return ResourceManager.GetString("FFFF1008", resourceCulture);
            }
        }
        
        internal static string FFFF1009 {
            get {
                return ResourceManager.GetString("FFFF1009", resourceCulture);
            }
        }
        
        internal static string FFFF100A {
            get {
                return ResourceManager.GetString("FFFF100A", resourceCulture);
            }
        }
        
        internal static string FFFF100B {
            get {
                return ResourceManager.GetString("FFFF100B", resourceCulture);
            }
        }
        
        internal static string FFFF100C {
            get {
                return ResourceManager.GetString("FFFF100C", resourceCulture);
            }
        }
        
        internal static string FFFF100D {
            get {
                return ResourceManager.GetString("FFFF100D", resourceCulture);
            }
        }
        
        internal static string FFFF100E {
            get {
                return ResourceManager.GetString("FFFF100E", resourceCulture);
            }
        }
        
        internal static string FFFF100F {
            get {
                return ResourceManager.GetString("FFFF100F", resourceCulture);
            }
        }
        
        internal static string FFFF1010 {
            get {
                return ResourceManager.GetString("FFFF1010", resourceCulture);
            }
        }
        
        internal static string FFFF1011 {
            get {
                return ResourceManager.GetString("FFFF1011", resourceCulture);
            }
        }
        
        internal static string FFFF1012 {
            get {
                return ResourceManager.GetString("FFFF1012", resourceCulture);
            }
        }
        
        internal static string FFFF1013 {
            get {
                return ResourceManager.GetString("FFFF1013", resourceCulture);
            }
        }
        
        internal static string FFFF1014 {
            get {
                return ResourceManager.GetString("FFFF1014", resourceCulture);
            }
        }
        
        internal static string FFFF1015 {
            get {
                return ResourceManager.GetString("FFFF1015", resourceCulture);
            }
        }
        
        internal static string FFFF1016 {
            get {
                return ResourceManager.GetString("FFFF1016", resourceCulture);
            }
        }
        
        internal static string FFFF1017 {
            get {
                return ResourceManager.GetString("FFFF1017", resourceCulture);
            }
        }
        
        internal static string FFFF1018 {
            get {
                return ResourceManager.GetString("FFFF1018", resourceCulture);
            }
        }
        
        internal static string FFFF1019 {
            get {
                return ResourceManager.GetString("FFFF1019", resourceCulture);
            }
        }
        
        internal static string FFFF101A {
            get {
                return ResourceManager.GetString("FFFF101A", resourceCulture);
            }
        }
        
        internal static string FFFF101B {
            get {
                return ResourceManager.GetString("FFFF101B", resourceCulture);
            }
        }
        
        internal static string FFFF101C {
            get {
                return ResourceManager.GetString("FFFF101C", resourceCulture);
            }
        }
        
        internal static string FFFF101D {
            get {
                return ResourceManager.GetString("FFFF101D", resourceCulture);
            }
        }
        
        internal static string FFFF1021 {
            get {
                return ResourceManager.GetString("FFFF1021", resourceCulture);
            }
        }
        
        internal static string FFFF1022 {
            get {
                return ResourceManager.GetString("FFFF1022", resourceCulture);
            }
        }
        
        internal static string FFFF1023 {
            get {
                return ResourceManager.GetString("FFFF1023", resourceCulture);
            }
        }
        
        internal static string FFFF2001 {
            get {
                return ResourceManager.GetString("FFFF2001", resourceCulture);
            }
        }
        
        internal static string FFFF2002 {
            get {
                return ResourceManager.GetString("FFFF2002", resourceCulture);
            }
        }
        
        internal static string FFFF2003 {
            get {
                return ResourceManager.GetString("FFFF2003", resourceCulture);
            }
        }
        
        internal static string FFFF2004 {
            get {
                return ResourceManager.GetString("FFFF2004", resourceCulture);
            }
        }
        
        internal static string FFFF2005 {
            get {
                return ResourceManager.GetString("FFFF2005", resourceCulture);
            }
        }
        
        internal static string FFFF2006 {
            get {
                return ResourceManager.GetString("FFFF2006", resourceCulture);
            }
        }
        
        internal static string FFFF2007 {
            get {
                return ResourceManager.GetString("FFFF2007", resourceCulture);
            }
        }
        
        internal static string FFFF2008 {
            get {
                return ResourceManager.GetString("FFFF2008", resourceCulture);
            }
        }
        
        internal static string FFFF2009 {
            get {
                return ResourceManager.GetString("FFFF2009", resourceCulture);
            }
        }
        
        internal static string FFFF200A {
            get {
                return ResourceManager.GetString("FFFF200A", resourceCulture);
            }
        }
        
        internal static string FFFF200B {
            get {
                return ResourceManager.GetString("FFFF200B", resourceCulture);
            }
        }
        
        internal static string FFFF200C {
            get {
                return ResourceManager.GetString("FFFF200C", resourceCulture);
            }
        }
        
        internal static string FFFF200D {
            get {
                return ResourceManager.GetString("FFFF200D", resourceCulture);
            }
        }
        
        internal static string FFFF200E {
            get {
                return ResourceManager.GetString("FFFF200E", resourceCulture);
            }
        }
        
        internal static string FFFF200F {
            get {
                return ResourceManager.GetString("FFFF200F", resourceCulture);
            }
        }
        
        internal static string FFFF2010 {
            get {
                return ResourceManager.GetString("FFFF2010", resourceCulture);
            }
        }
        
        internal static string FFFF2011 {
            get {
                return ResourceManager.GetString("FFFF2011", resourceCulture);
            }
        }
        
        internal static string FFFF2012 {
            get {
                return ResourceManager.GetString("FFFF2012", resourceCulture);
            }
        }
        
        internal static string FFFF2013 {
            get {
                return ResourceManager.GetString("FFFF2013", resourceCulture);
            }
        }
        
        internal static string FONT_SUBSTITUTION {
            get {
                return ResourceManager.GetString("FONT_SUBSTITUTION", resourceCulture);
            }
        }
        
        internal static string HASTRANSPARENT_INFO {
            get {
                return ResourceManager.GetString("HASTRANSPARENT_INFO", resourceCulture);
            }
        }
        
        internal static string HASUNDEFSPOTCOLOR_INFO {
            get {
                return ResourceManager.GetString("HASUNDEFSPOTCOLOR_INFO", resourceCulture);
            }
        }
        
        internal static string HASUNFITCSTOTRAP_INFO {
            get {
                return ResourceManager.GetString("HASUNFITCSTOTRAP_INFO", resourceCulture);
            }
        }
        
        internal static string IMAGE_CANNOTFINDIMGINSTANCE_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_CANNOTFINDIMGINSTANCE_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_CURPNTNOTMEETBLACKTRAP {
            get {
                return ResourceManager.GetString("IMAGE_CURPNTNOTMEETBLACKTRAP", resourceCulture);
            }
        }
        
        internal static string IMAGE_GETPNTIMAGEVALUEFAIL_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_GETPNTIMAGEVALUEFAIL_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_GETPNTMASKVALUEFAIL_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_GETPNTMASKVALUEFAIL_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_IMAGEOBJTYPEWRONG_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_IMAGEOBJTYPEWRONG_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_INCORPNULL_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_INCORPNULL_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_INVALIDCSTYPE_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_INVALIDCSTYPE_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_INVALIDCTM_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_INVALIDCTM_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_INVALIDIMAGEPARAM_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_INVALIDIMAGEPARAM_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_INVALIDOBJTYPE_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_INVALIDOBJTYPE_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_NEWOBJMEMBEROVERLOAD_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_NEWOBJMEMBEROVERLOAD_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_NOEDGEDOINGIMAGETRAP_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_NOEDGEDOINGIMAGETRAP_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_NOTFINPOINTEDOBJ {
            get {
                return ResourceManager.GetString("IMAGE_NOTFINPOINTEDOBJ", resourceCulture);
            }
        }
        
        internal static string IMAGE_READORGVALIDDATA_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_READORGVALIDDATA_ERROR", resourceCulture);
            }
        }
        
        internal static string IMAGE_TRAPOBJARRAYOVERLOAD_ERROR {
            get {
                return ResourceManager.GetString("IMAGE_TRAPOBJARRAYOVERLOAD_ERROR", resourceCulture);
            }
        }
        
        internal static string INCORPORATECS_SAMPLEPOINT_ERROR {
            get {
                return ResourceManager.GetString("INCORPORATECS_SAMPLEPOINT_ERROR", resourceCulture);
            }
        }
        
        internal static string INCORPORATECS_SEPNUMBER_ERROR {
            get {
                return ResourceManager.GetString("INCORPORATECS_SEPNUMBER_ERROR", resourceCulture);
            }
        }
        
        internal static string Internal_Error {
            get {
                return ResourceManager.GetString("Internal_Error", resourceCulture);
            }
        }
        
        internal static string INVALID_FOLDER {
            get {
                return ResourceManager.GetString("INVALID_FOLDER", resourceCulture);
            }
        }
        
        internal static string INVALID_HANDLE_ERROR {
            get {
                return ResourceManager.GetString("INVALID_HANDLE_ERROR", resourceCulture);
            }
        }
        
        internal static string INVALID_PARAM_ERROR {
            get {
                return ResourceManager.GetString("INVALID_PARAM_ERROR", resourceCulture);
            }
        }
        
        internal static string INVALIDCTM_ERROR {
            get {
                return ResourceManager.GetString("INVALIDCTM_ERROR", resourceCulture);
            }
        }
        
        internal static string MEMORY_ALLOCATION_ERROR {
            get {
                return ResourceManager.GetString("MEMORY_ALLOCATION_ERROR", resourceCulture);
            }
        }
        
        internal static string NoSupport_SepPDF {
            get {
                return ResourceManager.GetString("NoSupport_SepPDF", resourceCulture);
            }
        }
        
        internal static string OPEN_LTC_ERROR {
            get {
                return ResourceManager.GetString("OPEN_LTC_ERROR", resourceCulture);
            }
        }
        
        internal static string PAGE_TOOCOMPLEX_ERROR {
            get {
                return ResourceManager.GetString("PAGE_TOOCOMPLEX_ERROR", resourceCulture);
            }
        }
        
        internal static string Param_Error {
            get {
                return ResourceManager.GetString("Param_Error", resourceCulture);
            }
        }
        
        internal static string PATH_ERROR {
            get {
                return ResourceManager.GetString("PATH_ERROR", resourceCulture);
            }
        }
        
        internal static string PDF_DAM {
            get {
                return ResourceManager.GetString("PDF_DAM", resourceCulture);
            }
        }
        
        internal static string Preview_Fail {
            get {
                return ResourceManager.GetString("Preview_Fail", resourceCulture);
            }
        }
        
        internal static string Preview_Suc {
            get {
                return ResourceManager.GetString("Preview_Suc", resourceCulture);
            }
        }
        
        internal static string PROTECTION_FAULT_ERROR {
            get {
                return ResourceManager.GetString("PROTECTION_FAULT_ERROR", resourceCulture);
            }
        }
        
        internal static string READ_LTC_ERROR {
            get {
                return ResourceManager.GetString("READ_LTC_ERROR", resourceCulture);
            }
        }
        
        internal static string Running_On {
            get {
                return ResourceManager.GetString("Running_On", resourceCulture);
            }
        }
        
        internal static string SHADING_NOGENNODE {
            get {
                return ResourceManager.GetString("SHADING_NOGENNODE", resourceCulture);
            }
        }
        
        internal static string SHADING_TYPE45_NODELINK_NULL {
            get {
                return ResourceManager.GetString("SHADING_TYPE45_NODELINK_NULL", resourceCulture);
            }
        }
        
        internal static string SHADING_TYPE45_NODELINK_TOOSHORT {
            get {
                return ResourceManager.GetString("SHADING_TYPE45_NODELINK_TOOSHORT", resourceCulture);
            }
        }
        
        internal static string SHADING_TYPE45_NOTFOUNDLINK {
            get {
                return ResourceManager.GetString("SHADING_TYPE45_NOTFOUNDLINK", resourceCulture);
            }
        }
        
        internal static string SourceFile {
            get {
                return ResourceManager.GetString("SourceFile", resourceCulture);
            }
        }
        
        internal static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        internal static string Thumnail_Fail {
            get {
                return ResourceManager.GetString("Thumnail_Fail", resourceCulture);
            }
        }
        
        internal static string Thumnail_Suc {
            get {
                return ResourceManager.GetString("Thumnail_Suc", resourceCulture);
            }
        }
        
        internal static string Time_Out {
            get {
                return ResourceManager.GetString("Time_Out", resourceCulture);
            }
        }
        
        internal static string TIOFILECREATION_FAILED {
            get {
                return ResourceManager.GetString("TIOFILECREATION_FAILED", resourceCulture);
            }
        }
        
        internal static string TIOFILEWRITING_FAILED {
            get {
                return ResourceManager.GetString("TIOFILEWRITING_FAILED", resourceCulture);
            }
        }
        
        internal static string Trap {
            get {
                return ResourceManager.GetString("Trap", resourceCulture);
            }
        }
        
        internal static string Trap_Fail {
            get {
                return ResourceManager.GetString("Trap_Fail", resourceCulture);
            }
        }
        
        internal static string TRAP_INTERNAL_ERROR {
            get {
                return ResourceManager.GetString("TRAP_INTERNAL_ERROR", resourceCulture);
            }
        }
        
        internal static string Trap_START {
            get {
                return ResourceManager.GetString("Trap_START", resourceCulture);
            }
        }
        
        internal static string Trap_Suc {
            get {
                return ResourceManager.GetString("Trap_Suc", resourceCulture);
            }
        }
        
        internal static string TRAPPROGRESS_INFO {
            get {
                return ResourceManager.GetString("TRAPPROGRESS_INFO", resourceCulture);
            }
        }
        
        internal static string UndefineSpotColor {
            get {
                return ResourceManager.GetString("UndefineSpotColor", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        internal static string USEINKSETPARAMINJOB {
            get {
                return ResourceManager.GetString("USEINKSETPARAMINJOB", resourceCulture);
            }
        }
        
        internal static string UseTime {
            get {
                return ResourceManager.GetString("UseTime", resourceCulture);
            }
        }
        
        internal static string WriteJDFFail {
            get {
                return ResourceManager.GetString("WriteJDFFail", resourceCulture);
            }
        }
    }
}
