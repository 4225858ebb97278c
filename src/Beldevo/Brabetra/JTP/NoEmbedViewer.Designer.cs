namespace Beldevo.Brabetra.JTP
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Beldevo.Elecroc.JTP.Resource", typeof(Resource).Assembly);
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
        
        internal static string Absent_Char {
            get {
                return ResourceManager.GetString("Absent_Char", resourceCulture);
            }
        }
        
        internal static string Absent_Font {
            get {
                return ResourceManager.GetString("Absent_Font", resourceCulture);
            }
        }
        
        internal static string Absent_Pic {
            get {
                return ResourceManager.GetString("Absent_Pic", resourceCulture);
            }
        }
        
        internal static string AbsentFont_Err {
            get {
                return ResourceManager.GetString("AbsentFont_Err", resourceCulture);
            }
        }
        
        internal static string CheckPdfVersion_Suc {
            get {
                return ResourceManager.GetString("CheckPdfVersion_Suc", resourceCulture);
            }
        }
        
        internal static string CheckVersionFailed {
            get {
                return ResourceManager.GetString("CheckVersionFailed", resourceCulture);
            }
        }
        
        internal static string Clip_Fail {
            get {
                return ResourceManager.GetString("Clip_Fail", resourceCulture);
            }
        }
        
        internal static string DECMPS_FAIL {
            get {
                return ResourceManager.GetString("DECMPS_FAIL", resourceCulture);
            }
        }
        
        internal static string DECMPS_SUC {
            get {
                return ResourceManager.GetString("DECMPS_SUC", resourceCulture);
            }
        }
        
        internal static string Dispart_Fail {
            get {
                return ResourceManager.GetString("Dispart_Fail", resourceCulture);
            }
        }
        
        internal static string Dispart_Suc {
            get {
                return ResourceManager.GetString("Dispart_Suc", resourceCulture);
            }
        }
        
        internal static string EmbededVersionDifferect {
            get {
                return ResourceManager.GetString("EmbededVersionDifferect", resourceCulture);
            }
        }
        
        internal static string EmbedFontFail {
            get {
                return ResourceManager.GetString("EmbedFontFail", resourceCulture);
            }
        }
        
        internal static string EmbedPDFVersion_Fail {
            get {
                return ResourceManager.GetString("EmbedPDFVersion_Fail", resourceCulture);
            }
        }
        
        internal static string EmbedPdfVersion_Suc {
            get {
                return ResourceManager.GetString("EmbedPdfVersion_Suc", resourceCulture);
            }
        }
        
        internal static string Encrypt_Dongle {
            get {
                return ResourceManager.GetString("Encrypt_Dongle", resourceCulture);
            }
        }
        
        internal static string Encrypted_PDF {
            get {
                return ResourceManager.GetString("Encrypted_PDF", resourceCulture);
            }
        }
        
        internal static string File_NoExist {
            get {
                return ResourceManager.GetString("File_NoExist", resourceCulture);
            }
        }
        
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        internal static string Generator_Fail {
            get {
                return ResourceManager.GetString("Generator_Fail", resourceCulture);
            }
        }
        
        internal static string GetEmbedVersionInfoFailed {
            get {
                return ResourceManager.GetString("GetEmbedVersionInfoFailed", resourceCulture);
            }
        }
        
        internal static string GETPAGEINFO_FAIL {
            get {
                return ResourceManager.GetString("GETPAGEINFO_FAIL", resourceCulture);
            }
        }
        
        internal static string Internal_Error {
            get {
                return ResourceManager.GetString("Internal_Error", resourceCulture);
            }
        }
        
        internal static string ISOTicket {
            get {
                return ResourceManager.GetString("ISOTicket", resourceCulture);
            }
        }
        
        internal static string LOADJDF_FAIL {
            get {
                return ResourceManager.GetString("LOADJDF_FAIL", resourceCulture);
            }
        }
        
        internal static string Maybe_UnSupport {
            get {
                return ResourceManager.GetString("Maybe_UnSupport", resourceCulture);
            }
        }
        
        internal static string No_Output {
            get {
                return ResourceManager.GetString("No_Output", resourceCulture);
            }
        }
        
        internal static string No_Permission {
            get {
                return ResourceManager.GetString("No_Permission", resourceCulture);
            }
        }
        
        internal static string No_PrePDF {
            get {
                return ResourceManager.GetString("No_PrePDF", resourceCulture);
            }
        }
        
        internal static string NoEmbedVersionInfo {
            get {
                return ResourceManager.GetString("NoEmbedVersionInfo", resourceCulture);
            }
        }
        
        internal static string Normal_PDF {
            get {
                return ResourceManager.GetString("Normal_PDF", resourceCulture);
            }
        }
        
        internal static string Not_SelfContain {
            get {
                return ResourceManager.GetString("Not_SelfContain", resourceCulture);
            }
        }
        
        internal static string PageNo {
            get {
                return ResourceManager.GetString("PageNo", resourceCulture);
            }
        }
        
        internal static string PassWord_Err {
            get {
                return ResourceManager.GetString("PassWord_Err", resourceCulture);
            }
        }
        
        internal static string PDF_DAM {
            get {
                return ResourceManager.GetString("PDF_DAM", resourceCulture);
            }
        }
        
        internal static string PDF_Generator {
            get {
                return ResourceManager.GetString("PDF_Generator", resourceCulture);
            }
        }
        
        internal static string PEP_PDF {
            get {
                return ResourceManager.GetString("PEP_PDF", resourceCulture);
            }
        }
        
        internal static string R2CTicket {
            get {
                return ResourceManager.GetString("R2CTicket", resourceCulture);
            }
        }
        
        internal static string Replace_Font {
            get {
                return ResourceManager.GetString("Replace_Font", resourceCulture);
            }
        }
        
        internal static string ReplaceColor {
            get {
                return ResourceManager.GetString("ReplaceColor", resourceCulture);
            }
        }
        
        internal static string RGB_Fail {
            get {
                return ResourceManager.GetString("RGB_Fail", resourceCulture);
            }
        }
        
        internal static string RGB_Suc {
            get {
                return ResourceManager.GetString("RGB_Suc", resourceCulture);
            }
        }
        
        internal static string Running_On {
            get {
                return ResourceManager.GetString("Running_On", resourceCulture);
            }
        }
        
        internal static string Support_Normal {
            get {
                return ResourceManager.GetString("Support_Normal", resourceCulture);
            }
        }
        
        internal static string Time_Out {
            get {
                return ResourceManager.GetString("Time_Out", resourceCulture);
            }
        }
        
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        internal static string Verify_Tip {
            get {
                return ResourceManager.GetString("Verify_Tip", resourceCulture);
            }
        }
        
        internal static string VerifyCode_Lost {
            get {
                return ResourceManager.GetString("VerifyCode_Lost", resourceCulture);
            }
        }
        
        internal static string VerifyCode_Match {
            get {
                return ResourceManager.GetString("VerifyCode_Match", resourceCulture);
            }
        }
        
        internal static string VerifyCode_NOPEPRIP {
            get {
                return ResourceManager.GetString("VerifyCode_NOPEPRIP", resourceCulture);
            }
        }
        
        internal static string VerifyCode_NotIntegrated {
            get {
                return ResourceManager.GetString("VerifyCode_NotIntegrated", resourceCulture);
            }
        }
        
        internal static string VerifyCode_NotMatch {
            get {
                return ResourceManager.GetString("VerifyCode_NotMatch", resourceCulture);
            }
        }
        
        // the strings of 054's and 021's copies of this class and of 050's Norm.Resource, joined here
        internal static string ComTicket {
            get {
                return ResourceManager.GetString("ComTicket", resourceCulture);
            }
        }
        
        internal static string FinishAPage {
            get {
                return ResourceManager.GetString("FinishAPage", resourceCulture);
            }
        }
        
        internal static string JTP_Name {
            get {
                return ResourceManager.GetString("JTP_Name", resourceCulture);
            }
        }
        
        internal static string Preview_Fail {
            get {
                return ResourceManager.GetString("Preview_Fail", resourceCulture);
            }
        }
        
        internal static string SaveJDF_Fail {
            get {
                return ResourceManager.GetString("SaveJDF_Fail", resourceCulture);
            }
        }
        
        internal static string SendPage_Fail {
            get {
                return ResourceManager.GetString("SendPage_Fail", resourceCulture);
            }
        }
        
        internal static string SepTicket {
            get {
                return ResourceManager.GetString("SepTicket", resourceCulture);
            }
        }
        
        internal static string DeleteAbsentFontCompleted {
            get {
                return ResourceManager.GetString("DeleteAbsentFontCompleted", resourceCulture);
            }
        }
        
        internal static string DeletedAbsentFontName {
            get {
                return ResourceManager.GetString("DeletedAbsentFontName", resourceCulture);
            }
        }
        
        internal static string DeletedFontNum {
            get {
                return ResourceManager.GetString("DeletedFontNum", resourceCulture);
            }
        }
        
        internal static string CONTAINSPOT {
            get {
                return ResourceManager.GetString("CONTAINSPOT", resourceCulture);
            }
        }
        
        internal static string SAMESPOTEXIST {
            get {
                return ResourceManager.GetString("SAMESPOTEXIST", resourceCulture);
            }
        }
        
        internal static string SPOTSEXIST {
            get {
                return ResourceManager.GetString("SPOTSEXIST", resourceCulture);
            }
        }
    }
}
