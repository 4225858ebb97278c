/*
 * Turns an XML parameter document into a PostScript-style colour ticket string. First the
 * PDFToolsParams element is read into the parameter classes, then colour, mapping and spot
 * dictionaries are appended to one StringBuilder in a fixed order. The FZ_SpotType attribute picks
 * the path. When it is 2, entries from PCSpotColorGraphicsParams feed a CMYK mapping list and the
 * spot dictionary is left out. Otherwise, entries from PCSpotColorParams feed a spot table, and
 * two input-profile slots point at an sRGB file on the registry-named server. Callers use
 * BuildTicketFromXML, then read GetTicket or GetSoptColorParam.
 */
using Beldevo.Brabetra.JTP;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    internal class ObjectColorInfo
    {
        public bool Enabled { get; set; }
        public string ProfileType { get; set; }
        public string Profile { get; set; }
        public string RenderIntent { get; set; }
    }

    internal class ColorInfo
    {
        public ObjectColorInfo ImageColorInfo { get; set; }
        public ObjectColorInfo GraphColorInfo { get; set; }
    }

    internal class PCInputParams
    {
        public string ImgGrfSame { get; set; }
        public string MainRI { get; set; }
        public string RegardGrayAsCMYK { get; set; }
        public ColorInfo RGBColorInfo { get; set; }
        public ColorInfo CMYKColorInfo { get; set; }
        public ColorInfo GrayColorInfo { get; set; }
        public ColorInfo LABColorInfo { get; set; }
    }

    internal class PCOutputParams
    {
        public bool OutputProfileEnabled { get; set; }
        public string SeparationOrder { get; set; }
        public string ProcessColorModel { get; set; }
        public string OutputProfile { get; set; }
        public string UseEmbeddedProfile { get; set; }
        public bool PreserveOutputIntent { get; set; }

        /// <summary>
        /// Maps each letter of SeparationOrder to a colorant name. "custom" in any letter case
        /// yields null instead of an array.
        /// </summary>
        public string[] SeparationNames
        {
            get
            {
                if (SeparationOrder.ToLower().Equals("custom"))
                    return null;

                // Example: "cmyk" gives Cyan, Magenta, Yellow, Black in that order; the letters
                // are matched case-sensitively, so "CMYK" gives an empty array.
                return SeparationOrder.ToCharArray().Select(o =>
                {
                    switch (o)
                    {
                        case 'c':
                            return "Cyan";
                        case 'g':
                            return "Green";
                        case 'm':
                            return "Magenta";
                        case 'y':
                            return "Yellow";
                        case 'k':
                            return "Black";
                        case 'b':
                            return "Blue";
                        case 'o':
                            return "Orange";
                    }
                    // An unknown letter becomes an empty name, which the Where below drops, so the
                    // array can be shorter than the string.
                    return "";
                }).Where(o => o.Length > 0).ToArray();
            }
        }
    }

    //色彩转换的参数信息
    internal class ColorSpaceConversionParams
    {
        public string OverrideNonCMYKEmbeddedProfile { get; set; }
        public string OverrideCMYKEmbeddedProfile { get; set; }

        public PCInputParams InputParams { get; set; }
        public PCOutputParams OutputParams { get; set; }

        public string CompoundK100ToPureK100 { get; set; }
        public string OverprintDeal { get; set; }
        public string TransparancyDeal { get; set; }
    }

    public static class SpotOutTypeExt
    {
        /// <summary>
        /// Input codes 1, 2 and 3 select REPLACE, IGNORE and OUTPUT; every other value, including 0
        /// and negatives, falls back to PRINTCOLOR.
        /// </summary>
        public static SpotOutType Parse(this int nType)
        {
            switch (nType)
            {
                case 1:
                    return SpotOutType.REPLACE;
                case 2:
                    return SpotOutType.IGNORE;
                case 3:
                    return SpotOutType.OUTPUT;
                default:
                    return SpotOutType.PRINTCOLOR;
            }
        }

        public static SpotOutType Parse(this string strType)
        {
            int nType = 0;
            // A failed parse leaves nType at 0, so empty or non-numeric text also ends as
            // PRINTCOLOR.
            int.TryParse(strType,out nType);
            return nType.Parse();
        }

        /// <summary>
        /// Ticket numbering differs from the input numbering read by Parse. Example: input "3"
        /// parses to OUTPUT, which is written to the ticket as 1, and input "1" (REPLACE) is
        /// written as 2.
        /// </summary>
        public static int CovertToTicketValue(this SpotOutType sType)
        {
            switch (sType)
            {
                default:
                    case SpotOutType.PRINTCOLOR: return 0;
                    case SpotOutType.OUTPUT: return 1;
                    case SpotOutType.REPLACE: return 2;
                    case SpotOutType.IGNORE: return 3;
            }
        }
    }
    
    //设定分色参数
    internal class PCSpotColorParams
    {
        /// <summary>
        /// Filled from SpotSeparation on one parse path and from SpotColorCCount on the other; it
        /// defaults to 0 when the attribute does not parse.
        /// </summary>
        public int SpotSeparation;
        public SoptColorParam[] Params;
    }

    //保黑参数
    internal class PCPreserveBlackParams
    {
        public string ImgRGB { get; set; }
        public string GrfRGB { get; set; }
        public string ImgCMYK { get; set; }
        public string GrfCMYK { get; set; }
    }

    //待转换的颜色信息
    internal class PCColorPair
    {
        public string FromModel { get; set; }
        public string FromVal { get; set; }

        public string ToModel { get; set; }
        public string ToVal { get; set; }
    }

    //色彩转换参数
    internal class PCColorMapParams
    {
        public string ImgEnabled { get; set; }
        public string GrfEnabled { get; set; }
        public int ColorPairsCount { get; set; }
        public string RGBTolerance { get; set; }
        public string CMYKTolerance { get; set; }
        public string GrayTolerance { get; set; }
        public string LabTolerance { get; set; }
        public PCColorPair[] ColorPairs { get; set; }
    }
    
    internal class PDFColorParams
    {
        public ColorSpaceConversionParams CSConversionParams { get; set; }
        public PCPreserveBlackParams PreserveBlackParams { get; set; }
        public PCColorMapParams ColorMapParams { get; set; }
        public PCSpotColorParams SpotColorParams { get; set; }
    }
    
    /// <summary>
    /// Initialize must run before BuildTicket, because every builder step appends to strTicket and
    /// strTicket is only created there.
    /// </summary>
    public class PDFColorTicketBuilder
    {
        #region 私有变量

        /// <summary>
        /// Accumulates the whole ticket; GetTicket returns its current text.
        /// </summary>
        private StringBuilder strTicket;
        private Dictionary<uint, string> htTicket;
        private PDFColorParams pdfcolorparams;
        /// <summary>
        /// Lower-cased server name from the registry; it is inserted into the output profile UNC
        /// path.
        /// </summary>
        private string strServer;
        private static PDFColorTicketBuilder ticketBuilder;
        private XmlDocument m_Doc;

        #endregion

        #region 接口

        //从XML中构建大赢家Ticket
        public static PDFColorTicketBuilder BuildTicketFromXML(XmlDocument doc)
        {
            // Initialize first, so strTicket exists before BuildTicket appends to it.
            PDFColorTicketBuilder builder = new PDFColorTicketBuilder();
            builder.Initialize();
            builder.BuildTicket(doc);
            return builder;
        }

        //根据构建过程中的参数构建大赢家Ticket
        public string GetTicket()
        {
            return strTicket.ToString();
        }

        public SoptColorParam[] GetSoptColorParam()
        {
            return pdfcolorparams.SpotColorParams.Params;
        }

        #endregion

        #region XML接口

        public void BuildTicket(XmlDocument doc)
        {
            // Stored before anything else, since the private BuildTicket and BuildColorDict read
            // FZ_SpotType again from m_Doc.
            m_Doc = doc;

            // Requires this registry key to exist, because OpenSubKey returns null for a missing
            // key and the GetValue call then throws.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                strServer = ((string)key.GetValue("Server", "")).ToLower();
            }
            // Parsing has to come first, because the builder methods read
            // pdfcolorparams.SpotColorParams and ColorMapParams.
            ParsePDFColorJDF(doc);
            BuildTicket();
        }
        
        private void BuildTicket()
        {
            strTicket.AppendLine("<<");
            // Fixed value written for every ticket; the rest of the outer dictionary follows.
            strTicket.AppendLine("/ProcessColorModel 2");
            BuildColorDict();
            string strPDF = ((XmlElement)m_Doc.DocumentElement.SelectSingleNode(".//PDFToolsParams")).GetAttribute("FZ_SpotType");
            int nPDF = int.Parse(strPDF);
            // The spot table is only written on the non-2 path; on the 2 path the spot entries go
            // into the CMYK mapping list instead.
            if (nPDF != 2)
                BuildSpotColorDict();
            strTicket.AppendLine(">>");
            // Runs after the closing ">>", so any saved copy holds the complete ticket.
            SaveTicket();
        }

        //构建色彩转换参数部分
        private void BuildColorDict()
        {
            strTicket.AppendLine("/Color <<");
            strTicket.AppendLine("/CMMModuleType 16");

            string strPDF = ((XmlElement)m_Doc.DocumentElement.SelectSingleNode(".//PDFToolsParams")).GetAttribute("FZ_SpotType");
            int nPDF = int.Parse(strPDF);
            // Outside FZ_SpotType 2, real input profiles are written. For 2, all six slots are
            // empty strings.
            if(nPDF!=2)
                BuildInputProfileArray();
            else
            {
                strTicket.Append("/InputProfiles [");
                strTicket.Append("() () () () () () ]\n");
            }
            strTicket.AppendLine("/ProfileType [ false false false false false false ] ");

            string sICCTag = @"Elecroc\Resources\profile\icc\CMYKSource\PressOriginal.icm";
            // The eight escaped backslashes become four characters and every backslash in the path
            // is doubled. Example: server "srv" gives
            // (\\\\srv\\Elecroc\\Resources\\...\\PressOriginal.icm), which reads as
            // \\srv\Elecroc\... once each doubled backslash is taken as one.
            strTicket.AppendFormat("/OutputProfile ({0})\n", "\\\\\\\\" + strServer + @"\\" + sICCTag.Replace("\\", @"\\"));

            strTicket.AppendLine("/PreserveOutputIntent true");
            strTicket.AppendLine("/MainRI 0");
            strTicket.AppendLine("/WhenEncounterOverprint 1");
            strTicket.AppendLine("/WhenEncounterTransparency 1");

            // On the 2 path the Mapping dictionary comes from the parsed spot list. Otherwise a
            // fixed dictionary with an empty CMYK list is written.
            if (nPDF == 2)
                BuildColorMapping();
            else
            {
                strTicket.AppendLine("/Mapping <<");
                strTicket.AppendLine("/EnableGMapping true"); //设定对对象起作用 
                strTicket.AppendLine("/EnableImMapping false"); //设定对图象起作用 
                strTicket.AppendLine("/CMYK []"); //包含要转换的颜色的数组 
                strTicket.AppendLine("/CMYKTolerance 2");
                strTicket.AppendLine(">>");
            }
            strTicket.AppendLine(">>"); //end of color  
        }

        //设定分色映射
        private void BuildColorMapping()
        {
            PCColorMapParams cmp = pdfcolorparams.ColorMapParams;
            strTicket.AppendLine("/Mapping <<");
            strTicket.AppendLine("/EnableGMapping true"); //设定对对象起作用 
            strTicket.AppendLine("/EnableImMapping false"); //设定对图象起作用 

            strTicket.Append("/CMYK [");
            int cnt = 0;
            // Each spot adds "[c m y k] (name)", separated from the previous entry by one space.
            // The cnt check keeps a leading space off the first entry.
            foreach (SoptColorParam p in pdfcolorparams.SpotColorParams.Params)
            {
                if (cnt != 0)  
                    strTicket.Append(" "); 
				cnt++;

                strTicket.Append("[" );
                // Percentages are scaled to 0–255 as floats without rounding. Example: 50 gives
                // 127.5 and 100 gives 255, written with invariant culture so the decimal point is
                // always a dot.
                strTicket.Append(string.Join(" ", p.ColorValue.Select(o => ((o * 255 / 100).ToString(CultureInfo.InvariantCulture))).ToArray()));
                strTicket.Append("] ");
                strTicket.Append("(");
                // The spot name goes into the parentheses verbatim, with no escaping.
                strTicket.Append(p.SpotName);
                strTicket.Append(")");
            }
            strTicket.Append("]\n");  

            // Gray, RGB and Lab tolerances are copied as text, but the CMYK tolerance is rescaled
            // below.
            strTicket.AppendFormat("/GrayTolerance {0}\n", cmp.GrayTolerance);
            strTicket.AppendFormat("/RGBTolerance {0}\n", cmp.RGBTolerance);
            // Parsed as an integer percentage and truncated after scaling. Example: "2" gives
            // 2/100*255 = 5.1, written as 5. Non-integer text throws here.
            strTicket.AppendFormat("/CMYKTolerance {0}\n", ((int)((Int32.Parse(cmp.CMYKTolerance) / 100.0) * 255)).ToString(CultureInfo.InvariantCulture));
            strTicket.AppendFormat("/LabTolerance {0}\n", cmp.LabTolerance);
            strTicket.AppendLine(">>");
        }
        //设定输入色彩空间的Profile
        private void BuildInputProfileArray()
        {
            string strLocalServer;
            // Reads the registry again on its own, so this path does not depend on strServer
            // having been set.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                strLocalServer = ((string)key.GetValue("Server", "")).ToLower();
            }
            string sdefaultRGBICC = @"Elecroc\Resources\profile\icc\RGBSource\sRGB.icc";

            // Example: server "srv" gives \\srv\Elecroc\Resources\profile\icc\RGBSource\sRGB.icc.
            // BuildColorModelInputProfile doubles the backslashes later.
            string sdefaultRGBICCXcoding = string.Format(@"\\{0}\{1}", strLocalServer, sdefaultRGBICC);
            strTicket.AppendLine("/InputProfiles [");
            // Six slots in fixed order; only the third and fourth get the sRGB path.
            BuildColorModelInputProfile("", true);
            BuildColorModelInputProfile("", true);
            BuildColorModelInputProfile(sdefaultRGBICCXcoding, true);
            BuildColorModelInputProfile(sdefaultRGBICCXcoding, true);
            BuildColorModelInputProfile("", true);
            // The last slot is empty, so it still ends with a newline, because the empty case
            // ignores appendline.
            BuildColorModelInputProfile("", false);
            strTicket.AppendLine("]");
        }

        private void BuildColorModelInputProfile(string strICC, bool appendline)
        {
            // An empty or null path writes "()" and always ends the line, whatever appendline
            // says.
            if (strICC == null || strICC.Length == 0)
            {
                strTicket.AppendLine("()");
                return;
            }

            // Every backslash is doubled. Example: \\srv\x becomes \\\\srv\\x inside the
            // parentheses.
            strTicket.AppendFormat("({0})", strICC.Replace("\\", "\\\\"));
            if (appendline)
                strTicket.AppendLine("");
        }
        
       //设定分色转换参数
       private void BuildSpotColorDict()
        {
            PCSpotColorParams spotParams = pdfcolorparams.SpotColorParams; 
            strTicket.AppendLine("/Spot <<");
            strTicket.AppendFormat("/SpotSeparation {0}\n", spotParams.SpotSeparation);
            strTicket.AppendLine("/SpecifiedSpotTable <<");
            // Each spot writes its name, then the replacement name in parentheses for REPLACE or a
            // ticket code otherwise. Example: an IGNORE spot "S1" writes "(S1) 3".
            foreach (SoptColorParam param in spotParams.Params)
            {
                strTicket.AppendFormat("({0}) ", param.SpotName);
                if (param.OutType == SpotOutType.REPLACE)
                    strTicket.AppendFormat("({0})\n", param.ReplaceSpotName);
                else
                    strTicket.AppendFormat("{0}\n", param.OutType.CovertToTicketValue());
            }
            strTicket.AppendLine(">>");
            strTicket.AppendLine(">>");
        } 

        //构构颜色对数据 
        private string BuildColorArray(PCColorPair[] pairs)
        {
            // Joins every pair with single spaces inside brackets. An empty array gives "[]", and
            // one pair gives "[pair]" with no trailing space.
            string str = "[";
            for (int i = 0; i < pairs.Length - 1; i++)
            {
                str += BuildColorPair(pairs[i]);
                str += " ";
            }
            if (pairs.Length > 0)
                str += BuildColorPair(pairs[pairs.Length - 1]);
            str += "]";

            return str;
        }

        //构造颜色对的数据 
        private string BuildColorPair(PCColorPair pair)
        {
            string fromVal = pair.FromVal;
            string toVal = pair.ToVal;

            // CMYK percentages become 0–255 values by truncation. Example: "100 50 0 0" becomes
            // "255 127 0 0". At least four space-separated integers are needed, and any extras are
            // dropped.
            if (pair.FromModel.ToLower().Equals("cmyk"))
            {
                string[] vals = fromVal.Split(' ').Select(o =>
                    {
                        int val = int.Parse(o);
                        val = (int)((val / 100.0) * 255);
                        return val.ToString();
                    }).ToArray();
                fromVal = vals[0] + " " + vals[1] + " " + vals[2] + " " + vals[3];
            }

            if (pair.ToModel.ToLower().Equals("cmyk"))
            {
                string[] vals = toVal.Split(' ').Select(o =>
                {
                    int val = int.Parse(o);
                    val = (int)((val / 100.0) * 255);
                    return val.ToString();
                }).ToArray();
                toVal = vals[0] + " " + vals[1] + " " + vals[2] + " " + vals[3];
            }

            // The result is the source value, then the target value, each shaped by its own model.
            return (AssembleColorMapValue(pair.FromModel, fromVal) + " " + AssembleColorMapValue(pair.ToModel, toVal));
        }

        //将颜色按指定色彩空间排列成一个彩熄串 
        private string AssembleColorMapValue(string strModel, string strVal)
        {
            // A gray value is one percentage scaled to 0–255 and left unbracketed. Example: "50"
            // gives 127. Any other model is wrapped as "[...]" unchanged.
            if (strModel.ToLower().CompareTo("gray") == 0)
            {
                int nConvertVal = int.Parse(strVal);
                string strConvertVal = ((int)((nConvertVal / 100.0) * 255)).ToString();
                return strConvertVal;
            }
            return ("[" + strVal + "]");  
        }
        
        /// <summary> 
        /// init member var 
        /// </summary> 
        public void Initialize()
        {
            // Resets the builder state. Calling it again discards any ticket text already built.
            htTicket = new Dictionary<uint, string>();
            strTicket = new StringBuilder("", 2048);
        }
        #endregion

        #region JDF XML解析
        
        /// <summary> 
        /// parse the PDF color element in XML data 
        /// + <PDFToolsParams FZ_SpotType="1" FZ_Tolerance="2" WhenEncounterOverprint="1" WhenEncounterTransparency="2">
	    ///    + <PCSpotColorParams SpotSeparation="0">
		/// 	    <PCSpotColor FZ_Black="0" FZ_Blue="0" FZ_Cyan="0" FZ_Green="0" FZ_Magenta="0" FZ_Name="新专色1" FZ_OutType="0" FZ_ReplaceBy="" FZ_Yellow="0"/>
        ///     </PCSpotColorParams>
        ///     <PCSpotColorGraphicsParams SpotColorCCount="11">
        ///	        <PCSpotColorGraphics FZ_Black="0" FZ_Cyan="0" FZ_Magenta="0" FZ_Name="Default spot" FZ_Yellow="100"/>
        ///     </PCSpotColorGraphicsParams>
        ///     </PDFToolsParams>
        /// </summary>
        /// <param name="doc"></param>
        private void ParsePDFColorJDF(XmlDocument doc)
        {
            // A fresh parameter set for each parse, so nothing carries over from an earlier
            // document.
            pdfcolorparams = new PDFColorParams();//整个参数集的上下文！
            // A missing attribute reads as an empty string, so int.Parse below throws for it.
            string strPDF = ((XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFToolsParams")).GetAttribute("FZ_SpotType");
            string strTolerance = ((XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFToolsParams")).GetAttribute("FZ_Tolerance");
            int nPDF = int.Parse(strPDF);
            if (nPDF != 2)
            {
                XmlElement elementPCSpotColorParams = (XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFToolsParams/PCSpotColorParams");
                pdfcolorparams.SpotColorParams = new PCSpotColorParams();
                int nSpotCount = 0;
                int.TryParse(elementPCSpotColorParams.GetAttribute("SpotSeparation"), out nSpotCount);
                pdfcolorparams.SpotColorParams.SpotSeparation = nSpotCount;
                // Each PCSpotColor element becomes one spot, and "Default spot" in either name is
                // rewritten to "DefaultSpot". The colour array order is cyan, magenta, yellow,
                // black.
                pdfcolorparams.SpotColorParams.Params = elementPCSpotColorParams.SelectNodes("PCSpotColor").Cast<XmlElement>().Select(e => new SoptColorParam
                {
                    SpotName = (e.GetAttribute("FZ_Name").Replace("Default spot", "DefaultSpot")),
                    ReplaceSpotName = e.GetAttribute("FZ_ReplaceBy").Replace("Default spot", "DefaultSpot"),
                    OutType = (SpotOutTypeExt.Parse(e.GetAttribute("FZ_OutType"))),
                    ColorValue = (new float[]{
                            e.JDFFloat("FZ_Cyan"),
                            e.JDFFloat("FZ_Magenta"),
                            e.JDFFloat("FZ_Yellow"),
                            e.JDFFloat("FZ_Black")})
                }).ToArray();
                // This path leaves ColorMapParams null; only the FZ_SpotType 2 path, which also
                // fills it, reads it.
                return;
            }
            
            XmlElement elementPCSpotColorGraphicsParams = (XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFToolsParams/PCSpotColorGraphicsParams");
            pdfcolorparams.SpotColorParams = new PCSpotColorParams();
            int nSpotCountGFX = 0;
            int.TryParse(elementPCSpotColorGraphicsParams.GetAttribute("SpotColorCCount"), out nSpotCountGFX);
            pdfcolorparams.SpotColorParams.SpotSeparation = nSpotCountGFX;
                
            // The single FZ_Tolerance value feeds all four model tolerances.
            pdfcolorparams.ColorMapParams = new PCColorMapParams()
            {
                CMYKTolerance = strTolerance,
                GrayTolerance = strTolerance,
                RGBTolerance = strTolerance,
                LabTolerance = strTolerance
            };

            // Graphics spots are all marked OUTPUT with no replacement. On this path only their
            // names and CMYK values reach the ticket, through the mapping list.
            pdfcolorparams.SpotColorParams.Params = elementPCSpotColorGraphicsParams.SelectNodes("PCSpotColorGraphics").Cast<XmlElement>().Select(e => new SoptColorParam
            {
                SpotName = (e.GetAttribute("FZ_Name").Replace("Default spot", "DefaultSpot")),
                ReplaceSpotName = ("" ),
                OutType = (SpotOutType.OUTPUT),
                ColorValue = (new float[]{
                            e.JDFFloat("FZ_Cyan"),
                            e.JDFFloat("FZ_Magenta"),
                            e.JDFFloat("FZ_Yellow"),
                            e.JDFFloat("FZ_Black")})
            }).ToArray();
            
        }

        #region 新增分色顺序
        /// <summary>
        /// 增加分色顺序功能
        /// </summary>
        private void BuildSeparationOrder()
        {
            // Only an exact lower-case "devicen" produces output.
            if (!pdfcolorparams.CSConversionParams.OutputParams.ProcessColorModel.Equals("devicen"))
                return;

            string sepOrderStr = "";

            string[] sepNames = pdfcolorparams.CSConversionParams.OutputParams.SeparationNames;

                // Example: SeparationOrder "cmyk" gives "/SeparationOrder [/Cyan /Magenta /Yellow
                // /Black ]", with a space before the bracket.
                sepOrderStr = "/SeparationOrder [";
                foreach (string sepName in sepNames)
                {
                    sepOrderStr += "/" + sepName;
                    sepOrderStr += " ";
                }
                sepOrderStr += "]";

            strTicket.AppendLine(sepOrderStr);
        }
        #endregion

        #endregion
        #region PDFColor To Ghost

        private void SaveTicket()
        {
            // Every failure here, including a missing key or a flag that bool.Parse rejects, is
            // swallowed, so saving never stops GetTicket from returning the ticket.
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
                {
                    // Saving happens only when the registry flag reads "true" in any letter case;
                    // an absent flag defaults to "false".
                    if (!bool.Parse((string)key.GetValue("GenPDFColorTicket", "false")))
                        return;
                }

                string path = string.Format(@"C:\PDFColor\ticket.txt");

                if (!Directory.Exists(@"C:\PDFColor"))
                    Directory.CreateDirectory(@"C:\PDFColor");

                // Overwrites the same file each time, so only the latest ticket is kept.
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.Default))
                {
                    writer.Write(strTicket.ToString());
                }
            }
            catch { }
        }
        #endregion
    }
}
