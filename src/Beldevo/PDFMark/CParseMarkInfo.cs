/*
 * Reads mark settings from INI-style data into read-only properties. Section "0" carries global
 * device, box and font settings, "1" the standard mark and "2" the additional marks. Missing
 * numeric keys fall back to the defaults given in Parse. One flag, EnableCMYKChar, is derived from
 * the others rather than read.
 */
using Beldevo.Text;
using Beldevo.Utils;

namespace Beldevo.PDFMark
{
    /// <summary>
    /// Section names are the numeric strings "0", "1" and "2"; each key name is prefixed with its
    /// section's letter.
    /// </summary>
    public static class MarkSectionInfo
    {
        public static string Global = "0";
        public static string G_DeviceMode = "G_DeviceMode";
        public static string G_Box = "G_Box";
        public static string G_FontName = "G_FontName";
        public static string G_FontSize = "G_FontSize";


        public static string Standard = "1";
        public static string S_Enable = "S_Enable";
        public static string S_MarkInfo = "S_MarkInfo";


        public static string Additional = "2";
        public static string A_Enable = "A_Enable";
        public static string A_MarkPos = "A_Pos";
        public static string A_EnFileInfo = "A_EnFileInfo";
        public static string A_EnCurrentTime = "A_EnCurrentTime";
        public static string A_EnComments = "A_EnComments";
        public static string A_EnColorBar = "A_EnColorBar";
        public static string A_EnRipInfo = "A_EnRipInfo";
        public static string A_FileName = "A_FileName";
        public static string A_Comments = "A_Comments";
        public static string A_ColorbarBox = "A_ColorbarBox";
        public static string A_Seps = "A_Seps";
        public static string A_ComSpot = "A_ComSpot";
        public static string A_RipInfo = "A_RipInfo";
        public static string A_EnSrcFileInfo = "A_EnSrcFileInfo";
        public static string A_SrcFileInfo = "A_SrcFileInfo";
    }

    /// <summary>
    /// The properties keep their default values until Parse is called, and only Parse sets them.
    /// </summary>
    public class CParseMarkInfo
    {
        public CParseMarkInfo()
        {
            
        }
        /// <summary>
        /// parser the makinfo below
        /// [0] globla Section
        /// [1] Standard Mark Info
        /// [2] Adtional Info
        /// </summary>
        /// <param name="markinfo"></param>
        public void Parse(string markinfo)
        {
            // markinfo is passed directly to INIFileAccessor, and every value below is read from
            // it by section and key.
            INIFileAccessor ini = new INIFileAccessor(markinfo);
            // The color mode defaults to 2 when the key is missing and is cast to the enum without
            // a range check.
            this.DeviceColorMode = (GlobalData.DEVICECOLORMODE)ini.GetInt(MarkSectionInfo.Global, MarkSectionInfo.G_DeviceMode, 2);
            this.MediaBox = ini[MarkSectionInfo.Global, MarkSectionInfo.G_Box];
            this.FontName = ini[MarkSectionInfo.Global, MarkSectionInfo.G_FontName];
            // The font size falls back to 8, the same default CBaseMark uses.
            this.FontSize = ini.GetInt(MarkSectionInfo.Global, MarkSectionInfo.G_FontSize, 8);
            this.EnableStandard = ini.GetIntBool(MarkSectionInfo.Standard, MarkSectionInfo.S_Enable);
            this.Standard_MarkInfo = ini[MarkSectionInfo.Standard, MarkSectionInfo.S_MarkInfo];
            this.EnableAddtional = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_Enable);
            // The additional mark position defaults to 1, cast to ADDITIONALMARK_POS.
            this.AdditionalMarkPos = (GlobalData.ADDITIONALMARK_POS)ini.GetInt(MarkSectionInfo.Additional, MarkSectionInfo.A_MarkPos, 1);
            this.EnableFileInfo = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnFileInfo);
            this.EnableCurrentTime = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnCurrentTime);
            this.EnableComments = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnComments);
            this.EnableColorbar = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnColorBar);
            this.EnableRipInfo = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnRipInfo);

            // RIP info turns the CMYK characters off outright; otherwise they follow the two mark
            // switches. For example, RipInfo 0, Standard 1 and Additional 0 gives true, while
            // RipInfo 1 gives false whatever the others are.
            this.EnableCMYKChar = this.EnableRipInfo ? false : (this.EnableStandard || this.EnableAddtional);

            this.FileName = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_FileName];
            this.Comments = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_Comments];
            // The color bar box size defaults to 10 when absent.
            this.ColorbarBox = ini.GetFloat(MarkSectionInfo.Additional, MarkSectionInfo.A_ColorbarBox, 10);
            this.Seps = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_Seps];

            // String values such as ComSpot, RipInfo and SrcFileInfo are stored as read, with no
            // parsing.
            this.ComSpot = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_ComSpot];
            this.RipInfo = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_RipInfo];
            this.EnableSrcFileInfo = ini.GetIntBool(MarkSectionInfo.Additional, MarkSectionInfo.A_EnSrcFileInfo);
            this.SrcFileInfo = ini[MarkSectionInfo.Additional, MarkSectionInfo.A_SrcFileInfo];
        }

        public GlobalData.DEVICECOLORMODE DeviceColorMode { get; private set; }
        public string MediaBox { get; private set; }
        public string FontName { get; private set; }
        public int FontSize { get; private set; }
        public bool EnableStandard { get; private set; }
        public string Standard_MarkInfo { get; private set; }
        public bool EnableAddtional { get; private set; }
        public GlobalData.ADDITIONALMARK_POS AdditionalMarkPos { get; private set; }
        public bool EnableFileInfo { get; private set; }
        public bool EnableCurrentTime { get; private set; }
        public bool EnableComments { get; private set; }
        public bool EnableColorbar { get; private set; }
        public bool EnableCMYKChar { get; private set; }
        public bool EnableRipInfo { get; private set; }
        public string FileName { get; private set; }
        public string Comments { get; private set; }
        public float ColorbarBox { get; private set; }
        public string Seps { get; private set; }
        public string ComSpot { get; private set; }

        public string RipInfo { get; private set; }
        public bool EnableSrcFileInfo { get; private set; }
        public string SrcFileInfo { get; private set; }
    }
}
