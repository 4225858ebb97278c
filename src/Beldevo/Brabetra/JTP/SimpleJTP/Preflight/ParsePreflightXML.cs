/*
 * Rewrites a preflight XML report into localised, display-ready form. TranslatePreflightXML loads
 * the report and, for every PreflightDetail element, parses its hex ID, runs PDFValue through
 * TranslatePreflightXMLValue and replaces PrelightRule. TranslatePreflightXMLValue dispatches on
 * the ID to small helpers that swap fixed English phrases for Resource strings. The rule text
 * comes from either a font-name format or the ticket dictionary. It then moves two spot-fill
 * details from the Color section to the Page section, appends a PreflightInfo element and saves.
 * The class holds no state, and the value helpers are pure string transforms.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// Only TranslatePreflightXML is public; every other member has default private access and
    /// serves it.
    /// </summary>
    public static class ParsePreflightXML
    {
        //产生中文展示
        static string TranslatePreflightXMLValue(uint ID, string Value)
        {
            // An empty value returns XML_NONE before the ID is looked at, so even IDs whose case
            // returns a fixed string, such as blank page or pattern fill, report "none" when
            // empty. A missing attribute reaches here as empty, because GetAttribute returns an
            // empty string rather than null.
            if (Value.Equals(string.Empty)) return Resource.XML_NONE;
            switch (ID)
            {
                // Cases that return a fixed resource string ignore the content of Value entirely.
                case PreflightParameter.PF_INFO_BLANKPAGE:
                    return Resource.XML_CONTAIN_BLANK;
                case PreflightParameter.PF_INFO_MULTILAYER:
                    return Resource.XML_CONTAIN_LAYERS;
                case PreflightParameter.PF_INFO_DOCENCODETYPE:
                    return TranslateEncodeType(Value);
                // Example: "Minimal line weight=0.01" becomes XML_MINLINEWEIGHT + "0.01" +
                // XML_POINT. The unit suffix is appended even when the prefix text is absent.
                case PreflightParameter.PF_INFO_LINELESSTHAN:
                    return Value.Replace("Minimal line weight=", Resource.XML_MINLINEWEIGHT) + Resource.XML_POINT;
                // Chains two replacements: TranslateSepNum first localises "; Separation number=",
                // then the "Line weight=" prefix is swapped.
                case PreflightParameter.PF_INFO_LINELTSEPEMT:
                    return TranslateSepNum(Value).Replace("Line weight=", Resource.XML_LINEWEIGHT);
                case PreflightParameter.PF_INFO_NODESMORETHAN:
                    return Value.Replace("Max nodes=", Resource.XML_MAXNODES);
                case PreflightParameter.PF_INFO_PAGESIZE:
                    return TranslatePageSize(Value);
                case PreflightParameter.PF_INFO_INDEXEDUSED:
                    return TranslateIndexINFO(Value);
                case PreflightParameter.PF_INFO_INKCOVERAGEHT:
                    return Value.Replace("Max ink coverage=", Resource.XML_MAXINKCOVERAGE);
                case PreflightParameter.PF_INFO_TOTALSEPMT:
                    return Value.Replace("Actual separation number=", Resource.XML_ACTUALSEPNUM);

                // Colour-space usage flags carry True/False text, which TranslateToF localises.
                case PreflightParameter.PF_INFO_RGBUSED:
                case PreflightParameter.PF_INFO_CALGRAYRGBUSED:
                case PreflightParameter.PF_INFO_LABUSED:
                case PreflightParameter.PF_INFO_ICCBASEDUSED:
                case PreflightParameter.PF_INFO_NCHANNELUSED:
                    return TranslateToF(Value);
                case PreflightParameter.PF_INFO_TEXTCHARUSEICC:
                    return TranslateToTag(Value);
                case PreflightParameter.PF_INFO_SPOTCOLORUSED:
                case PreflightParameter.PF_INFO_SPOTALTNOTGCMYK:
                case PreflightParameter.PF_INFO_PANTONESUFXNOT:
                    return TranslateSpot(Value, false);
                case PreflightParameter.PF_INFO_EXISTAMBSPOT:
                    return TranslateSpot(Value, true);
                case PreflightParameter.PF_INFO_PATTERNUSED:
                    return Resource.XML_CONTAIN_PATTERNFILL;
                // The four geometry IDs have no body of their own. They fall through to the image
                // group and share TranslateImageINFO's seven-slot format.
                case PreflightParameter.PF_INFO_ROTATEDNOT90T:
                case PreflightParameter.PF_INFO_SKEWED:
                case PreflightParameter.PF_INFO_FLIPPED:
                case PreflightParameter.PF_INFO_XYSCALEDSAME:

                case PreflightParameter.PF_INFO_CONTONERESBELOW:
                case PreflightParameter.PF_INFO_CONTONERESABOVE:
                case PreflightParameter.PF_INFO_MONORESBELOW:
                case PreflightParameter.PF_INFO_MONORESABOVE:
                case PreflightParameter.PF_INFO_USE16BITS:
                case PreflightParameter.PF_INFO_USEOPI:
                case PreflightParameter.PF_INFO_CONTONECOMRESS:
                case PreflightParameter.PF_INFO_MONOCOMPRESS:
                case PreflightParameter.PF_INFO_JPEGQFHT:
                case PreflightParameter.PF_INFO_USEICCBASED:
                    return TranslateImageINFO(Value);
                case PreflightParameter.PF_INFO_EXISTSHADING:
                    return Resource.XML_CONTAIN_SMOOTHSHADING;

                case PreflightParameter.PF_INFO_TRUETYPEUSED:
                case PreflightParameter.PF_INFO_TYPE1USED:
                case PreflightParameter.PF_INFO_TYPE3USED:
                case PreflightParameter.PF_INFO_DBYTEFONTUSED:
                case PreflightParameter.PF_INFO_MMFONTUSED:
                case PreflightParameter.PF_INFO_FONTNOTEMBEDDED:
                case PreflightParameter.PF_INFO_EMBEDSUBSET:
                    return Value.Replace("Font name=", Resource.XML_FONTNAME);

                case PreflightParameter.PF_INFO_TEXTSMALLER:
                    return Value.Replace("Minimal text size=", Resource.XML_MINTEXTSIZE) + Resource.XML_POINT;
                case PreflightParameter.PF_INFO_TEXTSTSEPEMT:
                    return TranslateSepNum(Value).Replace("Text size=", Resource.XML_TEXTSIZE);
                // The three text-appearance IDs fall through into the halftone/transfer group
                // below and get the same True/False translation.
                case PreflightParameter.PF_INFO_BLACKCHARNOTOP:
                case PreflightParameter.PF_INFO_WHITECHARNOTKT:
                case PreflightParameter.PF_INFO_TEXTINVISIBLE:

                case PreflightParameter.PF_INFO_HTUSED:
                case PreflightParameter.PF_INFO_TRUSED:
                case PreflightParameter.PF_INFO_BGUSED:
                case PreflightParameter.PF_INFO_UCRUSED:
                case PreflightParameter.PF_INFO_SPECIFICRI:
                    return TranslateToF(Value);
                case PreflightParameter.PF_INFO_RIUSED:
                    return Value.Replace("Rendering intent", Resource.XML_RI);
                case PreflightParameter.PF_INFO_EXISTTRANS:
                    return Value.Replace("Transparent elements have been found; Blending Color Space:", Resource.XML_CONTAIN_TRANSPARENTELEMENT);
                // All eight font-name slots, 0x08000008 through 0x0800000F, share one replacement,
                // and Replace rewrites every occurrence of "used" in the value.
                case PreflightParameter.PF_INFO_FONTNAMEIS1:
                case PreflightParameter.PF_INFO_FONTNAMEIS2:
                case PreflightParameter.PF_INFO_FONTNAMEIS3:
                case PreflightParameter.PF_INFO_FONTNAMEIS4:
                case PreflightParameter.PF_INFO_FONTNAMEIS5:
                case PreflightParameter.PF_INFO_FONTNAMEIS6:
                case PreflightParameter.PF_INFO_FONTNAMEIS7:
                case PreflightParameter.PF_INFO_FONTNAMEIS8:
                    return Value.Replace("used", Resource.XML_USED);
                case PreflightParameter.PF_INFO_OVERPRINTEDSPOT:
                    return Resource.XML_OVERPRINTEDSPOTFILLS;
                case PreflightParameter.PF_INFO_TRANSPARENTSPOT:
                    return Resource.XML_TRANSPARENTSPOTFILLS;
                // IDs with no case, such as PF_INFO_PDFVERSION or PF_INFO_WHITEFILSTROKNOTKT, keep
                // their raw value.
                default:
                    return Value;
            }
        }

        /// <summary>
        /// Builds "spot name label + name", or the ambiguous-spot label when IsAmbSpot is set, and
        /// optionally an alternate colour space. Example: "(Gold), Alternative
        /// ColorSpace:DeviceCMYK" yields XML_SPOTNAME + "Gold" + XML_ALTCOLORSPACE + "DeviceCMYK".
        /// The code expects Value to start with a parenthesised name followed by a comma.
        /// </summary>
        static string TranslateSpot(string Value, bool IsAmbSpot)
        {
            string str = Resource.XML_SPOTNAME;
            if (IsAmbSpot)
                str = Resource.XML_AMBSPOT;
            // The pattern is anchored at the start and ".+" is greedy, so the match runs to the
            // last ")," in the value. Substring(1, Length-3) then strips the leading "(" and the
            // trailing ")," from the match: "(Gold)," has length 7 and gives Substring(1, 4) =
            // "Gold".
            string matchstr1 = @"^\(.+\),";
            MatchCollection mNames = Regex.Matches(Value, matchstr1);
            string spotName = mNames[0].ToString().Substring(1, mNames[0].Length - 3);
            str += spotName;
            // "Alternative ColorSpace" is 22 characters, so addr + 23 skips the phrase plus one
            // separator character and keeps the remainder.
            int addr=Value.IndexOf("Alternative ColorSpace");
            if (addr != -1)
            {
                str += Resource.XML_ALTCOLORSPACE;
                str += Value.Substring(addr + 23);
            }
            return str;
        }

        /// <summary>
        /// The comparison ignores case. Any value other than "binary", including unexpected text,
        /// maps to XML_ASCII.
        /// </summary>
        static string TranslateEncodeType(string Value)
        {
            if (0==string.Compare(Value, "Binary",true))
                return Resource.XML_BINARY;
            return Resource.XML_ASCII;
        }

        /// <summary>
        /// Only one word is replaced, and "True" is checked first. "Used: True" becomes "Used: " +
        /// XML_TRUE. A value holding both words gets only "True" replaced. Text with neither word
        /// is returned as is.
        /// </summary>
        static string TranslateToF(string Value)
        {
            if(Value.Contains("True"))
                return Value.Replace("True", Resource.XML_TRUE);
            if (Value.Contains("False"))
                return Value.Replace("False", Resource.XML_FALSE);
            return Value;
        }

        /// <summary>
        /// Same rule as TranslateToF, but True/False map to the used-ICC / not-used-ICC labels.
        /// </summary>
        static string TranslateToTag(string Value)
        {
            if (Value.Contains("True"))
                return Value.Replace("True", Resource.XML_USEDICC);
            if (Value.Contains("False"))
                return Value.Replace("False", Resource.XML_NOUSEDICC);
            return Value;
        }

        /// <summary>
        /// Three independent replacements. "mm" is replaced wherever it occurs, not only as a unit
        /// after a number.
        /// </summary>
        static string TranslatePageSize(string Value)
        {
            string temp = Value.Replace("Page Box", Resource.XML_PAGEBOX);
            temp = temp.Replace("Page Size", Resource.XML_PAGESIZE);
            temp=temp.Replace("mm", Resource.XML_mm);
            return temp;
        }

        /// <summary>
        /// Pulls each ": value" segment ending at the first ';' or ']' into the format arguments,
        /// in order. Example: "[Res: 72; Bits: 8]" gives " 72" and " 8]". Trim removes only ':' and
        /// ';', so the leading space and a closing ']' stay in the argument.
        /// </summary>
        static string TranslateImageINFO(string Value)
        {
            string matchstr = @": .+?(;|])";
            MatchCollection mNames = Regex.Matches(Value, matchstr);
            // Seven slots are passed as the format arguments. Slots left unfilled stay null, and
            // string.Format renders null arguments as empty text.
            string[] para=new string[7];
            int i = 0;
            foreach (Match m in mNames)
            {
                para[i++]=m.ToString().Trim(new char[]{':',';'});
            }
            
            return string.Format(Resource.XML_IMAGEINFO,para);
        }

        /// <summary>
        /// Localises True/False first, then the "Base colorspace" label, so both translations apply
        /// to one value.
        /// </summary>
        static string TranslateIndexINFO(string Value)
        {
            string temp = TranslateToF(Value);
            return temp.Replace("Base colorspace", Resource.XML_BASECOLOESPACE);
        }

        static string TranslateSepNum(string Value)
        {
            return Value.Replace("; Separation number=", Resource.XML_SEPNUM);
        }

        /// <summary>
        /// Strips " is used" and formats the rest into Resource.Fontused, so "Arial is used" is
        /// formatted with "Arial".
        /// </summary>
        static string TranslateFontname(string fontnamerule)
        {
            return string.Format(Resource.Fontused, fontnamerule.Replace(" is used", string.Empty));
        }


        //根据rule定义移动node到相应节点
        const string xmlGeneral = "//General";
        /// <summary>
        /// The "//" prefix makes each XPath match elements of that name at any depth, and
        /// SelectSingleNode takes the first such element in document order.
        /// </summary>
        const string xmlPage = "//Page";
        const string xmlImage = "//Image";
        const string xmlColor = "//Color";
        const string xmlFont = "//Font";
        const string xmlRendering = "//Rendering";

        /// <summary>
        /// Moves every PreflightDetail child of the src element whose hex ID is in preflightInx to
        /// the end of the des element. If src is absent nothing moves. The des element is only used
        /// once a matching detail is found.
        /// </summary>
        static void ShiftPreflihtXMLNode(XmlDocument doc, string src, string des, uint[] preflightInx)
        {
            XmlElement node;
            XmlElement root;
            XmlElement re_node;
            uint inx;
            root = (XmlElement)doc.SelectSingleNode(src);
            re_node = (XmlElement)doc.SelectSingleNode(des);
            if (root != null)
            {
                // The matches are copied into a list first, so moving nodes out of root does not
                // disturb the enumeration.
                foreach (object m in root.SelectNodes("PreflightDetail").Cast<object>().ToList())
                {
                    node = (XmlElement)m;
                    // The ID attribute is read as base-16 text. A non-hex ID throws, and the
                    // caller's catch turns that into a failure result.
                    inx = Convert.ToUInt32(node.GetAttribute("ID"), 16);
                    if ((preflightInx.Contains(inx)))
                    {
                        // AppendChild on a node already in the document removes it from its old
                        // parent, so the detail is moved, not copied.
                        re_node.AppendChild(node);
                    }
                }
            }
        }

        //预关报告转换主方法
        public static int TranslatePreflightXML(PDFParam param, string outFile)
        {
            // With XmlResolver set to null, external DTDs or entities referenced by the report are
            // not fetched during Load.
            XmlDocument doc=new XmlDocument();
            doc.XmlResolver = null;
            string val;
            try
            {
                // PreflightProc passes item.XMLName as outFile too, so the report is read and then
                // overwritten in place.
                doc.Load(param.Item.XMLName);
                XmlNodeList node = doc.SelectNodes(".//PreflightDetail");
                foreach(XmlElement elem in node)
                {
                    // The value is translated first, then the rule, on the same element. Both use
                    // the ID parsed once here.
                    uint inx=Convert.ToUInt32(elem.GetAttribute("ID"),16);
                    //Translate PDFValue
                    elem.SetAttribute("PDFValue",TranslatePreflightXMLValue(inx,
                        elem.GetAttribute("PDFValue")));
                    //Translate PrelightRule
                    if (inx >= PreflightParameter.PF_INFO_FONTNAMEIS1 && inx <= PreflightParameter.PF_INFO_FONTNAMEIS8)
                    {
                        // Font-name rules, IDs 0x08000008 to 0x0800000F, keep their own text
                        // reformatted. Every other ID takes its rule text from the ticket
                        // dictionary by ID.
                        elem.SetAttribute("PrelightRule", TranslateFontname(elem.GetAttribute("PrelightRule")));
                    }
                    else
                    {
                        elem.SetAttribute("PrelightRule", param.TicketDict.GetErrorInfoFromErrorID(inx));
                    }
                }
                // The move runs after translation, so the moved details already carry localised
                // text.
                ShiftPreflihtXMLNode(doc, xmlColor, xmlPage, new uint[]{PreflightParameter.PF_INFO_OVERPRINTEDSPOT,
                PreflightParameter.PF_INFO_TRANSPARENTSPOT });

                // PreflightInfo is appended as the last child of the PreflightReport root,
                // recording the PDF name, job name, version and a date-only local timestamp.
                XmlElement root = (XmlElement)(doc.SelectSingleNode("./PreflightReport"));
                XmlElement e = doc.CreateElement("PreflightInfo");
                e.SetAttribute("FileName", param.Item.PDFName);
                e.SetAttribute("GeneratedBy", param.Oper.JobName);
                e.SetAttribute("BeldevoPreflightVersion", Resource.BeldevoPreflightVersion);
                e.SetAttribute("Time", DateTime.Now.ToString("yyyy-MM-dd"));

                root.AppendChild(e);
                doc.Save(outFile);
            }
            catch(Exception )
            {
                // Any failure returns 1. Because Save is the last step, an error before it leaves
                // the file on disk untouched.
                return 1;
            }
            return 0;
        }
    }
}
