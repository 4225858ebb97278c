/*
 * Builds a text trapping ticket from an XML job ticket and a PDF. InitTicket reads the
 * GeneralParams, ColorParams, RuleParams, GeometryParams and SmallObjectParams sections into
 * fields and sets IsInit. GetTicket then runs AutoCalDensity, which reads the spot colours of page
 * 1 and merges them with the ticket's colorants into WriteColorantDetails. Next it runs
 * SetColorantOrder, which calls CheckColorant to fill SpotReport and then drains
 * WriteColorantDetails into an ordered list. The fields are state shared by these calls, so they
 * must run in that order, and GetTrapSpotReport needs a prior GetTicket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Microsoft.Win32;

using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP;
using PageInfo = Beldevo.Brabetra.PageInfoClass;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    class ParseTrapTicket
    {
        public OperItem oper { private get; set; }

        /// <summary>
        /// Raw attribute strings from the XML ticket, written into the output unchanged. A missing
        /// attribute gives an empty string, and the ones InitTicket prefixes with '/' then become a
        /// bare "/".
        /// </summary>
        private string SpotPolicy;
        private string ColorantOrder;
        /// <summary>
        /// Set by SetColorantOrder to a bracketed name list such as "[/Black/Cyan]". StepLimit and
        /// ColorScaling below are built in the same pass as space-separated number lists.
        /// </summary>
        private string NewColorantOrder;
        /// <summary>
        /// Colorants from the ticket's TrapColor elements, keyed by the raw FZ_Name. The dictionary
        /// stays empty when FZ_ColorOrder is empty.
        /// </summary>
        private Dictionary<string, ColorantDetail> ColorantDetails;
        /// <summary>
        /// Working set for one GetTicket call. AutoCalDensity fills it, CheckColorant reads it, and
        /// SetColorantOrder then removes every entry named in the colour order.
        /// </summary>
        private Dictionary<string, ColorantDetail> WriteColorantDetails;
        private string NeedTraping;
        private string StepLimit;
        private string ColorScaling;
        private string CommonDensityLimit;
        private string TrapWidthUnit;
        private string TrapWidth;
        private string SlidingTrapLimit;
        private string BlackColorLimit;
        private string BlackDensityLimit;
        private string BlackWidth;
        private string TrapEndStyle;
        private string TrapJointStyle;
        private string SmallTextSizeLimit;
        private string SmallTextWidthScaling;
        private string ThinLineSizeLimit;
        private string ThinLineWidthScaling;
        private string BlackOverprintTextUpto;
        private string BlackOverprintLineWidthUpto;
        private string ImageResolution;
        private string ImageTrapQuality;
        private string ImageTrapPlacement;
        private string ImageToObjectTrapping;
        private string ImageToImageTrapping;
        private string ImageMaskTrapping;
        private string FineBitmapTrapping;
        private string ImageInternTrapping;
        private string AllowOverLaid;
        private string UseAreaParamInJob;
        private string UseInkSetParamInJob;
        private string AutoSpotPolicy;

        /// <summary>
        /// Set only as the last step of InitTicket; while it is false, GetTicket(string) returns an
        /// empty string.
        /// </summary>
        private bool IsInit;

        /// <summary>
        /// Read from RuleParams. CalDensity uses these for spots whose values are computed, and
        /// GetTicket also writes them out as the defaults.
        /// </summary>
        private float DefaultStepLimit;
        private float DefaultColorScaling;

        /// <summary>
        /// Maps a spot name to its C, M, Y and K values from page 1 of the PDF; AutoCalDensity
        /// replaces it on each call.
        /// </summary>
        private Dictionary<string, float[]> PDFSpots;
        private List<TrapSpotReport> SpotReport; 

        /// <summary>
        /// Leaves the instance uninitialised; use GetTicket(XmlDocument, string) to read a ticket
        /// before producing output.
        /// </summary>
        public ParseTrapTicket()
        {
            IsInit = false;
        }

        public ParseTrapTicket(XmlDocument Doc)
        {
            IsInit = false;
            InitTicket(Doc);
        }

        /// <summary>
        /// Reads the PDF's spots and decides, per AutoSpotPolicy, which colorant details go into
        /// WriteColorantDetails. If the PDF step fails, the ticket's colorants are used unchanged.
        /// </summary>
        void AutoCalDensity(string PDFfile)
        {
            PageInfo pageinfo = new PageInfo();
            PDFSpots = new Dictionary<string, float[]>();
            try
            {
                // Only page 1 is examined, so spots used only on later pages are not seen.
                pageinfo.OpenPDF(PDFfile);
                pageinfo.SetCurPage(1);
                int spotCount = pageinfo.GetPageSpotCount();
                for (int i = 0; i < spotCount; i++)
                {
                    float[] SpotCMYK = new float[4];
                    string spotName = string.Empty;
                    pageinfo.GetPageSpotInfo(i, out spotName, out SpotCMYK[0], out SpotCMYK[1], out SpotCMYK[2], out SpotCMYK[3]);
                    // A repeated spot name makes Add throw, which sends control to the catch
                    // branch just like a PDF read failure.
                    PDFSpots.Add(spotName, SpotCMYK);
                }
            }
            catch
            {
                // Any exception drops the spot data and copies the ticket colorants as they are.
                // PDFSpots keeps whatever was added before the failure, and CheckColorant later
                // reports on those entries.
                WriteColorantDetails = new Dictionary<string, ColorantDetail>(ColorantDetails);
                return;
            }
            finally
            {
                // Runs on both the success and the failure path, before the early return in the
                // catch takes effect.
                pageinfo.ClosePDF();
            }

            WriteColorantDetails = new Dictionary<string, ColorantDetail>();
            
            // The string comparison is exact and case-sensitive. "Ignore" copies the ticket
            // colorants and computes nothing from the PDF; any other value takes the merge branch.
            if (AutoSpotPolicy.Equals("Ignore"))
            {
                foreach (KeyValuePair<string, ColorantDetail> p in ColorantDetails)
                {
                    WriteColorantDetails.Add(p.Key, p.Value);
                }
            }
            else
            {
            // The process colours come first, and only if the ticket defines them. In this branch,
            // ticket colorants that are neither process colours nor spots in the PDF are left out.
            string[] CMYKOrder = { "Cyan", "Magenta", "Yellow", "Black" };
            foreach (string c in CMYKOrder)
            {
                if (ColorantDetails.ContainsKey(c))
                {
                    WriteColorantDetails.Add(c, ColorantDetails[c]);
                }
            }

            foreach (KeyValuePair<string, float[]> p in PDFSpots)
            {
                // Spots with an empty name are skipped, so CheckColorant reports them as
                // undefined.
                if (p.Key != string.Empty)
                {
                    // Under "Keep", a spot the ticket already defines keeps the ticket's values.
                    // Under any other non-"Ignore" policy, every spot gets a computed density.
                    if (ColorantDetails.ContainsKey(p.Key) && AutoSpotPolicy.Equals("Keep"))
                    {
                        WriteColorantDetails.Add(p.Key, ColorantDetails[p.Key]);
                    }
                    else
                    {
                        WriteColorantDetails.Add(p.Key, CalDensity(p.Key, p.Value));
                    }
                }

            }
            }
        }

        /// <summary>
        /// Density contributed by one channel at tint C when that channel's solid density is D. C=0
        /// gives 0, and C=1 gives 1.7*0.6*D = 1.02*D. For example, C=0.5 and D=1.7 gives
        /// -1.7*log10(1-0.5*0.9045) ≈ 0.444.
        /// </summary>
        double CalSpotDensity(float C, float D)
        {
            return -1.7 * Math.Log10(1 - C * (1 - Math.Pow(10, -0.6 * D)));
        }


        /// <summary>
        /// Builds an auto-computed detail for a spot. Its type is "Normal", its scaling and step
        /// limit are the RuleParams defaults, and its neutral density is the four channel terms
        /// summed and rounded to 3 decimals.
        /// </summary>
        ColorantDetail CalDensity(string SpotName, float[] SpotValue)
        {
            ColorantDetail detail;
            detail = new ColorantDetail();

            detail.ColorName = '/' + SimplizedFileName.ConvertName(SpotName);
            detail.ColorType = '/'+SimplizedFileName.ConvertName("Normal");
            detail.ColorScaling = DefaultColorScaling;
            detail.StepLimit = DefaultStepLimit;

            // Ticket densities are used only when all four process colours are defined. Otherwise
            // all four fixed values below are used, never a mix of the two.
            if (ColorantDetails.ContainsKey("Cyan") && ColorantDetails.ContainsKey("Magenta") && ColorantDetails.ContainsKey("Yellow") && ColorantDetails.ContainsKey("Black"))
            {
                detail.NeutralDensity = Convert.ToSingle(Math.Round(CalSpotDensity(SpotValue[0], ColorantDetails["Cyan"].NeutralDensity) + CalSpotDensity(SpotValue[1], ColorantDetails["Magenta"].NeutralDensity) + CalSpotDensity(SpotValue[2], ColorantDetails["Yellow"].NeutralDensity) + CalSpotDensity(SpotValue[3], ColorantDetails["Black"].NeutralDensity), 3));
            }
            else
            {
                // The fixed densities stand in for Cyan, Magenta, Yellow and Black in that order,
                // matching SpotValue[0..3]. For example, a spot of (1,0,0,0) gives 1.02*0.61 =
                // 0.6222, which rounds to 0.622.
                detail.NeutralDensity = Convert.ToSingle(Math.Round(CalSpotDensity(SpotValue[0], 0.61f) + CalSpotDensity(SpotValue[1], 0.70f) + CalSpotDensity(SpotValue[2], 0.16f) + CalSpotDensity(SpotValue[3], 1.70f), 3));
            }

            detail.IsAutoCal = true;

            return detail;
        }

        /// <summary>
        /// 获取各种油墨的相关描述信息
        /// </summary>
        void GetColorant(XmlNodeList XNL)
        {
            ColorantDetails = new Dictionary<string, ColorantDetail>();
            // With no colour order the TrapColor nodes are not read, so every later step sees an
            // empty ticket colorant set.
            if (ColorantOrder.Length == 0) { return;}
            foreach (XmlNode node in XNL)
            {
                XmlElement element = (XmlElement)node;
                // The dictionary key is the raw name, while ColorName holds the converted name
                // with a leading '/'.
                string ColorName = element.GetAttribute("FZ_Name");
                
                ColorantDetail detail;
                detail = new ColorantDetail();

                detail.IsAutoCal = false;
                detail.ColorName = '/' + SimplizedFileName.ConvertName(ColorName);
                detail.ColorType = '/' + SimplizedFileName.ConvertName(element.GetAttribute("FZ_Type"));
                detail.NeutralDensity = JDFExtension.JDFFloat(element, "FZ_Density");
                detail.ColorScaling = JDFExtension.JDFFloat(element, "FZ_ColorScaling");
                detail.StepLimit = JDFExtension.JDFFloat(element, "FZ_StepLimit");

                // A second TrapColor element with the same FZ_Name makes Add throw an
                // ArgumentException.
                ColorantDetails.Add(ColorName, detail);
            }
        }

        /// <summary>
        /// 初始化土票中的相关数据
        /// </summary>
        void InitTicket(XmlDocument Doc)
        {
            //General Params
            XmlElement XE = (XmlElement)Doc.SelectSingleNode(".//GeneralParams");
            // If a section is missing, SelectSingleNode returns null and the GetAttribute call
            // throws, so all five sections are required.
            AllowOverLaid = XE.GetAttribute("FZ_GlobalTrapping");
            UseAreaParamInJob = XE.GetAttribute("FZ_AreaTrapping");
            UseInkSetParamInJob = XE.GetAttribute("FZ_InkSet");
            AutoSpotPolicy = XE.GetAttribute("FZ_AutoSpotPolicy");
            // An absent or empty policy falls back to "Keep", which AutoCalDensity treats as
            // preferring the ticket's spot values.
            if (string.IsNullOrEmpty(AutoSpotPolicy))
            {
                AutoSpotPolicy = "Keep";
            }

            //Color Params
            XmlElement XE_Color = (XmlElement)Doc.SelectSingleNode(".//ColorParams");
            SpotPolicy = XE_Color.GetAttribute("FZ_SpotPolicy");
            ColorantOrder = XE_Color.GetAttribute("FZ_ColorOrder");

            XmlNodeList XNL = XE_Color.SelectNodes("./TrapColor");
            GetColorant(XNL);

            //Rule Params
            XmlElement XE_Rule = (XmlElement)Doc.SelectSingleNode(".//RuleParams");
            CommonDensityLimit = XE_Rule.GetAttribute("FZ_CommonDensity");
            BlackColorLimit = XE_Rule.GetAttribute("FZ_BlackColor");
            BlackDensityLimit = XE_Rule.GetAttribute("FZ_BlackDensity");
            SlidingTrapLimit = XE_Rule.GetAttribute("FZ_Sliding");
            // The '/' prefix writes these values as name tokens in the output ticket.
            ImageTrapPlacement = '/'+XE_Rule.GetAttribute("FZ_Placement");
            ImageTrapQuality = '/'+XE_Rule.GetAttribute("FZ_Quality");
            ImageToObjectTrapping = XE_Rule.GetAttribute("FZ_ImageTOjbject");
            ImageToImageTrapping = XE_Rule.GetAttribute("FZ_ImageToImage");
            ImageMaskTrapping = XE_Rule.GetAttribute("FZ_Trap1Bit");
            FineBitmapTrapping = XE_Rule.GetAttribute("FZ_FineBitmapTrapping");
            if (string.IsNullOrEmpty(FineBitmapTrapping)) { FineBitmapTrapping = "false"; }
            ImageInternTrapping = XE_Rule.GetAttribute("FZ_ImageInternTrapping");
            if (string.IsNullOrEmpty(ImageInternTrapping)) { ImageInternTrapping = "false"; }
            // These values and NeedTraping are fixed here rather than read from the XML.
            ImageResolution = "150";

            DefaultStepLimit = JDFExtension.JDFFloat(XE_Rule, "FZ_DefaultStepLimit");
            DefaultColorScaling = JDFExtension.JDFFloat(XE_Rule, "FZ_DefaultColorScaling");

            //Geometry Params
            XmlElement XE_geo = (XmlElement)Doc.SelectSingleNode(".//GeometryParams");
            TrapWidth = XE_geo.GetAttribute("FZ_Normal");
            BlackWidth = XE_geo.GetAttribute("FZ_Black");
            TrapWidthUnit = '/'+XE_geo.GetAttribute("FZ_Unit");
            TrapEndStyle = '/'+XE_geo.GetAttribute("FZ_End");
            TrapJointStyle = '/'+XE_geo.GetAttribute("FZ_Joint");

            //SmallObject Params
            XmlElement XE_small = (XmlElement)Doc.SelectSingleNode(".//SmallObjectParams");
            SmallTextSizeLimit = XE_small.GetAttribute("FZ_TextStep");
            SmallTextWidthScaling = XE_small.GetAttribute("FZ_TextWidth");
            ThinLineSizeLimit = XE_small.GetAttribute("FZ_LineLimit");
            ThinLineWidthScaling = XE_small.GetAttribute("FZ_LineWidth");
            BlackOverprintLineWidthUpto = "0.0";
            BlackOverprintTextUpto = "0.0";

            NeedTraping = "true";

            // Placed last, so on a new instance an exception in any section above leaves IsInit
            // false.
            IsInit = true;
        }

        /// <summary>
        /// 设置颜色顺序
        /// </summary>
        /// <returns></returns>
        LinkedList<ColorantDetail> SetColorantOrder()
        {
            // Must run before the loop below removes entries, because CheckColorant looks up every
            // PDF spot in WriteColorantDetails.
            CheckColorant();
                
            LinkedList<ColorantDetail> details = new LinkedList<ColorantDetail>();
            // Names are separated by '#', and names with no matching detail are skipped. For
            // example, with order "Black#Cyan" and details for Cyan, Magenta, Black and Spot1, the
            // result is Black, Cyan, then Magenta and Spot1 in the dictionary's enumeration order.
            string[] NewOrder = ColorantOrder.Split('#');
            NewColorantOrder = "[";
            StepLimit = "[";
            ColorScaling = "[";

            foreach (string name in NewOrder)
            {
                if (WriteColorantDetails.ContainsKey(name))
                {
                    details.AddLast(WriteColorantDetails[name]);
                    ColorScaling = ColorScaling +WriteColorantDetails[name].ColorScaling.ToString()+ " ";
                    StepLimit = StepLimit + WriteColorantDetails[name].StepLimit.ToString() + " ";
                    NewColorantOrder = NewColorantOrder + '/' + SimplizedFileName.ConvertName(name);
                    // Removing each listed colour lets the second loop append only the colours the
                    // order did not name.
                    WriteColorantDetails.Remove(name);
                }
            }

            foreach (KeyValuePair<string,ColorantDetail> p in WriteColorantDetails)
            {
                    details.AddLast(p.Value);
                    ColorScaling = ColorScaling + p.Value.ColorScaling.ToString() + " ";
                    StepLimit = StepLimit + p.Value.StepLimit.ToString() + " ";
                    NewColorantOrder = NewColorantOrder + '/' + SimplizedFileName.ConvertName(p.Key);
            }
            // Drops the separator left after the last number; with no colorants the three fields
            // become "[]".
            ColorScaling = ColorScaling.TrimEnd(new char[]{' '})+']';
            NewColorantOrder += ']';
            StepLimit = StepLimit.TrimEnd(new char[] { ' ' })+']';
            return details;
        }

        /// <summary>
        /// Rebuilds SpotReport for this run: one info message if the job's ink set is used,
        /// otherwise one message per PDF spot.
        /// </summary>
        void CheckColorant()
        {
            SpotReport = new List<TrapSpotReport>();
            string MSG = string.Empty;
            // When the ink set comes from the job, no per-spot check is done and only this message
            // is reported.
            if (UseInkSetParamInJob.Equals("true"))
            {
                MSG = Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.USEINKSETPARAMINJOB;
                SpotReport.Add(new TrapSpotReport()
                {
                    MSG = MSG,
                    MSGType = MessageType.Info
                });
                return;
            }
            foreach (KeyValuePair<string, float[]> p in PDFSpots)
            {
                if (WriteColorantDetails.ContainsKey(p.Key))
                {
                    ColorantDetail detail = WriteColorantDetails[p.Key];
                    // Step limit and scaling are reported as whole percentages. For example, 0.95
                    // becomes 95, and Convert.ToInt32 rounds halves to the nearest even value.
                    MSG = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.AutoSpotDensity,
                                                p.Key,
                                                detail.NeutralDensity.ToString(),
                                                detail.ColorType.TrimStart(new char[] { '/' }),
                                                 Convert.ToInt32(detail.StepLimit*100),
                                                Convert.ToInt32(detail.ColorScaling*100));


                    SpotReport.Add(new TrapSpotReport()
                    {
                        MSG = MSG,
                        MSGType = MessageType.Info
                    });
                }
                else
                {
                    // A PDF spot with no detail, such as one with an empty name, is reported as a
                    // warning.
                    MSG = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.UndefineSpotColor, p.Key);
                    SpotReport.Add(new TrapSpotReport()
                    {
                        MSG = MSG,
                        MSGType = MessageType.Warn
                    });
                }
            }
        }

        /// <summary>
        /// SpotReport is created by CheckColorant, so this needs a completed GetTicket call first.
        /// </summary>
        public TrapSpotReport[] GetTrapSpotReport()
        {
            return SpotReport.ToArray();
        }

        /// <summary>
        /// Re-reads the XML ticket on every call, then produces output for the given PDF.
        /// </summary>
        public string GetTicket(XmlDocument Doc,string PDFfile)
        {
            InitTicket(Doc);
            return GetTicket(PDFfile);
        }

        public string GetTicket(string PDFfile)
        {
            // The PDF is not opened and no report is built when no ticket has been read.
            if (!IsInit) { return string.Empty; }
            AutoCalDensity(PDFfile);
            LinkedList<ColorantDetail> details = SetColorantOrder();

            StringWriter Ticket = new StringWriter();
            // Writes the outer dictionary and two empty leading dictionaries before the trap
            // section.
            Ticket.Write("<<\r\n/Beldevo <<\r\n>>\r\n/PDF <<\r\n>>\r\n");

            Ticket.WriteLine("/Trap <<");
            Ticket.WriteLine("\t/ColorantParameter <<");
            // The count equals the number of entries written to ColorantDetails below, because
            // both come from the same list.
            Ticket.WriteLine("\t\t/ColorantNum {0}", details.Count);
            Ticket.WriteLine("\t\t/ColorantOrder " + NewColorantOrder);
            Ticket.WriteLine("\t\t/ColorantDetails [");
            foreach (ColorantDetail detail in details)
            {
                Ticket.Write("\t\t<</ColorName " + detail.ColorName);
                Ticket.Write(" /ColorType " + detail.ColorType);
                Ticket.Write(" /NeutralDensity " + detail.NeutralDensity.ToString() + ">>\r\n");
            }
            Ticket.WriteLine("\t\t]");
            Ticket.WriteLine("\t\t/SpotPolicy " + SpotPolicy);
            Ticket.WriteLine("\t>>");
            // TrapInfo is an array that holds one trapping dictionary.
            Ticket.WriteLine("\t/TrapInfo [\r\n\t<<");
            Ticket.WriteLine("\t\t/NeedTraping " + NeedTraping);

            Ticket.WriteLine("\t\t/TrappingParameter <<");
            Ticket.WriteLine("\t\t\t/StepLimit " + StepLimit);
            Ticket.WriteLine("\t\t\t/DefaultStepLimit " + DefaultStepLimit.ToString());
            Ticket.WriteLine("\t\t\t/DefaultScaling " + DefaultColorScaling.ToString());
            Ticket.WriteLine("\t\t\t/ColorScaling " + ColorScaling);
            Ticket.WriteLine("\t\t\t/CommonDensityLimit " + CommonDensityLimit);
            Ticket.WriteLine("\t\t\t/TrapWidthUnit " + TrapWidthUnit);
            Ticket.WriteLine("\t\t\t/TrapWidth " + TrapWidth);
            Ticket.WriteLine("\t\t\t/SlidingTrapLimit " + SlidingTrapLimit);
            Ticket.WriteLine("\t\t\t/BlackColorLimit " + BlackColorLimit);
            Ticket.WriteLine("\t\t\t/BlackDensityLimit " + BlackDensityLimit);
            Ticket.WriteLine("\t\t\t/BlackWidth " + BlackWidth);
            Ticket.WriteLine("\t\t\t/TrapEndStyle " + TrapEndStyle);
            Ticket.WriteLine("\t\t\t/TrapJointStyle " + TrapJointStyle);
            Ticket.WriteLine("\t\t\t/SmallTextSizeLimit " + SmallTextSizeLimit);
            Ticket.WriteLine("\t\t\t/SmallTextWidthScaling " + SmallTextWidthScaling);
            Ticket.WriteLine("\t\t\t/ThinLineSizeLimit " + ThinLineSizeLimit);
            Ticket.WriteLine("\t\t\t/ThinLineWidthScaling " + ThinLineWidthScaling);
            Ticket.WriteLine("\t\t\t/BlackOverprintTextUpto " + BlackOverprintTextUpto);
            Ticket.WriteLine("\t\t\t/BlackOverprintLineWidthUpto " + BlackOverprintLineWidthUpto);
            Ticket.WriteLine("\t\t\t/ImageResolution " + ImageResolution);
            Ticket.WriteLine("\t\t\t/ImageTrapQuality " + ImageTrapQuality);
            Ticket.WriteLine("\t\t\t/ImageTrapPlacement " + ImageTrapPlacement);
            Ticket.WriteLine("\t\t\t/ImageToObjectTrapping " + ImageToObjectTrapping);
            Ticket.WriteLine("\t\t\t/ImageToImageTrapping " + ImageToImageTrapping);
            Ticket.WriteLine("\t\t\t/FineBitmapTrapping " + FineBitmapTrapping); 
            Ticket.WriteLine("\t\t\t/ImageInternTrapping " + ImageInternTrapping);
            Ticket.WriteLine("\t\t\t/ImageMaskTrapping " + ImageMaskTrapping);
            Ticket.WriteLine("\t\t>>\r\n\t>>\r\n\t]");

            Ticket.WriteLine("\t/AllowOverLaid " + AllowOverLaid);
            Ticket.WriteLine("\t/UseAreaParamInJob " + UseAreaParamInJob);
            Ticket.WriteLine("\t/UseInkSetParamInJob " + UseInkSetParamInJob);

            Ticket.WriteLine(">>\r\n>>");
            string Result = Ticket.ToString();
            //test to write ticket to a file.
            using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Beldevo\\Brabetra"))
            {
                // The registry flag controls whether a copy of the ticket is written. bool.Parse
                // accepts "true" or "false" in any case and throws on any other string; a missing
                // key or value leaves the default "false".
                if (subkey != null && bool.Parse((string)subkey.GetValue("GenTrapTicket", "false")))
                {
                    SaveTicket(Result);
                }
            }

            return Result;
        }

        /// <summary>
        /// Writes the ticket text to a fixed file, creating its folder first. Every exception is
        /// swallowed, so a failed write never affects the returned ticket.
        /// </summary>
        private static void SaveTicket(string strTicket)
        {
            try
            {
                string fileNameTrapTicket = @"C:\PreflightTicket\ticket.txt";

                if (!System.IO.Directory.Exists(@"C:\PreflightTicket"))
                    System.IO.Directory.CreateDirectory(@"C:\PreflightTicket");

                // The false argument overwrites any earlier ticket, and the text uses the
                // platform's default encoding.
                using (StreamWriter sw = new StreamWriter(fileNameTrapTicket, false, Encoding.Default))
                {
                    sw.Write(strTicket);
                }
            }
            catch { };
        }
    }
}
