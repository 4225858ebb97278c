/*
 * Turns an XML job document into an INI-style job ticket string. The constructor first seeds every
 * section/key pair with defaults in InitINI. InterpretParams then reads five child elements of the
 * document root and writes their attributes over those pairs, and Ticket returns the accumulated
 * text. The static helpers do related string work: building an output PDF path from an operation's
 * ID and page location, building an image search path that may use registry values, trimming
 * directory lists, and escaping parentheses.
 */
using System;
using System.Xml;
using System.Globalization;

using Beldevo.Brabetra;
using Beldevo.Text;
using Beldevo.Utils;

namespace Beldevo.Brabetra.JTP.Norm
{
    internal class BasicNormJobTicket
    {
        /// <summary>
        /// Each ".//" path searches all descendants of the document root and takes the first match.
        /// A missing element makes SelectSingleNode return null, and the matching method then
        /// throws when it dereferences the node.
        /// </summary>
        private const string PDLToPSConversionParamsPath = ".//FZ_PDLToPSConversionParams";
        private const string PSToPDFConversionParamsPath = ".//PSToPDFConversionParams";
        private const string AdvancedParamsPath = ".//AdvancedParams";
        private const string ThinPDFParamsPath = ".//ThinPDFParams";
        private const string FontParamsPath = ".//FontParams";
        /// <summary>
        /// Subkey path under HKEY_LOCAL_MACHINE, read by PdlYear and PdlSrcPath.
        /// </summary>
        private const string RegisterPath = "SOFTWARE\\Beldevo\\Brabetra";

        private IOper m_IOper;
        /// <summary>
        /// Source XML that every *Params method queries. It must be set before InterpretParams
        /// runs.
        /// </summary>
        private XmlDocument m_Doc;
        /// <summary>
        /// Key/value store for the ticket, keyed by section and key name. InitINI fills it and the
        /// *Params methods overwrite it.
        /// </summary>
        private INIFileAccessor m_INI;
        public BasicNormJobTicket(IOper iOper, XmlDocument doc)
        {
            m_IOper = iOper;
            m_Doc = doc;
            // Defaults must exist before InterpretParams runs, because several parsed values are
            // assigned through the indexer to keys seeded here.
            InitINI();
            InterpretParams();
        }

        /// <summary>
        /// 工票
        /// </summary>
        public string Ticket
        {
            get
            {
                // The ticket text is whatever the accumulator renders, so it reflects every write
                // made during construction.
                return m_INI.ToString();
            }
        }

        /// <summary>
        /// 初始化工票信息
        /// </summary>
        protected void InitINI()
        {
            // Sections are named "0" to "8". Keys written only by the parsers, such as ES, BM, MB,
            // GJQ, CJQ and EAF, have no default here and are absent from the ticket until
            // InterpretParams adds them.
            m_INI = new INIFileAccessor();
            m_INI.Add("0", "PR", "All");
            m_INI.Add("0", "PRC", 1);
            m_INI.Add("0", "IFN", "");
            m_INI.Add("0", "OFN", "");
            m_INI.Add("1", "PS", "210 297");
            m_INI.Add("1", "HWR", "1200 1200");
            m_INI.Add("1", "PCM", "/DeviceCMYK");
            m_INI.Add("1", "SD", "0");
            m_INI.Add("2", "UFP", "");
            m_INI.Add("2", "BFA", 1);
            m_INI.Add("2", "IACC", 1);
            m_INI.Add("2", "IMFP", 0);
            m_INI.Add("2", "CCT", 0);
            m_INI.Add("2", "CEIT", 0);
            m_INI.Add("2", "ZI", 1);
            m_INI.Add("2", "ZD", 742);
            m_INI.Add("2", "ZB", 1);
            m_INI.Add("2", "OI", 1);
            m_INI.Add("2", "OD", 742);
            m_INI.Add("2", "OB", 1);
            m_INI.Add("2", "TI", 1);
            m_INI.Add("2", "TD", 742);
            m_INI.Add("2", "TB", 1);
            m_INI.Add("2", "PT", 0);
            m_INI.Add("2", "PC", 0);
            m_INI.Add("2", "EH", 0);
            m_INI.Add("2", "EMK", 0);
			m_INI.Add("2", "CHK", 0);

            m_INI.Add("3", "IAF", 1);
            m_INI.Add("3", "FSP", "");
            m_INI.Add("3", "EI", 1);
            m_INI.Add("3", "ULSC", 1);
            m_INI.Add("3", "DFS", "Courier");
            m_INI.Add("3", "FS", "");
            m_INI.Add("3", "ODNZ", 1);
            m_INI.Add("4", "P", "");
            m_INI.Add("4", "B", 0);
            m_INI.Add("4,", "EBF", 0);

            m_INI.Add("5", "MS", 0);
            m_INI.Add("5", "MCM", 0);
            m_INI.Add("5", "GCM", 0);
            m_INI.Add("5", "CCM", 0);
            m_INI.Add("5", "MLR", -1);
            m_INI.Add("5", "MDR", -1);
            m_INI.Add("5", "GLR", -1);
            m_INI.Add("5", "GDR", -1);
            m_INI.Add("5", "CLR", -1);
            m_INI.Add("5", "CDR", -1);

            m_INI.Add("6", "AWFEF", 1);
            m_INI.Add("7", "FP", 0);
            m_INI.Add("7", "P", "");
            m_INI.Add("7", "MR", 0);
            m_INI.Add("7", "CWOU", 0);
            m_INI.Add("7", "DWO", 0);
            m_INI.Add("7", "PO", 1);
            m_INI.Add("7", "PH", 0);
            m_INI.Add("7", "BS", "0.0 0.0 0.0 0.0");
            m_INI.Add("7", "BHS", 0);
            m_INI.Add("7", "RT", 0);
            m_INI.Add("7", "DSF", "Replace");
            m_INI.Add("7", "FZTO", 0);

            m_INI.Add("7", "KB", 0);

            m_INI.Add("8", "R2C", 0);
            m_INI.Add("8", "ISO", 0);
        }

        /// <summary>
        /// 解释工票参数
        /// </summary>
        protected void InterpretParams()
        {
            // The five readers write mostly disjoint keys, so their order mainly matters in that
            // all of them run after InitINI. Any one required element or attribute that is missing
            // aborts the constructor with an exception.
            PDLToPSConversionParams();
            PSToPDFConversionParams();
            AdvancedParams();
            ThinPDFParams();
            FontParams();
        }

        /// <summary>
        /// 处理 PDLToPSConversion Params
        /// </summary>
        protected void PDLToPSConversionParams()
        {
            XmlNode node = m_Doc.DocumentElement.SelectSingleNode(PDLToPSConversionParamsPath);
            XmlElement n = (XmlElement)node;

            // Three boolean styles appear here. bool.Parse throws on an absent attribute, because
            // GetAttribute then returns an empty string. PropBoolInt treats anything but "true" as
            // 0. JDFBool takes an explicit fallback.
            m_INI.Add("2", "ZI", bool.Parse(n.GetAttribute("FZ_PS2_IgnoreAbsentPic")) ? 1 : 0, true);
            // The cast truncates toward zero, so a resolution of 742.9 is stored as 742.
            m_INI.Add("2", "ZD", (int)n.JDFFloat("FZ_PS2_DefaultPicResolution"), true);
            m_INI.Add("2", "ZB", bool.Parse(n.GetAttribute("FZ_PS2_ZXZSB")) ? 1 : 0, true);														 
            m_INI.Add("2", "OI", bool.Parse(n.GetAttribute("FZ_S2_IgnoreAbsentPic")) ? 1 : 0, true);
            m_INI.Add("2", "OD", (int)n.JDFFloat("FZ_S2_DefaultPicResolution"), true);
            m_INI.Add("2", "OB", bool.Parse(n.GetAttribute("FZ_S2_ZXZSB")) ? 1 : 0, true);
            m_INI.Add("2", "TI", bool.Parse(n.GetAttribute("FZ_S72_IgnoreAbsentPic")) ? 1 : 0, true);
            m_INI.Add("2", "TD", (int)n.JDFFloat("FZ_S72_DefaultPicResolution"), true);
            m_INI.Add("2", "TB", bool.Parse(n.GetAttribute("FZ_S72_ZXZSB")) ? 1 : 0, true);
            m_INI.Add("2", "PT", bool.Parse(n.GetAttribute("FZ_UsePdfTool")) ? 1 : 0, true);
            m_INI.Add("2", "PC", bool.Parse(n.GetAttribute("FZ_UsePdfCreator")) ? 1 : 0, true);

            m_INI.Add("2", "EH", PropBoolInt(n, "FZ_ErrorHint"), true);
            m_INI.Add("4", "EBF", PropBoolInt(n, "FZ_EmbedBasicFont"), true);

            m_INI.Add("2", "BFA", n.JDFBool("FZ_BaseFontAdvanced", true) ? 1 : 0, true);
            m_INI.Add("2", "EMK", (n.JDFBool("FZ_EmbedKernelVersion", false)? 1 : 0), true);
            m_INI.Add("2", "CHK", (n.JDFBool("FZ_CheckKernelVersion", false) ? 1 : 0), true);															   
        }

        public static bool PropBool(XmlElement e, string name)
        {
            // Case-insensitive equality with "true": "TRUE" gives true, while "yes", "1" or a
            // missing attribute give false. Unlike bool.Parse, it never throws.
            return (string.Compare(e.GetAttribute(name), "true", true) == 0);
        }
        public static int PropBoolInt(XmlElement e, string name)
        {
            if (PropBool(e,name))
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 处理 PSToPDFConversionParams
        /// </summary>
        protected void PSToPDFConversionParams()
        {
            XmlElement node = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(PSToPDFConversionParamsPath);

            // 页面选择
            m_INI["0", "PR"] = node.GetAttribute("FZ_PageSelector");
            // 分辨率
            string strHR = node.GetAttribute("FZ_Resolution");
            // The single resolution attribute fills both halves of HWR, so "1200" becomes "1200
            // 1200", the same two-number form as the default.
            strHR += " ";
            strHR += node.GetAttribute("FZ_Resolution");
            m_INI["1", "HWR"] = strHR;

            // Unlike the indexer assignments around it, this one needs FZ_BleedHorzSymmetric to be
            // present and equal to "true" or "false" in any case. Otherwise bool.Parse throws.
            m_INI.Add("7", "BHS", bool.Parse(node.GetAttribute("FZ_BleedHorzSymmetric")) ? 1 : 0, true);
            // FZ_BleedingSize
            m_INI["7", "BS"] = node.GetAttribute("FZ_BleedingSize");
            // 纸张尺寸
            string strPageSize = node.GetAttribute("FZ_DefaultPageSize");
            string[] arrStr = strPageSize.Split(' ');
            // 通过现有信息获得页面宽高
            float[] pageSize = node.JDFFloatArray("FZ_DefaultPageSize", new[] { ' ' });
            // Needs at least two numbers in FZ_DefaultPageSize. With fewer, indexing throws.
            float fPageWidth = pageSize[0];
            float fPageHeight = pageSize[1];
            // 保存
            m_INI["1", "PS"] = string.Format(CultureInfo.InvariantCulture, "{0:F} {1:F}", fPageWidth, fPageHeight);
            // 旋转
            m_INI["7", "RT"] = node.GetAttribute("FZ_Rotation");
            // DealSameFile
            m_INI["7", "DSF"] = node.GetAttribute("FZ_DealSameFile");
            // FZ_TimeOut
            m_INI["7", "FZTO"] = node.GetAttribute("FZ_TimeOut");
            // SD is written as 1 or 0 from a strict boolean parse.
            m_INI.Add("1", "SD", bool.Parse(node.GetAttribute("FZ_Separation2Device")) ? 1 : 0, true);
        }

        /// <summary>
        /// 处理 AdvancedParams
        /// </summary>
        protected void AdvancedParams()
        {
            XmlElement node = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(AdvancedParamsPath);

            // 图形路径
            m_INI["3", "FSP"] = node.GetAttribute("FZ_ImagePath"); 
            // IAF stores a strict boolean as 1 or 0.
            m_INI.Add("3", "IAF", bool.Parse(node.GetAttribute("FZ_IgnoreAbsentFile")) ? 1 : 0, true);
            // 字体路径补丁
            m_INI["2", "UFP"] = ConvertDir(node.GetAttribute("FZ_PatchFontPath")).Replace("\\", "\\\\");

            m_INI.Add("3", "ODNZ", bool.Parse(node.GetAttribute("FZ_OverprintDefault")) ? 1 : 0, true);
            m_INI["2", "CEIT"] = node.GetAttribute("FZ_CheckImageFileDate");
            m_INI["2", "CCT"] = node.GetAttribute("FZ_ChineseCharType");
            m_INI["4", "P"] = node.GetAttribute("FZ_Password");

            m_INI.Add("7", "PO", bool.Parse(node.GetAttribute("FZ_Overprint")) ? 1 : 0, true);
            m_INI.Add("3", "ULSC", bool.Parse(node.GetAttribute("FZ_UseLevel1SpotColor")) ? 1 : 0, true);
            m_INI.Add("7", "MR", bool.Parse(node.GetAttribute("FZ_MergeDCS")) ? 1 : 0, true);
            m_INI.Add("7", "CWOU", bool.Parse(node.GetAttribute("FZ_ControlWhiteObjectByUser")) ? 1 : 0, true);
            m_INI.Add("7", "DWO", bool.Parse(node.GetAttribute("FZ_DropWhiteObject")) ? 1 : 0, true);
            // FZ_Box is stored as its numeric code from BoxType, where an unrecognised name gives
            // 0.
            m_INI["4", "B"] = BoxType(node.GetAttribute("FZ_Box")).ToString();
            m_INI.Add("3", "EI", bool.Parse(node.GetAttribute("FZ_SubtituteIdiom")) ? 1 : 0, true);

            m_INI.Add("2", "IMFP", bool.Parse(node.GetAttribute("FZ_IgnoreImagePathName")) ? 1 : 0, true);

            // The mapping is inverted here: FZ_OverridePsHalftone "true" stores PH = 0 and "false"
            // stores 1.
            m_INI.Add("7", "PH", bool.Parse(node.GetAttribute("FZ_OverridePsHalftone")) ? 0 : 1, true);

            // FZ_KeepBox is optional. When it is absent or empty, KB keeps its default of 0.
            string strKB = node.GetAttribute("FZ_KeepBox");
            if (!string.IsNullOrEmpty(strKB))
            {
                m_INI.Add("7", "KB", bool.Parse(strKB) ? 1 : 0, true);
            }
            // These JDF* calls supply their own fallback values. ES, BM and MB are new keys in
            // section 2 with no default from InitINI.
            m_INI.Add("2", "ES", node.JDFBool("FZ_EnableSplit", false) ? 1 : 0, true);
            m_INI.Add("2", "BM", node.JDFInt("FZ_BindMethod", 0), true);
            m_INI.Add("2", "MB", node.JDFFloat("FZ_Bleed", 8.503937f), true);
            m_INI.Add("8", "R2C", (node.JDFBool("FZ_rgb2cmyk", false) ? 1 : 0), true);
            m_INI.Add("8", "ISO", (node.JDFBool("FZ_TransparencyBlendCS", false) ? 1 : 0), true);
        }

        /// <summary>
        /// 处理 ThinPDF Params
        /// </summary>
        protected void ThinPDFParams()
        {
            // The three resolution attributes each fill two keys, the L and D variants of the same
            // image type, with the same truncated integer.
            XmlElement node = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(ThinPDFParamsPath);

            // This quality value is shared by reference across the three GetCompress calls below.
            // It changes only when a mode has the JPEG-plus-digits form, so CJQ repeats the gray
            // quality, or stays 0, unless the color mode sets a new one.
            int nQuality = 0;
            m_INI["5", "MLR"] = ((int)node.JDFFloat("MonoImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "MDR"] = ((int)node.JDFFloat("MonoImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "GLR"] = ((int)node.JDFFloat("GrayImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "GDR"] = ((int)node.JDFFloat("GrayImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "CLR"] = ((int)node.JDFFloat("ColorImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "CDR"] = ((int)node.JDFFloat("ColorImageResolution")).ToString(CultureInfo.InvariantCulture);
            m_INI["5", "MCM"] = GetCompress(node.GetAttribute("MonoImageCompressionMode"), ref nQuality).ToString();
            m_INI["5", "GCM"] = GetCompress(node.GetAttribute("GrayImageCompressionMode"), ref nQuality).ToString();
            // GJQ is written after the mono and gray calls, so it holds the last JPEG quality seen
            // so far.
            m_INI["5", "GJQ"] = nQuality.ToString();
            m_INI["5", "CCM"] = GetCompress(node.GetAttribute("ColorImageCompressionMode"), ref nQuality).ToString();
            m_INI["5", "CJQ"] = nQuality.ToString();
            // MergeSameImage is optional: absent leaves MS at 0. FilePerPage below is required.
            if (!string.IsNullOrEmpty(node.GetAttribute("MergeSameImage")))
            {
                m_INI.Add("5", "MS", bool.Parse(node.GetAttribute("MergeSameImage")) ? 1 : 0, true);
            }
            m_INI.Add("7", "FP", bool.Parse(node.GetAttribute("FilePerPage")) ? 1 : 0, true);
            
        }

        /// <summary>
        /// 处理 FontParams
        /// </summary>
        protected void FontParams()
        {
            XmlElement node = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(FontParamsPath);

            // 字体替换
            m_INI["3", "FS"] = node.GetAttribute("FZ_FontSubstituteTable");
            // One attribute drives two keys, EAF in section 3 and IACC in section 2.
            bool bIgnoreAbsentFile = bool.Parse(node.GetAttribute("FZ_IgnoreAbsentChar"));
            m_INI.Add("3", "EAF", bIgnoreAbsentFile ? 1 : 0, true);
            m_INI.Add("2", "IACC", bIgnoreAbsentFile ? 1 : 0, true);
            // 缺字字体
            XmlElement node2 = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(FontParamsPath + "//FZ_DefaultSubstituteFont");
            m_INI["3", "DFS"] = node2.GetAttribute("Chinese");


            // FZ_AbortWhenFontEmbedFail is optional. When it is absent, AWFEF keeps its default of
            // 1.
            string strAWFEF = node.GetAttribute("FZ_AbortWhenFontEmbedFail");
            if(!string.IsNullOrEmpty(strAWFEF))
            {
                bool bAWFEF = bool.Parse(strAWFEF);
                m_INI.Add("6", "AWFEF", bAWFEF ? 1 : 0, true);
            }
        }
        /// <summary>
        /// Maps a compression name to a numeric code by case-insensitive comparison. The codes
        /// overlap between families: 3, 4 and 5 each serve one CCITT or RunLength mode and one JPEG
        /// preset. An unrecognised name returns 0.
        /// </summary>
        private static int GetCompress( string strCompress, ref int nJpegQuality )
        {
            int nCompess = 0;

            if (string.Compare(strCompress, "NoCompression", true) == 0)
            {
                nCompess = 1;
            }
            else if (string.Compare(strCompress, "CCITTGroup3", true) == 0)
            {
                nCompess = 3;
            }
            else if (string.Compare(strCompress, "CCITTGroup4", true) == 0)
            {
                nCompess = 4;
            }
            else if (string.Compare(strCompress, "ZIP", true) == 0)
            {
                nCompess = 2;
            }
            else if( string.Compare( strCompress, "RunLength", true ) == 0 )
            {
                nCompess = 5;
            }
            else if( string.Compare( strCompress, "JPEGLow", true ) == 0 )
            {
                nCompess = 3;
            }
            else if( string.Compare( strCompress, "JPEGMed", true ) == 0 )
            {
                nCompess = 4;
            }
            else if( string.Compare( strCompress, "JPEGHigh", true ) == 0 )
            {
                nCompess = 5;
            }
            else if (strCompress.Length > 4 && strCompress.StartsWith("JPEG", StringComparison.InvariantCultureIgnoreCase))
            {
                nJpegQuality = int.Parse(strCompress.Substring(4));
                if(nJpegQuality >= 1 && nJpegQuality <= 100)
                {
                    nCompess = 11;
                }
            }

            return nCompess;
        }

        /// <summary>
        /// Box参数
        /// </summary>
        /// <param name="strBoxType"></param>
        /// <returns></returns>
        private static int BoxType(string strBoxType)
        {
            int nType = 0;
            if (strBoxType == "MediaBox")
            {
                nType = 0;
            }
            else if (strBoxType == "BleedBox")
            {
                nType = 1;
            }
            else if (strBoxType == "TrimBox")
            {
                nType = 2;
            }
            else if (strBoxType == "ArtBox")
            {
                nType = 3;
            }
            else if (strBoxType == "CropBox")
            {
                nType = 4;
            }

            return nType;
        }

        public static string GenPDFPath(string strPDLPath, IOper iOper)
        {
            // If there is no separator, index is -1 and the whole string is used as the file name.
            int index = strPDLPath.LastIndexOfAny(new[] { '\\', '/' });
           
            uint nID = 0;
            iOper.GetOperID(out nID);
            
            String pdfDir = "";
            ((IJobRes)iOper).GetPagesLoc(out pdfDir);
            
            // Example: C:\in\a.b.ps with ID 7 becomes "7_a.b.ps", then "7_a_b_ps". The result is
            // the directory followed by 7_a_b_ps.pdf.
            string name = strPDLPath.Substring(index + 1, strPDLPath.Length - index - 1);
            name = string.Format("{0:D}_{1}", nID, name);
            name = name.Replace('.', '_'); // 点替换成下划线
            return string.Format("{0}{1}.pdf", pdfDir, name);
        }

        /// <summary>
        /// 根据输入是否为PDL产生图形路径
        /// </summary>
        /// <param name="strTemp"></param>
        /// <returns></returns>
        public static string GenImagePath(string strTemp, string strPSName)
        {
            strTemp = ConvertDir(strTemp);
            // The extension must start at index 6 or later, so the name has enough characters
            // before it for the two-digit day and the four-character journal number cut off below.
            if (strPSName.LastIndexOf('.') >= 6)
            {
                string strYear = PdlYear();
                if (!string.IsNullOrEmpty(strYear))
                {
                    // Example: "ABC012315.ps" loses ".ps", then gives day "15", journal "0123" and
                    // leftover "ABC", which is not used.
                    strPSName = strPSName.Substring(0, strPSName.LastIndexOf('.'));
                    string strDay = strPSName.Substring(strPSName.Length - 2);
                    strPSName = strPSName.Substring(0, strPSName.Length - 2);
                    string strJournalNo = strPSName.Substring(strPSName.Length - 4);
                    strPSName = strPSName.Substring(0, strPSName.Length - 4);

                    string strPdlSrcPath = PdlSrcPath();
                    // With year Y and source root R, the added directory is R\Y\Y0123\15. It is
                    // appended to the input list along with its Image and 图片 subfolders, and a
                    // newline follows the list.
                    string strTempPath = string.Format("\\{0}{1}\\{2}", strYear, strJournalNo, strDay);
                    strPdlSrcPath += "\\";
                    strPdlSrcPath += strYear;
                    strPdlSrcPath += strTempPath;

                    strTemp = string.Format("{0};{1}\\Image;{2}\\图片\n", strTemp, strPdlSrcPath, strPdlSrcPath);
                }
            }

            // Backslashes are doubled in every case, including when the registry year is empty and
            // only the ConvertDir result is returned.
            return strTemp.Replace("\\", "\\\\");
        }
        private static string PdlYear()
        {
            // A missing key or value yields an empty string, which makes GenImagePath skip the
            // registry-based directories.
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegisterPath);
            string strPdlYear = "";
            if (reg != null)
            {
                strPdlYear = (string)reg.GetValue("PdlYear", "");
                reg.Close();
            }

            return strPdlYear;

        }
        private static string PdlSrcPath()
        {
            // Same lookup pattern as PdlYear. A missing key or value gives an empty root, so the
            // built path then starts with a backslash.
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegisterPath);
            string strPdlSrcPath = "";
            if (reg != null)
            {
                strPdlSrcPath = (string)reg.GetValue("PDLSrcPath", "");
                reg.Close();
            }
            return strPdlSrcPath;
        }
        /// <summary>
        /// 转化目录格式
        /// </summary>
        /// <param name="strTemp"></param>
        /// <returns></returns>
        public static string ConvertDir(string strTemp)
        {
            // 文件路径需要去掉尾部 '\\'
            string[] strings = strTemp.Split(';');
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = strings[i].TrimEnd('\\');
            }
            return string.Join(";", strings);
        }


        public static string ValidName(string strName)
        {
            // Puts a backslash before every parenthesis, so "a(b)" becomes "a\(b\)". Existing
            // backslashes are left unchanged.
            string temp = strName.Replace("(", "\\(");
            temp = temp.Replace(")", "\\)");
            return temp;
        }
    }
}
