/*
 * Base for device wrappers that move a combined ripping job between a JDF XML tree and INI-style
 * text. CreateMinimal builds a tree holding nine parameter elements, ReadJdf writes them out as
 * text, and WriteJdf parses that text and stores each section back onto the element of the same
 * name, so both walk the elements in the same order. Covers and auto-number lists are child
 * elements rather than attributes, so paired helpers flatten them into extra sections on read and
 * rebuild the children on write.
 */
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Beldevo.Brabetra.Jdf {

    /// <summary>
    /// Abstract, so it is never registered itself; a concrete subclass such as K650Jdf registers
    /// and inherits this job layout.
    /// </summary>
    public abstract class DeviceJdf : JdfWrapper {
        /// <summary>
        /// Builds the empty job: one JDF node with a fixed ID and Type Combined, then nine
        /// parameter elements linked as Link101 to Link109, each tagged CombinedProcessType
        /// Ripping. ReadJdf and WriteJdf look up these same element names, so an element added here
        /// needs matching steps in both.
        /// </summary>
        public override XmlElement CreateMinimal() {
            XmlElement minimal = LoadJDFMinimal();
            JdfXML xml = new JdfXML(minimal);
            XmlElement jdfNode = xml.CreateJDFNode();
            jdfNode.SetAttribute("ID", "JTP7");
            jdfNode.SetAttribute("Type", "Combined");
            XmlElement setNode, item;
            setNode = xml.CreateParamNode("JTPParams_BasicSet", "Link101");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_Rip", "Link102");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_Image", "Link103");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("Konica_Covers", "Link104");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_Advanced", "Link105");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_AutoNumber", "Link106");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_ColorCorrection", "Link107");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_LayoutPlan", "Link108");
            setNode.SetAttribute("CombinedProcessType", "Ripping");
            setNode = xml.CreateParamNode("JTPParams_DeviceSelect", "Link109");
            setNode.SetAttribute("CombinedProcessType", "Ripping");

            return minimal;
        }
        /// <summary>
        /// Hands input preparation to OutputJdf.PrepareInput on a JdfXML view of the same root,
        /// passing the resources through with a true flag.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<Stock.IResource> res) {
            JdfXML xml = new JdfXML(root);
            OutputJdf.PrepareInput(xml, res, true);
        }

        /// <summary>
        /// Produces the text WriteJdf accepts: the parameter list from responseRes first, then a
        /// marker line, then one block per parameter element in the order CreateMinimal created
        /// them.
        /// </summary>
        public override string ReadJdf(XmlElement root) {
            XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
            StringWriter writer = new StringWriter();
            responseRes(writer);
            writer.WriteLine("loading params");


            try {
                XmlElement jdfRealm = (XmlElement)root.SelectSingleNode("JDF");

                XmlElement pasic = GetCurrentChildNode(root, "JTPParams_BasicSet");
                WriteAttributes(writer, pasic);

                XmlElement rip = GetCurrentChildNode(root, "JTPParams_Rip");
                WriteAttributes(writer, rip);

                XmlElement image = GetCurrentChildNode(root, "JTPParams_Image");
                WriteAttributes(writer, image);

                XmlElement cover = GetCurrentChildNode(root, "Konica_Covers");
                WriteAttributes(writer, cover);

                // The covers element also gets a separate sub-covers section for its front, back
                // and insert children, which WriteJdf reads back through SaveCoverListAttributes.
                writeCoverListAttributes(writer, cover);

                XmlElement advanced = GetCurrentChildNode(root, "JTPParams_Advanced");
                WriteAttributes(writer, advanced);

                XmlElement auto = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                WriteAttributes(writer, auto);

                // Here the number set is looked up from the root with GetCurrentChildNode, while
                // WriteJdf takes it from under the auto-number element with GetChildNode.
                XmlElement autoNumber = GetCurrentChildNode(root, "AutoNumber_NumberSet");
                writeNumberListAttributes(writer, autoNumber);

                XmlElement color = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                WriteAttributes(writer, color);

                XmlElement layout = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                WriteAttributes(writer, layout);

                XmlElement device = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                WriteAttributes(writer, device);

            } finally {
                writer.Close();
            }

            // StringWriter still returns its accumulated text from ToString after Close, so the
            // result is read after the finally block.
            return writer.ToString();
        }
        public override void ResolveExtLink(XmlElement root, string JobPath) {
        }

        /// <summary>
        /// Parses param as INI text and copies each section onto the element of the same name, in
        /// ReadJdf's order; the reader is closed in the finally block even when a lookup or save
        /// throws.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root) {
            StringReader reader = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(reader);

            try {
                XmlElement resPool = base.GetChildNode(root, "ResourcePool");

                Hashtable table = null;
                XmlElement jdfRealm = base.GetChildNode(root, "JDF");


                table = iniFile.GetSection("JDF");

                XmlElement basicSet = base.GetCurrentChildNode(root, "JTPParams_BasicSet");
                table = iniFile.GetSection("JTPParams_BasicSet");
                SaveAttributes(basicSet, table);

                XmlElement rip = base.GetCurrentChildNode(root, "JTPParams_Rip");
                table = iniFile.GetSection("JTPParams_Rip");
                SaveAttributes(rip, table);

                XmlElement image = base.GetCurrentChildNode(root, "JTPParams_Image");
                table = iniFile.GetSection("JTPParams_Image");
                SaveAttributes(image, table);


                XmlElement cover = base.GetCurrentChildNode(root, "Konica_Covers");
                table = iniFile.GetSection("Konica_Covers");
                SaveAttributes(cover, table);

                table = iniFile.GetSection("Konica_SubCovers");
                SaveCoverListAttributes(cover, table);

                XmlElement advanced = base.GetCurrentChildNode(root, "JTPParams_Advanced");
                table = iniFile.GetSection("JTPParams_Advanced");
                SaveAttributes(advanced, table);

                XmlElement auto = base.GetCurrentChildNode(root, "JTPParams_AutoNumber");
                table = iniFile.GetSection("JTPParams_AutoNumber");
                SaveAttributes(auto, table);

                // The number set lives under the auto-number element; its section is rebuilt as
                // one child per numbered key.
                XmlElement autoNumber = base.GetChildNode(auto, "AutoNumber_NumberSet");

                table = iniFile.GetSection("AutoNumber_NumberSet");
                SaveNumberListAttributes(autoNumber, table);

                XmlElement color = base.GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                table = iniFile.GetSection("JTPParams_ColorCorrection");
                SaveAttributes(color, table);

                XmlElement layout = base.GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                table = iniFile.GetSection("JTPParams_LayoutPlan");
                SaveAttributes(layout, table);

                XmlElement device = base.GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                table = iniFile.GetSection("JTPParams_DeviceSelect");
                SaveAttributes(device, table);

            } finally {
                reader.Close();
            }
        }

        /// <summary>
        /// Passes these parameter names, in this order, to base.responseParamList together with the
        /// writer that ReadJdf returns, ahead of the parameter blocks.
        /// </summary>
        private void responseRes(StringWriter writer) {
            ArrayList rscList = new ArrayList();
            rscList.Add("InputTray");
            rscList.Add("OutputTray");
            rscList.Add("Duplex");
            rscList.Add("Staple");
            rscList.Add("Resolution");
            rscList.Add("ColorMode");
            rscList.Add("OverPrintMode");
            rscList.Add("FormParam");
            rscList.Add("ShadingQuality");
            rscList.Add("ColorIntent");
            rscList.Add("PaperType");
            rscList.Add("PrintType");
            base.responseParamList(writer, rscList);
        }
        /// <summary>
        /// Inverse of writeCoverListAttributes: an enable flag of exactly "1" adds a front or back
        /// cover child carrying its paper and print type, and any other non-null value adds none. A
        /// null table adds nothing at all.
        /// </summary>
        protected void SaveCoverListAttributes(XmlElement parentNode, Hashtable table) {
            XmlElement item = null;
            if (table != null) {
                string enable_front = (string)table["Konica_FrontCoverEnable"];
                if (enable_front.Equals("1")) {
                    XmlElement cover_front = base.CreateChildNode(parentNode, "Konica_FrontCover");
                    string causeapaper_front = (string)table["Konica_FrontPaperType"];
                    string causeaprint_front = (string)table["Konica_FrontPrintType"];
                    cover_front.SetAttribute("Konica_FrontPaperType", causeapaper_front);
                    cover_front.SetAttribute("Konica_FrontPrintType", causeaprint_front);
                }

                string enable_back = (string)table["Konica_BackCoverEnable"];
                if (enable_back.Equals("1")) {
                    XmlElement cover_back = base.CreateChildNode(parentNode, "Konica_BackCover");
                    string causeapaper_back = (string)table["Konica_BackPaperType"];
                    string causeaprint_back = (string)table["Konica_BackPrintType"];
                    cover_back.SetAttribute("Konica_BackPaperType", causeapaper_back);
                    cover_back.SetAttribute("Konica_BackPrintType", causeaprint_back);
                }

                // A missing inserts key stops here, and an empty one adds no inserts element.
                string slipsheet = (string)table["Konica_InsertsCover"];
                if (slipsheet == null) {
                    return;
                }
                if (!slipsheet.Equals("")) {
                    // Entries are separated by the form-feed character, code 12, which
                    // writeCoverListAttributes appends after every entry; RemoveEmptyEntries drops
                    // the empty piece after the last one. Each entry is pages;paper type;print
                    // type, so "1-2;A;B" form-feed "5;C;D" yields two insert children, the first
                    // with pages 1-2, paper A and print B.
                    string[] slipsheetsArray = slipsheet.Split(new char[] { (char)(12) }, StringSplitOptions.RemoveEmptyEntries);//split char
                    XmlElement inserts = base.CreateChildNode(parentNode, "Konica_InsertsCover");
                    foreach (string p in slipsheetsArray) {
                        string[] slis = p.Split(';');
                        XmlElement insert = base.CreateChildNode(inserts, "Konica_Inserts");
                        insert.SetAttribute("Konica_InsertsPages", slis[0]);
                        insert.SetAttribute("Konica_InsertsPaperType", slis[1]);
                        insert.SetAttribute("Konica_InsertsPrintType", slis[2]);
                    }
                }
            }

        }
        /// <summary>
        /// Writes the sub-covers section: each cover's enable flag is 1 when its child element
        /// exists and 0 otherwise, and its two attributes follow only when enabled. Nothing is
        /// written when the covers element is null.
        /// </summary>
        protected void writeCoverListAttributes(TextWriter writer, XmlElement xmlNode) {
            if (xmlNode != null) {
                base.WriteLine(writer, "[Konica_SubCovers]");
                XmlElement front = (XmlElement)xmlNode.SelectSingleNode("Konica_FrontCover");
                if (front == null) {
                    base.WriteLine(writer, "Konica_FrontCoverEnable=0");
                } else {
                    base.WriteLine(writer, "Konica_FrontCoverEnable=1");
                    base.WriteLine(writer, "Konica_FrontPaperType=" + front.GetAttribute("Konica_FrontPaperType"));
                    base.WriteLine(writer, "Konica_FrontPrintType=" + front.GetAttribute("Konica_FrontPrintType"));
                }

                XmlElement back = (XmlElement)xmlNode.SelectSingleNode("Konica_BackCover");
                if (back == null) {
                    base.WriteLine(writer, "Konica_BackCoverEnable=0");
                } else {
                    base.WriteLine(writer, "Konica_BackCoverEnable=1");
                    base.WriteLine(writer, "Konica_BackPaperType=" + back.GetAttribute("Konica_BackPaperType"));
                    base.WriteLine(writer, "Konica_BackPrintType=" + back.GetAttribute("Konica_BackPrintType"));
                }


                // All inserts go on one line, each as three ;-joined attributes ended by a form
                // feed; the line is left out when there is no inserts element.
                XmlElement insert = (XmlElement)xmlNode.SelectSingleNode("Konica_InsertsCover");
                if (insert != null) {
                    StringBuilder slipsheetAll = new StringBuilder();
                    slipsheetAll.Append("Konica_InsertsCover=");
                    XmlNodeList insertNodeList = insert.SelectNodes("Konica_Inserts");
                    foreach (XmlElement item in insertNodeList) {
                        slipsheetAll.Append(item.GetAttribute("Konica_InsertsPages")).Append(";");
                        slipsheetAll.Append(item.GetAttribute("Konica_InsertsPaperType")).Append(";");
                        slipsheetAll.Append(item.GetAttribute("Konica_InsertsPrintType"));
                        slipsheetAll.Append("\u000C");
                    }
                    base.WriteLine(writer, slipsheetAll.ToString());
                }
            }
        }
        /// <summary>
        /// Adds one number-value child per key, looking keys up as NumberParams0, NumberParams1 and
        /// so on up to the section's key count, so keys must run from 0 without gaps to be found.
        /// With NumberParams0 and NumberParams1 two children are added in that order. A null table
        /// still adds one child with an empty NumberParams.
        /// </summary>
        protected void SaveNumberListAttributes(XmlElement listNode, Hashtable table) {
            XmlElement item = null;
            if (table == null) {
                item = base.CreateChildNode(listNode, "AutoNumber_NumberValue");
                item.SetAttribute("NumberParams", "");
            } else {
                for (int i = 0; i < table.Count; i++) {
                    string p = (string)table[string.Format("NumberParams{0}", i)];
                    item = base.CreateChildNode(listNode, "AutoNumber_NumberValue");
                    item.SetAttribute("NumberParams", p);
                }
            }
        }


        /// <summary>
        /// Writes one NumberParams{n}= line per child, numbering from 0 in document order so
        /// SaveNumberListAttributes finds them under the same keys; the text after = comes from
        /// GetAttrString.
        /// </summary>
        protected void writeNumberListAttributes(TextWriter writer, XmlElement xmlNode) {
            if (xmlNode != null) {
                base.WriteLine(writer, "[AutoNumber_NumberSet]");
                XmlNodeList nodeList = xmlNode.ChildNodes;
                int index = 0;
                string line;
                foreach (XmlElement element in nodeList) {
                    line = string.Format("NumberParams{0}=", index);
                    line = line + GetAttrString(element, "NumberParams=");
                    base.WriteLine(writer, line);
                    index++;
                }
            }
        }
    }
}
