/*
 * Builds, reads and writes the JDF parameter set for OCE four-colour print jobs, registered under
 * the PDF, TIF and XML print application keys. CreateMinimal lays down nine parameter nodes, and
 * ReadJdf and WriteJdf later find those nodes by the same names. ReadJdf turns the nodes into
 * INI-style text, starting with the parameter name list from responseRes. WriteJdf parses such
 * text back and stores each section onto the matching node. Covers, output marks and auto numbers
 * are nested lists: the write* helpers flatten them into the Konica_SubCovers, ADVANCED_SubSection
 * and AutoNumber_NumberSet sections, and the Save* helpers rebuild them as child elements.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using System.Collections.Generic;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 四色OCE打印JDF
    /// </summary>
    [ElecrocExtension]
    public class OceJdf : JdfWrapper
    {
        /// <summary>
        /// The delegate handed to ExtPoint.InitCall looks up the integer-keyed JdfWrapper packager
        /// in the hub. When the hub has none, it returns false without registering anything.
        /// </summary>
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate
            {
                IKeyedPackager<int, JdfWrapper> s = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (s == null) return false;
                // Each of the three print application keys gets its own OceJdf instance, so PDF,
                // TIF and XML print jobs all share this JDF layout.
                s.Register((int)JdfWrapper.APP_NAME.OcePdfPrintJdf, new OceJdf());
                s.Register((int)JdfWrapper.APP_NAME.OceTifPrintJdf, new OceJdf());
                s.Register((int)JdfWrapper.APP_NAME.OceXmlPrintJdf, new OceJdf());
                return true;
            });
        }


     
        /// <summary>
        /// 创建最小JDF文档
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            // Starts from the base minimal JDF and adds one Combined node plus nine parameter
            // nodes linked Link101 to Link109, each tagged with CombinedProcessType Ripping.
            // ReadJdf and WriteJdf look up these same name strings, so renaming a node means
            // changing it in all three methods.
            XmlElement root = LoadJDFMinimal();

            JdfXML jdf = new JdfXML(root);
            XmlElement node = jdf.CreateJDFNode();
            node.SetAttribute("ID", "JTP7");
            node.SetAttribute("Type", "Combined");
            // CreateParamNode returns the new node so the next line can tag it; the same variable
            // is reused for all nine nodes.
            XmlElement parameter = jdf.CreateParamNode("JTPParams_BasicSet", "Link101");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_Rip", "Link102");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_Image", "Link103");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("Konica_Covers", "Link104");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_Advanced", "Link105");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_AutoNumber", "Link106");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_ColorCorrection", "Link107");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_LayoutPlan", "Link108");
            parameter.SetAttribute("CombinedProcessType", "Ripping");
            parameter = jdf.CreateParamNode("JTPParams_DeviceSelect", "Link109");
            parameter.SetAttribute("CombinedProcessType", "Ripping");

            return root;
        }

        /// <summary>
        /// 为提交流程配置JDF
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            // Input preparation is handed to OutputJdf.PrepareInput with the wrapped root, the job
            // resources and the flag true; no parameter node is touched here.
            JdfXML jdf = new JdfXML(root);

            OutputJdf.PrepareInput(jdf, res,true);

        }

        /// <summary>
        /// 提供给OCE四色机的发纸类JDF信息
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
           
            

            // All output collects in this in-memory writer, which is closed in the finally block
            // whether or not a lookup throws.
            StringWriter writer = new StringWriter();
            // responseRes runs first, so the parameter name list comes before every section in the
            // returned text.
            responseRes(writer);

            try
            {

                XmlElement jdf_ = (XmlElement)root.SelectSingleNode("JDF");

                //JTPParams_BasicSet节点
                XmlElement xml_Basic = GetCurrentChildNode(root, "JTPParams_BasicSet");
                // Each three-argument WriteAttributes call gets the same name that WriteJdf later
                // passes to GetSection for that node, which keeps the text readable back into the
                // JDF.
                WriteAttributes(writer, xml_Basic, "JTPParams_BasicSet");

                //JTPParams_Rip节点
                XmlElement xml_JTPParams_Rip = GetCurrentChildNode(root, "JTPParams_Rip");
                WriteAttributes(writer, xml_JTPParams_Rip, "JTPParams_Rip");

                //JTPParams_Image节点
                XmlElement xml_JTPParams_Image = GetCurrentChildNode(root, "JTPParams_Image");
                WriteAttributes(writer, xml_JTPParams_Image, "JTPParams_Image");

                //“Konica_Covers”节点
                XmlElement xml_Konica_Covers = GetCurrentChildNode(root, "Konica_Covers");
                WriteAttributes(writer, xml_Konica_Covers, "Konica_Covers");
                // Cover children are written as a separate Konica_SubCovers section right after
                // the covers section; SaveCoverListAttributes reads that section back.
                writeCoverListAttributes(writer, xml_Konica_Covers);

                //JTPParams_Advanced节点
                XmlElement xml_JTPParams_Advanced = GetCurrentChildNode(root, "JTPParams_Advanced");
                WriteAttributes(writer, xml_JTPParams_Advanced, "JTPParams_Advanced");
                // Front and back output marks follow as the ADVANCED_SubSection section, which
                // SaveOutputMarkListAttributes reads back.
                writeOutputMarkListAttributes(writer, xml_JTPParams_Advanced);

                //JTPParams_AutoNumber节点
                XmlElement xml_JTPParams_AutoNumber = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                WriteAttributes(writer, xml_JTPParams_AutoNumber, "JTPParams_AutoNumber");
                // The auto-number values sit one level deeper, under AutoNumber_NumberSet inside
                // the auto-number node, and are written as their own numbered section.
                XmlElement xml_NumberList = (XmlElement)xml_JTPParams_AutoNumber.SelectSingleNode("AutoNumber_NumberSet");
                writeNumberListAttributes(writer, xml_NumberList);

                //JTPParams_ColorCorrection节点
                XmlElement xml_JTPParams_ColorCorrection = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                WriteAttributes(writer, xml_JTPParams_ColorCorrection, "JTPParams_ColorCorrection");

                //JTPParams_LayoutPlan节点
                XmlElement xml_JTPParams_LayoutPlan = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                WriteAttributes(writer, xml_JTPParams_LayoutPlan, "JTPParams_LayoutPlan");

                //JTPParams_DeviceSelect节点
                XmlElement xml_JTPParams_DeviceSelect = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                WriteAttributes(writer, xml_JTPParams_DeviceSelect, "JTPParams_DeviceSelect");
            }
            finally
            {
                writer.Close();
            }
            // ToString still returns the collected text after Close, because a StringWriter keeps
            // its buffer.
            return writer.ToString();

        }

        /// <summary>
        /// 将OCE四色机（后处理入口）发纸类的JDF信息，
        /// 回写到JDF里
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            
            // param is INI-style text in the layout ReadJdf produces; INIFileAccessor parses it
            // from this reader into named sections.
            StringReader sr = new StringReader(param);
            INIFileAccessor file = new INIFileAccessor(sr);
         
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");

                Hashtable table = null;
                //JDF
                XmlElement xml_JDF = GetChildNode(root, "JDF");
                table = file.GetSection("JDF");

                //保存实时数据到JDF文件

                //JTPParams_BasicSet节点
                XmlElement xml_Basic = GetCurrentChildNode(root, "JTPParams_BasicSet");
                // Each node is paired with the section of the same name and both go to
                // SaveAttributes, so these section names must match the headers ReadJdf writes.
                table = file.GetSection("JTPParams_BasicSet");
                SaveAttributes(xml_Basic, table);

                //JTPParams_Rip节点
                XmlElement xml_JTPParams_Rip = GetCurrentChildNode(root, "JTPParams_Rip");
                table = file.GetSection("JTPParams_Rip");
                SaveAttributes(xml_JTPParams_Rip, table);

                //JTPParams_Image节点
                XmlElement xml_JTPParams_Image = GetCurrentChildNode(root, "JTPParams_Image");
                table = file.GetSection("JTPParams_Image");
                SaveAttributes(xml_JTPParams_Image, table);

                //“Konica_Covers”节点
                XmlElement xml_Konica_Covers = GetCurrentChildNode(root, "Konica_Covers");
                table = file.GetSection("Konica_Covers");
                SaveAttributes(xml_Konica_Covers, table);
                // Konica_SubCovers carries the front, back and insert cover settings, which
                // SaveCoverListAttributes turns into children of the covers node.
                table = file.GetSection("Konica_SubCovers");
                SaveCoverListAttributes(xml_Konica_Covers, table);

                //JTPParams_Advanced节点
                XmlElement xml_JTPParams_Advanced = GetCurrentChildNode(root, "JTPParams_Advanced");
                table = file.GetSection("JTPParams_Advanced");
                SaveAttributes(xml_JTPParams_Advanced, table);
                // ADVANCED_SubSection holds the front and back mark settings for
                // SaveOutputMarkListAttributes.
                table = file.GetSection("ADVANCED_SubSection");
                SaveOutputMarkListAttributes(xml_JTPParams_Advanced, table);

                //JTPParams_AutoNumber节点
                XmlElement xml_JTPParams_AutoNumber = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                table = file.GetSection("JTPParams_AutoNumber");
                SaveAttributes(xml_JTPParams_AutoNumber, table);
                // The number set node is looked up under the auto-number node, not under root,
                // which is where ReadJdf reads it from.
                XmlElement xml_NumberList = GetChildNode(xml_JTPParams_AutoNumber, "AutoNumber_NumberSet");
                table = file.GetSection("AutoNumber_NumberSet");
                SaveNumberListAttributes(xml_NumberList, table);

                //JTPParams_ColorCorrection节点
                XmlElement xml_JTPParams_ColorCorrection = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                table = file.GetSection("JTPParams_ColorCorrection");
                SaveAttributes(xml_JTPParams_ColorCorrection, table);

                //JTPParams_LayoutPlan节点
                XmlElement xml_JTPParams_LayoutPlan = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                table = file.GetSection("JTPParams_LayoutPlan");
                SaveAttributes(xml_JTPParams_LayoutPlan, table);

                //JTPParams_DeviceSelect节点
                XmlElement xml_JTPParams_DeviceSelect = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                table = file.GetSection("JTPParams_DeviceSelect");
                SaveAttributes(xml_JTPParams_DeviceSelect, table);
            }
            finally
            {
                // The reader is closed even when parsing or saving throws; the exception still
                // reaches the caller.
                sr.Close();
            }
        }

        /// <summary>
        /// Empty body; calling it leaves the JDF unchanged.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {

        }

        private void responseRes(StringWriter writer)
        {
            // Names of the twenty parameters that responseParamList writes ahead of all sections,
            // passed on in this order.
            ArrayList list = new ArrayList();
            list.Add("InputTray");
            list.Add("OutputTray");
            list.Add("Duplex");
            list.Add("Staple");
            list.Add("Resolution");
            list.Add("ColorMode");
            list.Add("DeviceFrequency");
            list.Add("DotShape");
            list.Add("OverPrintMode");
            list.Add("ShadingQuality");
            list.Add("NamePolicy");
            list.Add("ColorIntent");
            list.Add("PaperType");
            list.Add("PrintType");
            list.Add("PrintMode");
            list.Add("Punch");
            list.Add("FoldStitch");
            list.Add("FrontMarkType");
            list.Add("BackMarkType");
            list.Add("Finisher");
            responseParamList(writer, list);
        }
        /// <summary>
        /// Rebuilds cover children of the covers node from the Konica_SubCovers section. A null
        /// table leaves the node unchanged.
        /// </summary>
        protected void SaveCoverListAttributes(XmlElement parentNode, Hashtable table)
        {

            XmlElement childNode = null;

            if (table != null)
            {
                // Only an enable value of exactly "1" adds a Konica_FrontCover child carrying the
                // front paper and print types; any other value adds nothing.
                // writeCoverListAttributes always writes this key as 0 or 1.
                string FrontCoverEnable = (string)table["Konica_FrontCoverEnable"];
                if (FrontCoverEnable.Equals("1"))
                {
                    childNode = CreateChildNode(parentNode, "Konica_FrontCover");
                    string Konica_FrontPaperType = (string)table["Konica_FrontPaperType"];
                    string Konica_FrontPrintType = (string)table["Konica_FrontPrintType"];

                    childNode.SetAttribute("Konica_FrontPaperType", Konica_FrontPaperType);
                    childNode.SetAttribute("Konica_FrontPrintType", Konica_FrontPrintType);
                }

                string BackCoverEnable = (string)table["Konica_BackCoverEnable"];
                if (BackCoverEnable.Equals("1"))
                {
                    childNode = CreateChildNode(parentNode, "Konica_BackCover");
                    string Konica_BackPaperType = (string)table["Konica_BackPaperType"];
                    string Konica_BackPrintType = (string)table["Konica_BackPrintType"];

                    childNode.SetAttribute("Konica_BackPaperType", Konica_BackPaperType);
                    childNode.SetAttribute("Konica_BackPrintType", Konica_BackPrintType);
                }
                // A missing insert key ends the method once the front and back covers are done,
                // and an empty value adds no insert element.
                string Konica_InsertsCover = (string)table["Konica_InsertsCover"];
                if (Konica_InsertsCover == null)
                {
                    return;
                }
                if (Konica_InsertsCover != "")
                {

                    // Inserts are separated by form feeds, and each insert holds pages, paper type
                    // and print type separated by semicolons. For example, "1-2;A;B\f5;C;D" yields
                    // two Konica_Inserts children under one new Konica_InsertsCover element.
                    string[] InsertCovers = Konica_InsertsCover.Split(new Char[] { '\f' });

                    XmlElement node = CreateChildNode(parentNode, "Konica_InsertsCover");

                    foreach (string CoverInfo in InsertCovers)
                    {
                        // Konica_InsertsPages;Konica_InsertsPaperType;Konica_InsertsPrintType
                        string[] Cover = CoverInfo.Split(new Char[] { ';' });

                        XmlElement item = CreateChildNode(node, "Konica_Inserts");

                        item.SetAttribute("Konica_InsertsPages", Cover[0]);
                        item.SetAttribute("Konica_InsertsPaperType", Cover[1]);
                        item.SetAttribute("Konica_InsertsPrintType", Cover[2]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Konica_SubCovers section. Each enable flag is 1 when the matching cover child
        /// exists and 0 otherwise, and the type keys follow only for enabled covers. A null node
        /// writes nothing.
        /// </summary>
        protected void writeCoverListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                WriteLine(writer, "[Konica_SubCovers]");
                XmlElement FrontCover = (XmlElement)xmlNode.SelectSingleNode("Konica_FrontCover");
                if (FrontCover == null)
                {
                    WriteLine(writer, "Konica_FrontCoverEnable=0");
                }
                else
                {
                    WriteLine(writer, "Konica_FrontCoverEnable=1");
                    WriteLine(writer, "Konica_FrontPaperType=" + FrontCover.GetAttribute("Konica_FrontPaperType"));
                    WriteLine(writer, "Konica_FrontPrintType=" + FrontCover.GetAttribute("Konica_FrontPrintType"));
                }
                XmlElement BackCover = (XmlElement)xmlNode.SelectSingleNode("Konica_BackCover");
                if (BackCover == null)
                {
                    WriteLine(writer, "Konica_BackCoverEnable=0");

                }
                else
                {
                    WriteLine(writer, "Konica_BackCoverEnable=1");
                    WriteLine(writer, "Konica_BackPaperType=" + BackCover.GetAttribute("Konica_BackPaperType"));
                    WriteLine(writer, "Konica_BackPrintType=" + BackCover.GetAttribute("Konica_BackPrintType"));
                }

                // The insert key appears only when a Konica_InsertsCover child exists. Each
                // Konica_Inserts becomes pages;paper;print followed by a form feed, so two inserts
                // give "Konica_InsertsCover=1-2;A;B\f5;C;D\f".
                XmlElement InsertsCover = (XmlElement)xmlNode.SelectSingleNode("Konica_InsertsCover");
                if (InsertsCover != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Konica_InsertsCover=");

                    XmlNodeList list = InsertsCover.SelectNodes("Konica_Inserts");

                    foreach (XmlElement item in list)
                    {
                        sb.Append(item.GetAttribute("Konica_InsertsPages")).Append(";");
                        sb.Append(item.GetAttribute("Konica_InsertsPaperType")).Append(";");
                        sb.Append(item.GetAttribute("Konica_InsertsPrintType"));
                        sb.Append("\f");
                    }
                    WriteLine(writer, sb.ToString());
                }
            }
        }
        /// <summary>
        /// Adds AutoNumber_NumberValue children from the AutoNumber_NumberSet section. With no
        /// section, one child with an empty NumberParams is added.
        /// </summary>
        protected void SaveNumberListAttributes(XmlElement listNode, Hashtable table)
        {
            XmlElement childNode = null;

            if (table == null)
            {
               
                childNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                childNode.SetAttribute("NumberParams", "");
            }
            else
            {
                // Keys are read as NumberParams0 up to NumberParams(Count-1), the names
                // writeNumberListAttributes produces. A section with three entries gives three
                // children, read from NumberParams0, NumberParams1 and NumberParams2 in that
                // order.
                for (int i = 0; i < table.Count; i++)
                {
                        string value = (string)table[string.Format("NumberParams{0}", i)];
                   
                        childNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                        childNode.SetAttribute("NumberParams", value);
                   
                }
            }
        }
        /// <summary>
        /// Numbers every child of the number set from 0, so the first child becomes NumberParams0
        /// and the counter rises once per child. A null node writes no section.
        /// </summary>
        protected void writeNumberListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                WriteLine(writer, "[AutoNumber_NumberSet]");
                int i = 0;
                foreach (XmlElement elem in xmlNode.ChildNodes)
                {

                    string line = string.Format("NumberParams{0}=", i);
                    line += GetAttrString(elem, "NumberParams=");
                    WriteLine(writer, line);
                    i++;
                }
            }
        }

        /// <summary>
        /// Adds ADVANCED_FrontMark and ADVANCED_BackMark children from the ADVANCED_SubSection
        /// section, each only when its enable flag is exactly "1". A null table adds nothing.
        /// </summary>
        protected void SaveOutputMarkListAttributes(XmlElement parentNode, Hashtable table)
        {

            XmlElement childNode = null;

            if (table != null)
            {
                // Five settings per mark (location, width, height, distance and mark type) are
                // copied as attributes under the same key names, so writeOutputMarkListAttributes
                // can write them back unchanged.
                string FrontEnable = (string)table["ADVANCED_FrontEnable"];
                if (FrontEnable.Equals("1"))
                {
                    childNode = CreateChildNode(parentNode, "ADVANCED_FrontMark");

                    string ADVANCED_FrontLocat = (string)table["ADVANCED_FrontLocat"];
                    string ADVANCED_FrontWidth = (string)table["ADVANCED_FrontWidth"];
                    string ADVANCED_FrontHeight = (string)table["ADVANCED_FrontHeight"];
                    string ADVANCED_FrontDistance = (string)table["ADVANCED_FrontDistance"];
                    string ADVANCED_FrontMarkType = (string)table["ADVANCED_FrontMarkType"];

                    childNode.SetAttribute("ADVANCED_FrontLocat", ADVANCED_FrontLocat);
                    childNode.SetAttribute("ADVANCED_FrontWidth", ADVANCED_FrontWidth);
                    childNode.SetAttribute("ADVANCED_FrontHeight", ADVANCED_FrontHeight);
                    childNode.SetAttribute("ADVANCED_FrontDistance", ADVANCED_FrontDistance);
                    childNode.SetAttribute("ADVANCED_FrontMarkType", ADVANCED_FrontMarkType);
                }

                string BackEnable = (string)table["ADVANCED_BackEnable"];
                if (BackEnable.Equals("1"))
                {
                    XmlElement child = CreateChildNode(parentNode, "ADVANCED_BackMark");

                    string ADVANCED_BackLocat = (string)table["ADVANCED_BackLocat"];
                    string ADVANCED_BackWidth = (string)table["ADVANCED_BackWidth"];
                    string ADVANCED_BackHeight = (string)table["ADVANCED_BackHeight"];
                    string ADVANCED_BackDistance = (string)table["ADVANCED_BackDistance"];
                    string ADVANCED_BackMarkType = (string)table["ADVANCED_BackMarkType"];

                    child.SetAttribute("ADVANCED_BackLocat", ADVANCED_BackLocat);
                    child.SetAttribute("ADVANCED_BackWidth", ADVANCED_BackWidth);
                    child.SetAttribute("ADVANCED_BackHeight", ADVANCED_BackHeight);
                    child.SetAttribute("ADVANCED_BackDistance", ADVANCED_BackDistance);
                    child.SetAttribute("ADVANCED_BackMarkType", ADVANCED_BackMarkType);
                }
            }
        }

        /// <summary>
        /// Writes the ADVANCED_SubSection section. Each mark's enable flag is 1 when its child
        /// exists and 0 otherwise, and its five attributes follow only when enabled. A null node
        /// writes nothing.
        /// </summary>
        protected void writeOutputMarkListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                WriteLine(writer, "[ADVANCED_SubSection]");

                XmlElement FrontMark = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_FrontMark");
                if (FrontMark == null)
                {
                    WriteLine(writer, "ADVANCED_FrontEnable=0");
                }
                else
                {
                    WriteLine(writer, "ADVANCED_FrontEnable=1");
                    WriteLine(writer, "ADVANCED_FrontLocat=" + FrontMark.GetAttribute("ADVANCED_FrontLocat"));
                    WriteLine(writer, "ADVANCED_FrontWidth=" + FrontMark.GetAttribute("ADVANCED_FrontWidth"));
                    WriteLine(writer, "ADVANCED_FrontHeight=" + FrontMark.GetAttribute("ADVANCED_FrontHeight"));
                    WriteLine(writer, "ADVANCED_FrontDistance=" + FrontMark.GetAttribute("ADVANCED_FrontDistance"));
                    WriteLine(writer, "ADVANCED_FrontMarkType=" + FrontMark.GetAttribute("ADVANCED_FrontMarkType"));
                }
                XmlElement BackMark = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_BackMark");
                if (BackMark == null)
                {
                    WriteLine(writer, "ADVANCED_BackEnable=0");
                }
                else
                {
                    WriteLine(writer, "ADVANCED_BackEnable=1");
                    WriteLine(writer, "ADVANCED_BackLocat=" + BackMark.GetAttribute("ADVANCED_BackLocat"));
                    WriteLine(writer, "ADVANCED_BackWidth=" + BackMark.GetAttribute("ADVANCED_BackWidth"));
                    WriteLine(writer, "ADVANCED_BackHeight=" + BackMark.GetAttribute("ADVANCED_BackHeight"));
                    WriteLine(writer, "ADVANCED_BackDistance=" + BackMark.GetAttribute("ADVANCED_BackDistance"));
                    WriteLine(writer, "ADVANCED_BackMarkType=" + BackMark.GetAttribute("ADVANCED_BackMarkType"));
                }
            }
        }



    }
}
