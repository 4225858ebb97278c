/*
 * Registers handlers for JDF job tickets in a packager keyed by integer id. Each class's static
 * ExtMain, run through ExtPoint.InitCall, registers one instance under its key (18, 42, 168 or
 * 174). Each handler builds a minimal ticket skeleton with its own parameter elements and prepares
 * runlists at commit. Each also converts between INI-style text and ticket attributes: WriteJdf
 * parses sections into element attributes, and ReadJdf writes the same elements back out as
 * sections, so both directions must use the same element and section names. P5200Jdf adds mark and
 * auto-number lists, and L1400Jdf reuses all of it, only splitting a device level list into
 * per-colour attributes at commit.
 */
using System;
using System.Xml;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Collections;


namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// Handler for the TrapRealm job type, registered under key 18; its parameters live in a single
    /// TrapRealmParams element that WriteJdf fills from the [TrapRealm] INI section and ReadJdf
    /// turns back into that section.
    /// </summary>
    [ElecrocExtension]
	public class TrapJdf : JdfWrapper
	{
        /// <summary>
        /// Entry point run by the extension loader; the lambda reports whether registration
        /// happened, returning true only after the instance is stored under its key.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                IKeyedPackager<int, JdfWrapper> packager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                // Without a packager in the hub nothing is registered and the lambda reports
                // false.
                if (packager == null) return false;
                packager.Register(18, new TrapJdf());
                return true;
            });
        }

        /// <summary>
        /// Builds the skeleton ticket from the minimal template: the JDF node is typed TrapRealm
        /// and one parameter element is created whose name WriteJdf and ReadJdf later look up.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement jdf = LoadJDFMinimal();
            JdfXML jdfXml = new JdfXML(jdf);

            XmlElement jdfNode = jdfXml.CreateJDFNode();
            jdfNode.SetAttribute("Type", "TrapRealm");

            // The element name TrapRealmParams must match the lookups in WriteJdf and ReadJdf, or
            // both would find no node.
            XmlElement paramNode = jdfXml.CreateParamNode("TrapRealmParams", "Link100");
            return jdf;

        }

        /// <summary>
        /// Adds one input and one output runlist, both marked as Document usage under the Ripping
        /// process, then passes the ticket and the resources to the PDF accessor to write into it.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfXml = new JdfXML(root);

            // Input pages are marked available because they exist before the job runs.
            XmlElement inInputObjectNode = jdfXml.CreateRunlist("in_Page", "available", "input");
            inInputObjectNode.SetAttribute("ProcessUsage", "Document");
            inInputObjectNode.SetAttribute("CombinedProcessType", "Ripping");

            // Output pages are marked unavailable until the trapping step produces them.
            XmlElement inOutputObjectNode = jdfXml.CreateRunlist("out_Page", "unavailable", "output");
            inOutputObjectNode.SetAttribute("ProcessUsage", "Document");
            inOutputObjectNode.SetAttribute("CombinedProcessType", "Ripping");

            // The runlists are created first so they are already in the ticket when the accessor
            // writes the resources.
            PDFAccessor.Handler().WriteJDF(root, res);
        }

        /// <summary>
        /// Parses the INI text and copies the keys of its TrapRealm section onto the
        /// TrapRealmParams element under the resource pool; the reader is closed even when a lookup
        /// or save throws.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader sr = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(sr);
            try
            {
                XmlElement resPool = GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                XmlElement trapRealm = GetChildNode(resPool, "TrapRealmParams");
                // The section is named TrapRealm while the element is TrapRealmParams; ReadJdf
                // writes the same section header, so text read out can be fed back in unchanged.
                table = iniFile.GetSection("TrapRealm");
                SaveAttributes(trapRealm, table);
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Produces INI text with one [TrapRealm] section holding the attributes of
        /// TrapRealmParams, the inverse of WriteJdf.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            StringWriter sw = new StringWriter();

            try
            {
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement trapRealm = (XmlElement)resPool.SelectSingleNode("TrapRealmParams");
                // The header must come before WriteAttributes so the key lines fall under this
                // section.
                sw.WriteLine("[TrapRealm]");
                WriteAttributes(sw, trapRealm);
            }
            finally
            {
                sw.Close();
            }
            return sw.ToString(); ;
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
	}

    /// <summary>
    /// 分色合成的文档解析对象
    /// </summary>
    [ElecrocExtension]
    class PDFMergeJdf : OutputJdf
    {
        /// <summary>
        /// Registers the separation merge handler under key 42 when a packager is available.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                IKeyedPackager<int, JdfWrapper> packager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (packager == null) return false;
                packager.Register(42, new PDFMergeJdf());
                return true;
            });
        }

        /// <summary>
        /// Skeleton for a combined job typed "Pdf Merge" with one SeparationControlParams element
        /// tagged for the Ripping process.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement jdf = LoadJDFMinimal();
            JdfXML jdfXml = new JdfXML(jdf);
            XmlElement jdfNode = jdfXml.CreateJDFNode();
            jdfNode.SetAttribute("Type", "Combined");
            jdfNode.SetAttribute("Types", "Pdf Merge");
            XmlElement paramNode = jdfXml.CreateParamNode("SeparationControlParams", "Link105");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            return jdf;
        }

        /// <summary>
        /// Lets OutputJdf prepare the input runlists from the resources, then adds an output
        /// runlist for the merged pages, initially unavailable.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfXml = new JdfXML(root);
            // This handler and the P5200 family all pass true here.
            OutputJdf.PrepareInput(jdfXml, res, true);
            XmlElement outOutputObjectNode = jdfXml.CreateRunlist("out_Page", "unavailable", "output");
            outOutputObjectNode.SetAttribute("ProcessUsage", "Document");
            outOutputObjectNode.SetAttribute("CombinedProcessType", "Ripping");
        }

        /// <summary>
        /// Copies the keys of the SeparationControlParams INI section onto the element of the same
        /// name; section and element names match here, unlike in TrapJdf.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader sr = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(sr);
            try
            {
                XmlElement resPool = GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                XmlElement seqNode = GetChildNode(resPool, "SeparationControlParams");
                table = iniFile.GetSection("SeparationControlParams");
                SaveAttributes(seqNode, table);
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Writes the SeparationControlParams element as a section of the same name; the resource
        /// pool is looked up before the try, so only steps after it are covered by the finally that
        /// closes the writer.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            StringWriter sw = new StringWriter();
            XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
            try
            {
                XmlElement seqNode = (XmlElement)resPool.SelectSingleNode("SeparationControlParams");
                sw.WriteLine("[SeparationControlParams]");
                WriteAttributes(sw, seqNode);
                
            }
            finally
            {
                sw.Close();
            }
            return sw.ToString(); ;
        }
        /// <summary>
        /// Both overrides are empty, so this handler adds no parameters beyond the
        /// SeparationControlParams section.
        /// </summary>
        protected override void WriteOtherParam(INIFileAccessor iniFile, XmlElement resPool)
        {
        }
        protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
    }

    /// <summary>
    /// 宽幅彩喷生产印刷的文档解析对象
    /// </summary>
    [ElecrocExtension]
    public class P5200Jdf : JdfWrapper
    {

        /// <summary>
        /// Registers the wide-format inkjet handler under key 168; L1400Jdf derives from this class
        /// and registers its own key.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                IKeyedPackager<int, JdfWrapper> packager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (packager == null) return false;
                packager.Register(168, new P5200Jdf());
                return true;
            });
        }

        /// <summary>
        /// Skeleton for a combined job with seven parameter elements, Link101 to Link107, each
        /// tagged for the Ripping process; WriteJdf and ReadJdf look up every one of these names.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement jdf = LoadJDFMinimal();
            JdfXML jdfXml = new JdfXML(jdf);
            XmlElement jdfNode = jdfXml.CreateJDFNode();
            jdfNode.SetAttribute("ID", "JTP4");
            jdfNode.SetAttribute("Type", "Combined");
            XmlElement paramNode = jdfXml.CreateParamNode("JTPParams_BasicSet", "Link101");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("JTPParams_Rip", "Link102");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("JTPParams_ColorCorrection", "Link103");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("JTPParams_Image", "Link104");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("FontParams", "Link105");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("JTPParams_Advanced", "Link106");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            paramNode = jdfXml.CreateParamNode("JTPParams_AutoNumber", "Link107");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");
            return jdf;

        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfXml = new JdfXML(root);
            OutputJdf.PrepareInput(jdfXml, res, true);
        }

        /// <summary>
        /// Fills each parameter element from the INI section with the same name, in the same order
        /// ReadJdf writes them; nested elements (the default substitute font, the marks and the
        /// number list) get their own sections.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader sr = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(sr);
            try
            {
                XmlElement resPool = GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                XmlElement jdfNode = GetChildNode(root, "JDF");
                table = iniFile.GetSection("JDF");
                // The JTP elements are found through GetCurrentChildNode from the root, while
                // FontParams is found directly under the resource pool.
                XmlElement jtpParamsBasicSet = GetCurrentChildNode(root, "JTPParams_BasicSet");
                table = iniFile.GetSection("JTPParams_BasicSet");
                SaveAttributes(jtpParamsBasicSet, table);

                XmlElement jtpParamsRip = GetCurrentChildNode(root, "JTPParams_Rip");
                table = iniFile.GetSection("JTPParams_Rip");
                SaveAttributes(jtpParamsRip, table);

                XmlElement jtpParamsColorCorrection = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                table = iniFile.GetSection("JTPParams_ColorCorrection");
                SaveAttributes(jtpParamsColorCorrection, table);

                XmlElement jtpParamsImage = GetCurrentChildNode(root, "JTPParams_Image");
                table = iniFile.GetSection("JTPParams_Image");
                SaveAttributes(jtpParamsImage, table);

                // If the pool holds several FontParams elements, the last one in document order is
                // used; ReadJdf picks the same one, so both sides agree. At least one must exist,
                // since Item(-1) yields null.
                XmlNodeList fontParamsList = resPool.SelectNodes("FontParams");
                XmlElement fontParams = (XmlElement)fontParamsList.Item(fontParamsList.Count - 1);
                table = iniFile.GetSection("FontParams");
                SaveAttributes(fontParams, table);
                // These four attributes are set after SaveAttributes, so they override whatever
                // the INI section supplied under the same names.
                fontParams.SetAttribute("NeverEmbed", "Null");
                fontParams.SetAttribute("AlwaysEmbed", "AllFonts");
                fontParams.SetAttribute("FZ_FontSubstituteTable", "");
                fontParams.SetAttribute("FZ_IgnoreAbsentChar", "false");
                XmlElement fzDefaultSubstituteFont = GetChildNode(fontParams, "FZ_DefaultSubstituteFont");
                table = iniFile.GetSection("FZ_DefaultSubstituteFont");
                SaveAttributes(fzDefaultSubstituteFont, table);


                XmlElement jtpParamsAdvanced = GetCurrentChildNode(root, "JTPParams_Advanced");
                table = iniFile.GetSection("JTPParams_Advanced");
                SaveAttributes(jtpParamsAdvanced, table);
                // The mark settings come from a separate section and become child elements of
                // JTPParams_Advanced rather than attributes on it.
                table = iniFile.GetSection("ADVANCED_SubSection");
                SaveOutputMarkListAttributes(jtpParamsAdvanced, table);


                XmlElement jtpParamsAutoNumber = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                table = iniFile.GetSection("JTPParams_AutoNumber");
                SaveAttributes(jtpParamsAutoNumber, table);
                // The number list is a child of JTPParams_AutoNumber whose entries come from the
                // AutoNumber_NumberSet section.
                XmlElement AutoNumberNumberSet = GetChildNode(jtpParamsAutoNumber, "AutoNumber_NumberSet");
                table = iniFile.GetSection("AutoNumber_NumberSet");
                SaveNumberListAttributes(AutoNumberNumberSet, table);

            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Adds one AutoNumber_NumberValue child per INI entry. With no section, a single child
        /// with an empty NumberParams is added. For a section holding NumberParams0=a and
        /// NumberParams1=b, Count is 2, so keys 0 and 1 are read and two children are created in
        /// that order.
        /// </summary>
        protected void SaveNumberListAttributes(XmlElement listNode, Hashtable table)
        {
            XmlElement xmlNode = null;
            // A missing section still yields one empty entry.
            if (table == null)
            {
                xmlNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                xmlNode.SetAttribute("NumberParams", "");
                return;
            }
            // The section must hold only NumberParamsN keys numbered from 0 without gaps, because
            // the loop runs to Count and builds each key from the index.
            for (int i = 0; i < table.Count; i++)
            {
                string str = (string)table[string.Format("NumberParams{0}", i)];
                xmlNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                xmlNode.SetAttribute("NumberParams", str);
            }
        }

        /// <summary>
        /// Produces the INI text for all parameter elements in the order WriteJdf consumes them,
        /// preceded by whatever responseParamList writes for the fixed name list.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
            StringWriter sw = new StringWriter();
            // Called before the try, so its output always leads the text.
            responseRes(sw);
            // Any exception in a step is swallowed: later sections are skipped, and the text
            // written so far is still returned.
            try
            {
                XmlElement JDF = (XmlElement)root.SelectSingleNode("JDF");

                XmlElement jtpParams_BasicSet = GetCurrentChildNode(root, "JTPParams_BasicSet");
                WriteAttributes(sw, jtpParams_BasicSet, "JTPParams_BasicSet");

                XmlElement jtpParams_Rip = GetCurrentChildNode(root, "JTPParams_Rip");
                WriteAttributes(sw, jtpParams_Rip, "JTPParams_Rip");

                XmlElement jtpParams_ColorCorrection = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                WriteAttributes(sw, jtpParams_ColorCorrection, "JTPParams_ColorCorrection");

                XmlElement jtpParams_Image = GetCurrentChildNode(root, "JTPParams_Image");
                WriteAttributes(sw, jtpParams_Image, "JTPParams_Image");

                // Takes the last FontParams, as WriteJdf does.
                XmlNodeList fontParamsList = resPool.SelectNodes("FontParams");
                XmlElement fontParams = (XmlElement)fontParamsList.Item(fontParamsList.Count - 1);
                WriteAttributes(sw, fontParams, "FontParams");
                XmlElement fzDefaultSubstituteFont = (XmlElement)fontParams.SelectSingleNode("FZ_DefaultSubstituteFont");
                WriteAttributes(sw, fzDefaultSubstituteFont, "FZ_DefaultSubstituteFont");


                XmlElement jtpParamsAdvanced = GetCurrentChildNode(root, "JTPParams_Advanced");
                WriteAttributes(sw, jtpParamsAdvanced, "JTPParams_Advanced");
                writeOutputMarkListAttributes(sw, jtpParamsAdvanced);

                XmlElement jtpParamsAutoNumber = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                WriteAttributes(sw, jtpParamsAutoNumber, "JTPParams_AutoNumber");
                XmlElement AutoNumberNumberSet = (XmlElement)jtpParamsAutoNumber.SelectSingleNode("AutoNumber_NumberSet");
                writeNumberListAttributes(sw, AutoNumberNumberSet);
            }
            catch
            {
            }
            finally
            {
                sw.Close();
            }
            return sw.ToString();
        }

        /// <summary>
        /// Hands a fixed, ordered list of 23 parameter names to responseParamList; the list is
        /// rebuilt on every call.
        /// </summary>
        private void responseRes(TextWriter writer)
        {
            ArrayList list = new ArrayList();
            list.Add("InputTray");
            list.Add("OutputTray");
            list.Add("PrintSize");
            list.Add("Duplex");
            list.Add("Resolution");
            list.Add("DotShape");
            list.Add("ColorMode");
            list.Add("OverPrintMode");
            list.Add("ShadingQuality");
            list.Add("FormParam");
            list.Add("ColorIntent");
            list.Add("InkAmount");
            list.Add("DeviceFrequency");
            list.Add("NamePolicy");
            list.Add("PaperType");
            list.Add("ServerName");
            list.Add("ColorantOrder");
            list.Add("FrontMarkType");
            list.Add("BackMarkType");
            list.Add("JobOverMarkType");
            list.Add("Priority");
            list.Add("Sep");
            list.Add("ScreenAngle");
            responseParamList(writer, list);
        }

        /// <summary>
        /// Writes the number list as an [AutoNumber_NumberSet] section, the inverse of
        /// SaveNumberListAttributes; nothing is written when the list element is absent.
        /// </summary>
        protected void writeNumberListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                writer.WriteLine("[AutoNumber_NumberSet]");
                int i = 0;
                string line;
                // Each child must be an element, since the loop variable casts every child node;
                // the counter gives keys NumberParams0, NumberParams1 and so on, matching the keys
                // the save side looks up.
                foreach (XmlElement elem in xmlNode.ChildNodes)
                {
                    line = string.Format("NumberParams{0}=", i);
                    line += GetAttrString(elem, "NumberParams=");
                    writer.WriteLine(line);
                    i++;
                }
            }
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }

        /// <summary>
        /// Writes the [ADVANCED_SubSection] section. For each of the three mark children, a missing
        /// child gives Enable=0 and a present one gives Enable=1 followed by its attributes, so the
        /// save side recreates exactly the marks present.
        /// </summary>
        protected void writeOutputMarkListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                WriteLine(writer, "[ADVANCED_SubSection]");
                XmlElement advancedFrontMarkNode = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_FrontMark");
                // A missing front mark is written as disabled only, with no position keys.
                if (advancedFrontMarkNode == null)
                {
                    WriteLine(writer, "ADVANCED_FrontEnable=0");
                }
                else
                {
                    WriteLine(writer, "ADVANCED_FrontEnable=1");
                    WriteLine(writer, "ADVANCED_FrontMarkType=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontMarkType"));
                    WriteLine(writer, "ADVANCED_FrontLocat=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontLocat"));
                    WriteLine(writer, "ADVANCED_FrontX=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontX"));
                    WriteLine(writer, "ADVANCED_FrontY=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontY"));
                    WriteLine(writer, "ADVANCED_FrontWidth=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontWidth"));
                    WriteLine(writer, "ADVANCED_FrontHeight=" + advancedFrontMarkNode.GetAttribute("ADVANCED_FrontHeight"));
                }

                XmlElement advancedBackMarkNode = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_BackMark");
                if (advancedBackMarkNode == null)
                {
                    WriteLine(writer, "ADVANCED_BackEnable=0");
                }
                else
                {
                    WriteLine(writer, "ADVANCED_BackEnable=1");
                    WriteLine(writer, "ADVANCED_BackLocat=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackLocat"));
                    WriteLine(writer, "ADVANCED_BackX=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackX"));
                    WriteLine(writer, "ADVANCED_BackY=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackY"));
                    WriteLine(writer, "ADVANCED_BackWidth=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackWidth"));
                    WriteLine(writer, "ADVANCED_BackHeight=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackHeight"));
                    WriteLine(writer, "ADVANCED_BackMarkType=" + advancedBackMarkNode.GetAttribute("ADVANCED_BackMarkType"));
                }

                XmlElement advancedJobOverMarkNode = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_JobOverMark");
                if (advancedJobOverMarkNode == null)
                {
                    WriteLine(writer, "ADVANCED_JobOverEnable=0");
                }
                else
                {
                    WriteLine(writer, "ADVANCED_JobOverEnable=1");
                    WriteLine(writer, "ADVANCED_JobOverBlankPageEnable=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverBlankPageEnable"));
                    WriteLine(writer, "ADVANCED_JobOverLocat=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverLocat"));
                    WriteLine(writer, "ADVANCED_JobOverX=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverX"));
                    WriteLine(writer, "ADVANCED_JobOverY=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverY"));
                    WriteLine(writer, "ADVANCED_JobOverWidth=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverWidth"));
                    WriteLine(writer, "ADVANCED_JobOverHeight=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverHeight"));
                    WriteLine(writer, "ADVANCED_JobOverMarkType=" + advancedJobOverMarkNode.GetAttribute("ADVANCED_JobOverMarkType"));
                }
            }
        }
        /// <summary>
        /// Creates a mark child under the advanced element for each Enable key equal to "1",
        /// copying its location, position, size and type; any other value creates nothing for that
        /// mark.
        /// </summary>
        protected void SaveOutputMarkListAttributes(XmlElement parentNode, Hashtable table)
        {
            XmlElement xmlNode = null;
            if (table != null)
            {
                // When the table is present it must hold all three Enable keys, because Equals is
                // called on each looked-up value.
                string front = (string)table["ADVANCED_FrontEnable"];
                if (front.Equals("1"))
                {
                    xmlNode = CreateChildNode(parentNode, "ADVANCED_FrontMark");
                    string locat = (string)table["ADVANCED_FrontLocat"];
                    string x = (string)table["ADVANCED_FrontX"];
                    string y = (string)table["ADVANCED_FrontY"];
                    string width = (string)table["ADVANCED_FrontWidth"];
                    string height = (string)table["ADVANCED_FrontHeight"];
                    string markType = (string)table["ADVANCED_FrontMarkType"];

                    xmlNode.SetAttribute("ADVANCED_FrontLocat", locat);
                    xmlNode.SetAttribute("ADVANCED_FrontX", x);
                    xmlNode.SetAttribute("ADVANCED_FrontY", y);
                    xmlNode.SetAttribute("ADVANCED_FrontWidth", width);
                    xmlNode.SetAttribute("ADVANCED_FrontHeight", height);
                    xmlNode.SetAttribute("ADVANCED_FrontMarkType", markType);
                }

                string back = (string)table["ADVANCED_BackEnable"];
                if (back.Equals("1"))
                {
                    xmlNode = CreateChildNode(parentNode, "ADVANCED_BackMark");
                    string locat = (string)table["ADVANCED_BackLocat"];
                    string x = (string)table["ADVANCED_BackX"];
                    string y = (string)table["ADVANCED_BackY"];
                    string width = (string)table["ADVANCED_BackWidth"];
                    string height = (string)table["ADVANCED_BackHeight"];
                    string markType = (string)table["ADVANCED_BackMarkType"];

                    xmlNode.SetAttribute("ADVANCED_BackLocat", locat);
                    xmlNode.SetAttribute("ADVANCED_BackX", x);
                    xmlNode.SetAttribute("ADVANCED_BackY", y);
                    xmlNode.SetAttribute("ADVANCED_BackWidth", width);
                    xmlNode.SetAttribute("ADVANCED_BackHeight", height);
                    xmlNode.SetAttribute("ADVANCED_BackMarkType", markType);
                }

                // The job-over mark also carries a blank-page setting that the front and back
                // marks lack.
                string jobOver = (string)table["ADVANCED_JobOverEnable"];
                if (jobOver.Equals("1"))
                {
                    XmlElement jobOvreMarkNode = CreateChildNode(parentNode, "ADVANCED_JobOverMark");
                    string blankPageEnable = (string)table["ADVANCED_JobOverBlankPageEnable"];
                    string locat = (string)table["ADVANCED_JobOverLocat"];
                    string x = (string)table["ADVANCED_JobOverX"];
                    string y = (string)table["ADVANCED_JobOverY"];
                    string width = (string)table["ADVANCED_JobOverWidth"];
                    string height = (string)table["ADVANCED_JobOverHeight"];
                    string markType = (string)table["ADVANCED_JobOverMarkType"];

                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverBlankPageEnable", blankPageEnable);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverLocat", locat);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverX", x);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverY", y);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverWidth", width);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverHeight", height);
                    jobOvreMarkNode.SetAttribute("ADVANCED_JobOverMarkType", markType);
                }
            }
        }
    }

    /// <summary>
    /// L1400激光印刷机文档解析对象
    /// </summary>
    [ElecrocExtension]
    public class L1400Jdf : P5200Jdf
    {
        /// <summary>
        /// Maps a position in the device level list to its colour attribute: 0 cyan, 1 magenta, 2
        /// yellow, 3 black.
        /// </summary>
        static Dictionary<int, string> dict;
        /// <summary>
        /// Fills the map once, before the class is first used.
        /// </summary>
        static L1400Jdf()
        {
            dict = new Dictionary<int, string>();
            dict.Add(0, "IMAGE_CyanDeviceLevelList");
            dict.Add(1, "IMAGE_MagentaDeviceLevelList");
            dict.Add(2, "IMAGE_YellowDeviceLevelList");
            dict.Add(3, "IMAGE_BlackDeviceLevelList");
        }
        /// <summary>
        /// Registers the laser printer handler under key 174; all ticket building and INI
        /// conversion are inherited from P5200Jdf.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                IKeyedPackager<int, JdfWrapper> packager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (packager == null) return false;
                packager.Register(174, new L1400Jdf());
                return true;
            });
        }
        /// <summary>
        /// Prepares the input as the base class does, then replaces the combined
        /// IMAGE_DeviceLevelList on JTPParams_Image with one attribute per colour and removes the
        /// combined one.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfXml = new JdfXML(root);
            OutputJdf.PrepareInput(jdfXml, res, true);

            XmlElement imageElement = (XmlElement)jdfXml.ResourcePool.SelectSingleNode("JTPParams_Image");
            string colorModel = imageElement.GetAttribute("IMAGE_ColorModel");
            // GetAttribute returns an empty string for a missing attribute, so only an explicit
            // "0" selects the monochrome path.
            bool isColor = colorModel == null || colorModel != "0";
            string seps = imageElement.GetAttribute("IMAGE_DeviceLevelList");
            // For a list such as "p;q;r;s;", Split gives five pieces, the last one empty.
            string[] seps2 = seps.Split(';');
            processColorSepOrder(imageElement, seps2, isColor);
            // Removed only after the per-colour attributes are set, because they are derived from
            // it.
            imageElement.RemoveAttribute("IMAGE_DeviceLevelList");
        }

        /// <summary>
        /// Each piece has its first two characters and its last character stripped before being
        /// stored. For example, "abcdef" (length 6) gives Substring(2, 3) = "cde".
        /// </summary>
        private void processColorSepOrder(XmlElement imageElement, string[] seps, bool isColor)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            if (isColor)
            {
                // The loop stops one short of the last piece, so "p;q;r;s;" maps its four
                // non-empty pieces to keys 0 to 3. The map has only those four keys, so the loop
                // can handle at most five pieces.
                for (int i = 0; i < seps.Length-1; i++)
                {
                    imageElement.SetAttribute(dict[i], seps[i].Substring(2, seps[i].Length - 3));
                }
            }
            else
            {
                // In monochrome mode only the fourth piece, the black entry, is kept, so the list
                // needs at least four pieces.
                imageElement.SetAttribute("IMAGE_BlackDeviceLevelList", seps[3].Substring(2, seps[3].Length - 3));
            }
        }
    }
}
