/*
 * Reads colour-management settings from a JDF-style XML document and writes them out as a
 * PostScript-style dictionary ticket held as text. BuildTicketFromXML runs the steps in order.
 * Initialize creates the StringBuilder. BuildTicket reads the server name from the local-machine
 * registry, ParsePDFColorJDF fills a PDFColorParams tree from the XML, and the private BuildTicket
 * appends the process colour model, separation order, colour and spot sections between "<<" and
 * ">>". Every Build* method reads pdfcolorparams and appends to the shared strTicket, so parsing
 * must finish before any of them runs. The finished text is copied to a file only when a registry
 * flag allows it, and GetTicket and GetSoptColorParam return the results afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System;
using System.IO;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFTools;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    public class PDFColorTicketBuilder
    {
        /// <summary>
        /// Holds the ticket text. Initialize creates it and every Build* method appends to it in
        /// call order, so calling BuildTicket twice without Initialize puts a second top-level
        /// dictionary after the first.
        /// </summary>
        private StringBuilder strTicket;
        private Dictionary<uint, string> htTicket;
        /// <summary>
        /// Set by ParsePDFColorJDF; all Build* methods read from it.
        /// </summary>
        private PDFColorParams pdfcolorparams;

        /// <summary>
        /// Lower-cased server name from the registry, placed in front of every input and output
        /// profile path written to the ticket.
        /// </summary>
        private string strServer;

        private static PDFColorTicketBuilder ticketBuilder = null;

        /// <summary>
        /// Builds a fresh instance each time: allocate buffers, then parse and emit. The returned
        /// builder already holds the finished ticket.
        /// </summary>
        public static PDFColorTicketBuilder BuildTicketFromXML(XmlDocument doc)
        {
            PDFColorTicketBuilder builder = new PDFColorTicketBuilder();
            builder.Initialize();
            builder.BuildTicket(doc);
            return builder;
        }

        public string GetTicket()
        {
            // Returns whatever has been appended so far; strTicket is null until Initialize has
            // run.
            return strTicket.ToString();
        }

        public SoptColorParam[] GetSoptColorParam()
        {
            // Returns the spot colour entries parsed from PCSpotColor elements, in document order.
            return pdfcolorparams.SpotColorParams.Params;
        }

        public void BuildTicket(XmlDocument doc)
        {
            // OpenSubKey returns null when the key does not exist, so the key must be present; a
            // missing "Server" value falls back to the empty string.
            using (RegistryKey keyStart = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra"))
            {
                strServer = ((string)(keyStart.GetValue("Server", ""))).ToLower();
            }
            // Parsing must come first because every Build* method reads pdfcolorparams.
            ParsePDFColorJDF(doc);
            BuildTicket();
        }

        private void BuildTicket()
        {
            // The whole ticket is one dictionary; the section order below is the order the keys
            // appear in the text.
            strTicket.AppendLine("<<");

            BuildProcessColorModel();
            BuildSeparationOrder();
            BuildColorDict();
            BuildSpotColorDict();

            strTicket.AppendLine(">>");
            // Runs after the closing ">>", so any saved file holds the complete ticket.
            SaveTicket();
        }

        private void BuildSpotColorDict()
        {
            PCSpotColorParams spotParams = pdfcolorparams.SpotColorParams;
            // Each table entry is a name string followed by its output. A spot "Spot1" replaced by
            // "Red" gives "(Spot1) (Red)"; other out types write the spot name followed by the
            // value from SpotOutTypeExt.
            strTicket.AppendLine("/Spot <<");
            strTicket.AppendFormat("/SpotSeparation {0}\n", 1);
            strTicket.AppendLine("/SpecifiedSpotTable <<");

            foreach (SoptColorParam sp in spotParams.Params)
            {
                strTicket.AppendFormat("({0}) ", sp.SpotName);
                if (sp.OutType == SpotOutType.REPLACE)
                {
                    strTicket.AppendFormat("({0})\n", sp.ReplaceSpotName);
                }
                else 
                {
                    strTicket.AppendFormat("{0}\n", SpotOutTypeExt.CovertToTicketValue(sp.OutType));
                }
            }

            // The first ">>" closes SpecifiedSpotTable and the second closes the /Spot dictionary.
            strTicket.AppendLine(">>");
            strTicket.AppendLine(">>");
        }

        private void BuildColorDict()
        {
            ColorSpaceConversionParams csconvparams = pdfcolorparams.CSConversionParams;
            strTicket.AppendLine("/Color <<");
            strTicket.AppendLine("/CMMModuleType 16");
            // These override flags were lower-cased during parsing, so an XML value of "True" is
            // written as true.
            strTicket.AppendFormat("/OverrideNoneCMYKProfileInJob {0}\n", csconvparams.OverrideNonCMYKEmbeddedProfile);
            strTicket.AppendFormat("/OverrideCMYKProfileInJob {0}\n", csconvparams.OverrideCMYKEmbeddedProfile);
            strTicket.AppendFormat("/RegardGrayAsCMYK {0}\n", csconvparams.InputParams.RegardGrayAsCMYK);
            BuildInputProfileArray();
            BuildInputProfileTypeArray();
            // In C# verbatim strings the prefix is four backslashes and every profile backslash is
            // doubled for PostScript string escaping. With server "srv" and profile "icc\out.icc"
            // this writes (\\\\srv\\icc\\out.icc), which reads as \\srv\icc\out.icc.
            strTicket.AppendFormat("/OutputProfile ({0})\n", @"\\\\" + strServer + @"\\" + csconvparams.OutputParams.OutputProfile.Replace(@"\", @"\\"));
            // UseEmbeddedProfile is written exactly as it appears in the XML, without
            // lower-casing.
            strTicket.AppendFormat("/OverrideOutputIntentInJob {0}\n", csconvparams.OutputParams.UseEmbeddedProfile);
            // bool.ToString yields "True" or "False", so it is lower-cased to match the other
            // boolean keys.
            strTicket.AppendFormat("/PreserveOutputIntent {0}\n", csconvparams.OutputParams.PreserveOutputIntent.ToString().ToLower());
            strTicket.AppendFormat("/MainRI {0}\n", GetRenderIntentOrdinal(csconvparams.InputParams.MainRI));
            BuildIntentArray();
            BuildPreserveBlackArray();
            strTicket.AppendFormat("/WhenEncounterOverprint {0}\n", csconvparams.OverprintDeal);
            strTicket.AppendFormat("/WhenEncounterTransparency {0}\n", csconvparams.TransparancyDeal);
            // The attribute is optional: GetAttribute gives an empty string when it is absent, and
            // that case is written as false.
            strTicket.AppendFormat("/CompoundK100ToPureK100 {0}\n", string.IsNullOrEmpty(csconvparams.CompoundK100ToPureK100) ? "false" : csconvparams.CompoundK100ToPureK100);
            BuildColorMapping();

            strTicket.AppendLine(">>");

        }

        private void BuildColorMapping()
        {
            PCColorMapParams colormapparams = pdfcolorparams.ColorMapParams;

            strTicket.AppendLine("/Mapping <<");
            strTicket.AppendFormat("/EnableGMapping {0}\n", colormapparams.GrfEnabled);
            strTicket.AppendFormat("/EnableImMapping {0}\n", colormapparams.ImgEnabled);
            // Pairs are grouped here by source model, compared case-insensitively. Parsing has
            // already kept only pairs whose target model equals the output process colour model.
            strTicket.AppendFormat("/Gray {0}\n", BuildColorArray(colormapparams.ColorPairs.Where(e => e.FromModel.ToLower().CompareTo("gray") == 0).ToArray()));
            strTicket.AppendFormat("/GrayTolerance {0}\n", colormapparams.GrayTolerance);
            strTicket.AppendFormat("/RGB {0}\n", BuildColorArray(colormapparams.ColorPairs.Where(e => e.FromModel.ToLower().CompareTo("rgb") == 0).ToArray()));
            strTicket.AppendFormat("/RGBTolerance {0}\n", colormapparams.RGBTolerance);
            strTicket.AppendFormat("/CMYK {0}\n", BuildColorArray(colormapparams.ColorPairs.Where(e => e.FromModel.ToLower().CompareTo("cmyk") == 0).ToArray()));
            // Only the CMYK tolerance is rescaled from 0–100 to 0–255. For example "10" becomes
            // 25.5 and is truncated to 25. A non-integer value makes int.Parse throw. Gray, RGB
            // and Lab get the same raw value unscaled.
            strTicket.AppendFormat("/CMYKTolerance {0}\n", ((int)((int.Parse(colormapparams.CMYKTolerance) / 100.0) * 255)).ToString());
            strTicket.AppendFormat("/Lab {0}\n", BuildColorArray(colormapparams.ColorPairs.Where(e => e.FromModel.ToLower().CompareTo("lab") == 0).ToArray()));
            strTicket.AppendFormat("/LabTolerance {0}\n", colormapparams.LabTolerance);
            strTicket.AppendLine(">>");
        }

        /// <summary>
        /// Joins the pairs with single spaces inside brackets, so two pairs give "[p1 p2]" and an
        /// empty array gives "[]".
        /// </summary>
        private string BuildColorArray(PCColorPair[] pairs)
        {
            string strColors = "[";
            for (int i = 0; i < pairs.Length - 1; ++i)
            {
                strColors += BuildColorPair(pairs[i]);
                strColors += " ";
            }
            //last one
            if (pairs.Length > 0)
            {
                strColors += BuildColorPair(pairs[pairs.Length - 1]);
            }

            strColors += "]";
            return strColors;
        }

        /// <summary>
        /// Converts CMYK percentages to 0–255 on either side of the pair before formatting. For
        /// example, "100 50 0 0" becomes "255 127 0 0".
        /// </summary>
        private string BuildColorPair(PCColorPair pair)
        {
            string fromVal = pair.FromVal;
            string toVal = pair.ToVal;
            char[] split = { ' ' };

            if (pair.FromModel.ToLower().Equals("cmyk"))
            {
                // The value needs at least four integers separated by single spaces; two adjacent
                // spaces yield an empty item that int.Parse rejects, and only the first four are
                // kept.
                string[] cmykval = fromVal.Split(split).Select(o =>
                                    {
                                        int val = int.Parse(o);
                                        val = (int)((val / 100.0) * 255);
                                        return val.ToString();
                                    }).ToArray();
                fromVal = cmykval[0] + " " + cmykval[1] + " " + cmykval[2] + " " + cmykval[3];
            }
            if (pair.ToModel.ToLower().Equals("cmyk"))
            {
                string[] cmykval = toVal.Split(split).Select(o =>
                            {
                                int val = int.Parse(o);
                                val = (int)((val / 100.0) * 255);
                                return val.ToString();
                            }).ToArray();
                toVal = cmykval[0] + " " + cmykval[1] + " " + cmykval[2] + " " + cmykval[3];
            }

            // A Gray 50 to RGB "255 0 0" pair becomes "127 [255 0 0]".
            return AssembleColorMapValue(pair.FromModel, fromVal) + " " + AssembleColorMapValue(pair.ToModel, toVal);
        }

        private string AssembleColorMapValue(string strModel, string strVal)
        {
            // A gray value is one integer percentage, scaled to 0–255 and written bare. For
            // example, 50 becomes 127. Every other model is wrapped in brackets as given.
            if (strModel.ToLower().CompareTo("gray") == 0)
            {
                return ((int)((int.Parse(strVal) / 100.0) * 255)).ToString();
            }
            else
            {
                return "[" + strVal + "]";
            }
        }

        private void BuildPreserveBlackArray()
        {
            PCPreserveBlackParams pbparams = pdfcolorparams.PreserveBlackParams;

            // The fixed order is graphics CMYK, image CMYK, graphics RGB, image RGB, using the
            // lower-cased strings from parsing.
            strTicket.AppendFormat("/PreserveBlack [{0} {1} {2} {3}]\n", pbparams.GrfCMYK, pbparams.ImgCMYK, pbparams.GrfRGB, pbparams.ImgRGB);
        }

        private void BuildIntentArray()
        {
            PCInputParams inputparams = pdfcolorparams.CSConversionParams.InputParams;

            // Writes eight ordinals, a graphics then an image value for each of Gray, RGB, CMYK
            // and Lab, for example "/RenderIntent [ 0 2 0 2 1 1 3 3 ]". Only the last call omits
            // the separator, so no extra blank comes before " ]".
            strTicket.Append("/RenderIntent [ ");

            BuildColorModelIntent(inputparams.GrayColorInfo, true);
            BuildColorModelIntent(inputparams.RGBColorInfo, true);
            BuildColorModelIntent(inputparams.CMYKColorInfo, true);
            BuildColorModelIntent(inputparams.LABColorInfo, false);
            strTicket.AppendLine(" ]");
       }

        private void BuildColorModelIntent(ColorInfo cinfo, bool appendblank)
        {
            strTicket.Append(GetRenderIntentOrdinal(cinfo.GraphColorInfo.RenderIntent).ToString());
            strTicket.Append(" ");
            strTicket.Append(GetRenderIntentOrdinal(cinfo.ImageColorInfo.RenderIntent).ToString());
            if (appendblank)
            {
                strTicket.Append(" ");
            }
        }

        private void BuildInputProfileTypeArray()
        {
            PCInputParams inputparams = pdfcolorparams.CSConversionParams.InputParams;

            // Only Gray, RGB and CMYK appear here, giving six booleans; Lab has no profile type
            // entry.
            strTicket.Append("/ProfileType [ ");
            BuildColorModelProfileType(inputparams.GrayColorInfo, true);
            BuildColorModelProfileType(inputparams.RGBColorInfo, true);
            BuildColorModelProfileType(inputparams.CMYKColorInfo, false);
            strTicket.AppendLine(" ]");
        }

        private void BuildColorModelProfileType(ColorInfo cinfo, bool appendblank)
        {
            // The comparison ignores case; any other value, including an empty string, is written
            // as false.
            if (cinfo.GraphColorInfo.ProfileType.ToLower().Equals("device link"))
            {
                strTicket.Append("true ");
            }
            else
            {
                strTicket.Append("false ");
            }

            if (cinfo.ImageColorInfo.ProfileType.ToLower().Equals("device link"))
            {
                strTicket.Append("true");
            }
            else
            {
                strTicket.Append("false");
            }

            if (appendblank)
            {
                strTicket.Append(" ");
            }
        }

        private void BuildInputProfileArray()
        {
            PCInputParams inputparams = pdfcolorparams.CSConversionParams.InputParams;
            // Writes six strings in the order Gray, RGB, CMYK, each with graphics then image. The
            // last image entry is directly followed by the closing "]".
            strTicket.AppendLine("/InputProfiles [");
            BuildColorModelInputProfile(inputparams.GrayColorInfo, true);
            BuildColorModelInputProfile(inputparams.RGBColorInfo, true);
            BuildColorModelInputProfile(inputparams.CMYKColorInfo, false);
            strTicket.AppendLine("]");
        }

        private void BuildColorModelInputProfile(ColorInfo cinfo, bool appendline)
        {
            // Uses the same escaped server prefix as /OutputProfile.
            string strHeader = @"\\\\" + strServer + @"\\";

            if (cinfo.GraphColorInfo.Enabled)
            {
                strTicket.AppendFormat("({0})\n", strHeader + cinfo.GraphColorInfo.Profile.Replace(@"\", @"\\"));
            }
            else
            {
                // A disabled slot is written as an empty string, so the array always has six
                // entries in a fixed order.
                strTicket.AppendLine("()");
            }

            if (cinfo.ImageColorInfo.Enabled)
            {
                strTicket.AppendFormat("({0})", strHeader + cinfo.ImageColorInfo.Profile.Replace(@"\", @"\\"));
            }
            else
            {
                strTicket.Append("()");
            } 
            
            if (appendline)
            {
                strTicket.AppendLine(""); 
            }
        }

        /// <summary>
        /// All eight attributes are required. A missing attribute or a missing PCColorSpace node
        /// causes a NullReferenceException, and bool.Parse accepts "true" or "false" in any case.
        /// </summary>
        private ColorInfo ParseColorInfo(XmlNode colorNode)
        {
            ColorInfo cinfo = new ColorInfo()
            {
                GraphColorInfo = new ObjectColorInfo()
                {
                    Enabled = bool.Parse(colorNode.Attributes["GrfEnabled"].Value),
                    ProfileType = colorNode.Attributes["GrfProfileType"].Value,
                    Profile = colorNode.Attributes["GrfProfile"].Value,
                    RenderIntent = colorNode.Attributes["GrfRenderIntent"].Value
                },
                ImageColorInfo = new ObjectColorInfo()
                {
                    Enabled = bool.Parse(colorNode.Attributes["ImgEnabled"].Value),
                    ProfileType = colorNode.Attributes["ImgProfileType"].Value,
                    Profile = colorNode.Attributes["ImgProfile"].Value,
                    RenderIntent = colorNode.Attributes["ImgRenderIntent"].Value
                }
            };
            return cinfo;
        }

        public void Initialize()
        {
            // Resets both buffers. The 2048 is only an initial capacity, and the StringBuilder
            // grows past it.
            htTicket = new Dictionary<uint, string>();
            strTicket = new StringBuilder("", 2048);
        }

        #region 对XML的处理

        private void ParsePDFColorJDF(XmlDocument doc)
        {
            // Each ".//PDFColorParams/..." query searches all descendants of the root and takes
            // the first match. Unprefixed names match only elements that have no namespace.
            pdfcolorparams = new PDFColorParams();
            //color conversion part
            pdfcolorparams.CSConversionParams = new ColorSpaceConversionParams();
            XmlElement colorspaceconversionNode = (XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFColorParams/PCColorSpaceConversionParams");
            
            pdfcolorparams.CSConversionParams.OverrideNonCMYKEmbeddedProfile = colorspaceconversionNode.Attributes["OverrideNonCMYKEmbeddedProfile"].Value.ToLower();
            pdfcolorparams.CSConversionParams.OverrideCMYKEmbeddedProfile = colorspaceconversionNode.Attributes["OverrideCMYKEmbeddedProfile"].Value.ToLower();
            pdfcolorparams.CSConversionParams.OverprintDeal = colorspaceconversionNode.Attributes["OverprintDeal"].Value;
            pdfcolorparams.CSConversionParams.TransparancyDeal = colorspaceconversionNode.Attributes["TransparencyDeal"].Value;
            // GetAttribute returns an empty string when the attribute is absent, so this one is
            // optional, unlike the Attributes[...] lookups above, which throw.
            pdfcolorparams.CSConversionParams.CompoundK100ToPureK100 = colorspaceconversionNode.GetAttribute("FZ_CompoundK100ToPureK100");

            //Input params part
            PCInputParams inputparams = new PCInputParams();
            XmlNode inputparamsNode = colorspaceconversionNode.SelectSingleNode("PCInputParams");
            inputparams.ImgGrfSame = inputparamsNode.Attributes["ImgGrfSame"].Value.ToLower();
            inputparams.RegardGrayAsCMYK = inputparamsNode.Attributes["RegardGrayAsCMYK"].Value.ToLower();
            inputparams.MainRI = inputparamsNode.Attributes["MainRI"].Value;
            
            // These ColorSpace values are matched case-sensitively, so the XML must use exactly
            // RGB, CMYK, Gray and LAB.
            XmlNode rgbColorNode = inputparamsNode.SelectSingleNode("PCColorSpace[@ColorSpace='RGB']");
            inputparams.RGBColorInfo = ParseColorInfo(rgbColorNode);
            XmlNode cmykColorNode = inputparamsNode.SelectSingleNode("PCColorSpace[@ColorSpace='CMYK']");
            inputparams.CMYKColorInfo = ParseColorInfo(cmykColorNode);
            XmlNode grayColorNode = inputparamsNode.SelectSingleNode("PCColorSpace[@ColorSpace='Gray']");
            inputparams.GrayColorInfo = ParseColorInfo(grayColorNode);
            XmlNode labColorNode = inputparamsNode.SelectSingleNode("PCColorSpace[@ColorSpace='LAB']");
            inputparams.LABColorInfo = ParseColorInfo(labColorNode);
            
            pdfcolorparams.CSConversionParams.InputParams = inputparams;
            
            //Ouput params part
            XmlElement outputparamsNode = (XmlElement)colorspaceconversionNode.SelectSingleNode("PCOutputParams");
            // Optional attribute: an empty or absent value means false, and any other value must
            // parse as a boolean.
            string preserveOutputIntent = outputparamsNode.GetAttribute("PreserveOutputIntent");
            // ProcessColorModel is lower-cased here because the colour-pair filter,
            // BuildProcessColorModel and BuildSeparationOrder all compare it against lower-case
            // literals.
            PCOutputParams outputParams = new PCOutputParams()
            {
                ProcessColorModel = outputparamsNode.Attributes["ProcessColorModel"].Value.ToLower(),
                SeparationOrder = outputparamsNode.Attributes["SeparationOrder"].Value.ToLower(),
                OutputProfileEnabled = bool.Parse(outputparamsNode.Attributes["OutputProfileEnabled"].Value.ToLower()),
                OutputProfile = outputparamsNode.Attributes["OutputProfile"].Value,
                UseEmbeddedProfile = outputparamsNode.Attributes["UseEmbeddedProfile"].Value,
                PreserveOutputIntent = string.IsNullOrEmpty(preserveOutputIntent) ? false : bool.Parse(preserveOutputIntent.ToLower())
            };
            pdfcolorparams.CSConversionParams.OutputParams = outputParams;

            //Preserv black part
            XmlNode preservedNode = doc.DocumentElement.SelectSingleNode(".//PDFColorParams/PCPreserveBlackParams");
            pdfcolorparams.PreserveBlackParams = new PCPreserveBlackParams()
            {
                ImgCMYK = preservedNode.Attributes["ImgCMYK"].Value.ToLower(),
                ImgRGB = preservedNode.Attributes["ImgRGB"].Value.ToLower(),
                GrfCMYK = preservedNode.Attributes["GrfCMYK"].Value.ToLower(),
                GrfRGB = preservedNode.Attributes["GrfRGB"].Value.ToLower()
            };

            //Colormap param part
            XmlNode colormapNode = doc.DocumentElement.SelectSingleNode(".//PDFColorParams/PCColorMapParams");
            // The single ToleranceVal attribute supplies all four tolerances.
            pdfcolorparams.ColorMapParams = new PCColorMapParams()
            {
                CMYKTolerance = colormapNode.Attributes["ToleranceVal"].Value,
                GrayTolerance = colormapNode.Attributes["ToleranceVal"].Value,
                RGBTolerance = colormapNode.Attributes["ToleranceVal"].Value, //tolerance looks global
                LabTolerance = colormapNode.Attributes["ToleranceVal"].Value,
                ImgEnabled = colormapNode.Attributes["ImgEnabled"].Value.ToLower(),
                GrfEnabled = colormapNode.Attributes["GrfEnabled"].Value.ToLower(),
                ColorPairsCount = int.Parse(colormapNode.Attributes["ColorPairsCount"].Value),
                ColorPairs = colormapNode.SelectNodes("PCColorPair").Cast<XmlElement>().Where(e => e.GetAttribute("Using").Equals("true") && e.GetAttribute("ToModel").ToLower().Equals(outputParams.ProcessColorModel)).Select(e =>
                {
                    PCColorPair colorpair = new PCColorPair()
                    {
                        FromModel = e.GetAttribute("FromModel"),
                        FromVal = e.GetAttribute("FromVal"),
                        ToModel = e.GetAttribute("ToModel"),
                        ToVal = e.GetAttribute("ToVal")
                    };
                    return colorpair;
                }).ToArray()
            };

            //Specified spot color part
            pdfcolorparams.SpotColorParams = new PCSpotColorParams();

            XmlElement soptColorParamsNode = (XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFColorParams/PCSpotColorParams");
            int spotSepVal = 0;
            // TryParse leaves 0 when the attribute is missing or not an integer.
            int.TryParse(soptColorParamsNode.GetAttribute("SpotSeparation"), out spotSepVal);
            pdfcolorparams.SpotColorParams.SpotSeparation = spotSepVal;

            pdfcolorparams.SpotColorParams.Params = soptColorParamsNode.SelectNodes("PCSpotColor").Cast<XmlElement>().Select(e =>
            {
                SoptColorParam param = new SoptColorParam()
                {
                    SpotName = e.GetAttribute("FZ_Name").Replace("Default spot","DefaultSpot"),
                    ReplaceSpotName = e.GetAttribute("FZ_ReplaceBy").Replace("Default spot","DefaultSpot"),
                    OutType = SpotOutTypeExt.Parse(e.GetAttribute("FZ_OutType")),
                    ColorValue = new float[] {
                        e.JDFFloat("FZ_Cyan"),
                        e.JDFFloat("FZ_Magenta"),
                        e.JDFFloat("FZ_Yellow"),
                        e.JDFFloat("FZ_Black")
                    }
                };
                return param;
            }).ToArray();
        }

        /// <summary>
        /// Maps gray, rgb, cmyk and devicen to 0–3. Any other value also yields 0, the same as
        /// gray.
        /// </summary>
        private void BuildProcessColorModel()
        {
            int colorModel = 0;
            string colorModelStr = pdfcolorparams.CSConversionParams.OutputParams.ProcessColorModel;
            if (colorModelStr.Equals("gray"))
            {
                colorModel = 0;
            }
            else if (colorModelStr.Equals("rgb"))
            {
                colorModel = 1;
            }
            else if (colorModelStr.Equals("cmyk"))
            {
                colorModel = 2;
            }
            else if (colorModelStr.Equals("devicen"))
            {
                colorModel = 3;
            }
            strTicket.AppendFormat("/ProcessColorModel {0}", colorModel);
            strTicket.AppendLine("");
        }

        private void BuildSeparationOrder()
        {
            // Written only for devicen. Each name becomes a PostScript name, so ["Cyan","Spot1"]
            // gives "/SeparationOrder [/Cyan /Spot1 ]".
            if (!pdfcolorparams.CSConversionParams.OutputParams.ProcessColorModel.Equals("devicen"))
                return;
            string separationorders = "";
            string[] seporders = pdfcolorparams.CSConversionParams.OutputParams.SeparationNames;                  
            separationorders = "/SeparationOrder [";
            foreach (string sep in seporders)
            {
                separationorders += "/" + sep;
                separationorders += " ";
            }
            separationorders += "]";
            strTicket.AppendLine(separationorders);
        }
        
        #endregion

        /// <summary>
        /// Matching ignores case: perceptual, saturation, relative and absolute map to 0–3, and any
        /// other string falls back to 0, the same as perceptual.
        /// </summary>
        private int GetRenderIntentOrdinal(string ri)
        {
            if (ri.ToLower().Equals("perceptual"))
            {
                return 0;
            }
            else if (ri.ToLower().Equals("saturation"))
            {
                return 1;
            }
            else if (ri.ToLower().Equals("relative"))
            {
                return 2;
            }
            else if (ri.ToLower().Equals("absolute"))
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Saves a copy of the ticket only when the registry value GenPDFColorTicket parses as
        /// true; an absent value counts as "false".
        /// </summary>
        private void SaveTicket()
        {
            try
            {
                using (RegistryKey keyStart = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra"))
                {
                    // A missing key, a non-string value or text that is not a boolean throws here,
                    // and the empty catch below swallows it.
                    bool generate = bool.Parse((string)keyStart.GetValue("GenPDFColorTicket", "false"));
                    if (!generate)
                    {
                        return;
                    }
                }
                {
                    // The path is fixed, so each saved ticket replaces the previous one.
                    string strTicketPath = string.Format(@"C:\PDFColor\ticket.txt");
                    if (!Directory.Exists(@"C:\PDFColor"))
                    {
                        Directory.CreateDirectory(@"C:\PDFColor");
                    }
                    // Passing false overwrites the file, and the empty catch also swallows any I/O
                    // failure, so GetTicket still returns the text.
                    using (StreamWriter sw = new StreamWriter(strTicketPath, false, Encoding.Default))
                    {
                        sw.Write(strTicket.ToString());
                    }
                }
            }
            catch{}
        }
    }
}
