/*
 * Converts between a JDF job ticket for combined ripping and INI-style parameter text. It
 * registers itself under key 173 once the JdfWrapper registry is available. CreateMinimal builds
 * the ticket with nine named parameter nodes. WriteJdf copies the INI sections of the same names
 * onto those nodes, and ReadJdf writes them back out in the same order. Covers, output marks and
 * auto-numbering use nested child elements, so each has a paired Save and write helper that keep
 * the same key names. That pairing lets text saved by WriteJdf come back from ReadJdf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtensionAttribute]
    class InfoprintJdf : JdfWrapper
    {
        //InfoprintJdf 实例初始化函数
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {  
            //注册v3.0输出InfoprintJdf
            ExtPoint.InitCall(delegate()
            {
                // The delegate reports false to InitCall while the registry cannot be found. It
                // reports true only after this instance has been registered under key 173.
                IKeyedPackager<int, JdfWrapper> jdfConns = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (jdfConns == null) 
                    return false;
                
                //将实例化对象注册到后台，并注册打印类型，得到类型对应的函数接口
                jdfConns.Register(173, new InfoprintJdf());
                return true;
            });   
     
        }

        //构建v3.0输出JDF模板函数
        public override XmlElement CreateMinimal()
        {
            
            XmlElement root = JdfWrapper.LoadJDFMinimal();//读取模板

            // The parameter node names created below are the same strings that WriteJdf and
            // ReadJdf look up with GetCurrentChildNode. Renaming a node here without renaming it
            // there breaks that lookup.
            JdfXML jdf = new JdfXML(root);

            XmlElement node = jdf.CreateJDFNode(); //创建JDF节点
            node.SetAttribute("ID", "JTP7");
            node.SetAttribute("Type", "Combined");

            // Each parameter node gets its own link ID, from Link101 to Link109 in creation order,
            // and each is marked with CombinedProcessType Ripping.
            XmlElement paramNode = jdf.CreateParamNode("JTPParams_BasicSet", "Link101");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_Rip", "Link102");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_Image", "Link103");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("Konica_Covers", "Link104");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_Advanced", "Link105");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_AutoNumber", "Link106");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_ColorCorrection", "Link107");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_LayoutPlan", "Link108");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            paramNode = jdf.CreateParamNode("JTPParams_DeviceSelect", "Link109");
            paramNode.SetAttribute("CombinedProcessType", "Ripping");

            return root;
        }


        //将文件信息写入JDF模板的矢量socket
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            // Resource handling is left entirely to OutputJdf.PrepareInput; this class adds
            // nothing of its own to the input.
            OutputJdf.PrepareInput(jdf, res, true);
        }

        //栅格化接口写JDF模板的参数
        public override void WriteJdf(string param, XmlElement root)
        {
            // The param text is read as INI sections. Each section name matches a parameter node
            // created in CreateMinimal, and SaveAttributes copies that section's entries onto the
            // node.
            StringReader stringReader = new StringReader(param);
            
            INIFileAccessor iniAccessor = new INIFileAccessor(stringReader);
            // The finally block closes the reader even when a lookup or a save throws partway
            // through, and nodes already written stay changed.
            try
            {
                XmlElement resRoot = GetChildNode(root, "ResourcePool");
                Hashtable Table = null;
                XmlElement jdfRoot = GetChildNode(root, "JDF");
                Table = iniAccessor.GetSection("JDF");
                //基本参数
                XmlElement BasicSetNode = GetCurrentChildNode(root, "JTPParams_BasicSet");
                Table = iniAccessor.GetSection("JTPParams_BasicSet");
                SaveAttributes(BasicSetNode, Table);
                //光栅化参数
                XmlElement RipNode = GetCurrentChildNode(root, "JTPParams_Rip");
                Table = iniAccessor.GetSection("JTPParams_Rip");
                SaveAttributes(RipNode, Table);
                //图像处理参数
                XmlElement ImageNode = GetCurrentChildNode(root, "JTPParams_Image");
                Table = iniAccessor.GetSection("JTPParams_Image");
                SaveAttributes(ImageNode, Table);
                //封面参数
                XmlElement CoverNode = GetCurrentChildNode(root, "Konica_Covers");
                Table = iniAccessor.GetSection("Konica_Covers");
                SaveAttributes(CoverNode, Table);
                // Konica_SubCovers is a second section stored under the same cover node. It
                // becomes child elements for the front cover, back cover and inserts instead of
                // plain attributes.
                Table = iniAccessor.GetSection("Konica_SubCovers");
                SaveCoverListAttributes(CoverNode, Table);
                //高级参数
                XmlElement AdvancedNode = GetCurrentChildNode(root, "JTPParams_Advanced");
                Table = iniAccessor.GetSection("JTPParams_Advanced");
                SaveAttributes(AdvancedNode, Table);
                // ADVANCED_SubSection likewise becomes front and back mark child elements under
                // the advanced node.
                Table = iniAccessor.GetSection("ADVANCED_SubSection"); 
                SaveOutputMarkListAttributes(AdvancedNode, Table);

                //自动编号
                XmlElement AutoNumberNode = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                Table = iniAccessor.GetSection("JTPParams_AutoNumber");
                SaveAttributes(AutoNumberNode, Table);
                // The number list lives in an AutoNumber_NumberSet element inside the auto-number
                // node, not directly under the root.
                XmlElement NumberListNode = GetChildNode(AutoNumberNode, "AutoNumber_NumberSet");
                Table = iniAccessor.GetSection("AutoNumber_NumberSet");
                SaveNumberListAttributes(NumberListNode, Table);
               //颜色修正
                XmlElement ColorCorrectNode = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                Table = iniAccessor.GetSection("JTPParams_ColorCorrection");
                SaveAttributes(ColorCorrectNode, Table);
                //拼版方案
                XmlElement LayoutplanNode = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                Table = iniAccessor.GetSection("JTPParams_LayoutPlan");
                SaveAttributes(LayoutplanNode, Table);
                //设备选择
                XmlElement DeviceSetNode = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                Table = iniAccessor.GetSection("JTPParams_DeviceSelect");
                SaveAttributes(DeviceSetNode, Table);
            }
            finally
            {
                stringReader.Close();
            }

        }

        //提交栅格化接口取JDF模板的参数
        public override string ReadJdf(XmlElement root)
        {
            XmlElement resRoot = (XmlElement)root.SelectSingleNode("ResourcePool");
            // The text is built in a fixed order: the resource option list from responseRes comes
            // first, then each parameter section in the order WriteJdf reads them. Each sub-list
            // follows right after its parent section.
            StringWriter stringWriter = new StringWriter();
            responseRes(stringWriter);
            try
            {
                XmlElement jdfRoot = (XmlElement)root.SelectSingleNode("JDF");
                //基本参数
                XmlElement BasicSetNode = GetCurrentChildNode(root, "JTPParams_BasicSet");
                WriteAttributes(stringWriter, BasicSetNode, "JTPParams_BasicSet");
                //光栅化参数
                XmlElement RipNode = GetCurrentChildNode(root, "JTPParams_Rip");
                WriteAttributes(stringWriter, RipNode, "JTPParams_Rip");
                //图像处理参数
                XmlElement ImageNode = GetCurrentChildNode(root, "JTPParams_Image");
                WriteAttributes(stringWriter, ImageNode, "JTPParams_Image");
                //封面参数
                XmlElement CoverNode = GetCurrentChildNode(root, "Konica_Covers");
                WriteAttributes(stringWriter, CoverNode, "Konica_Covers");
                writeCoverListAttributes(stringWriter, CoverNode);
                //高级参数
                XmlElement AdvancedNode = GetCurrentChildNode(root, "JTPParams_Advanced");
                WriteAttributes(stringWriter, AdvancedNode, "JTPParams_Advanced");
                writeOutputMarkListAttributes(stringWriter, AdvancedNode);
                //自动编号
                XmlElement AutoNumberNode = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                WriteAttributes(stringWriter, AutoNumberNode, "JTPParams_AutoNumber");
                // The number list is found as a direct child of the auto-number node. When it is
                // absent, writeNumberListAttributes receives null and writes nothing.
                XmlElement NumberListNode = (XmlElement)AutoNumberNode.SelectSingleNode("AutoNumber_NumberSet");
                writeNumberListAttributes(stringWriter, NumberListNode);
                //颜色修正
                XmlElement ColorCorrectNode = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                WriteAttributes(stringWriter, ColorCorrectNode, "JTPParams_ColorCorrection");
                //拼版方案
                XmlElement LayoutplanNode = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                WriteAttributes(stringWriter, LayoutplanNode, "JTPParams_LayoutPlan");
                //设备选择
                XmlElement DeviceSetNode = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                WriteAttributes(stringWriter, DeviceSetNode, "JTPParams_DeviceSelect");
            }
            finally
            {
                stringWriter.Close();
            }

            // StringWriter.ToString still returns the accumulated text after Close, so the result
            // is read after the finally block.
            string str = stringWriter.ToString();
            return str;
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }


        //构建每个Printtype下的res资源信息
        public void responseRes(StringWriter writer)
        {

            // Lists 22 option names in a fixed order. responseParamList receives the whole list
            // and writes its output into the same writer, ahead of the parameter sections in
            // ReadJdf.
            ArrayList names = new ArrayList();
            names.Add("InputTray");
            names.Add("OutputTray");
            names.Add("Duplex");
            names.Add("Staple");
            names.Add("PrintOrder");
            names.Add("Resolution");
            names.Add("ColorMode");
            names.Add("DeviceFrequency");
            names.Add("DotShape");
            names.Add("OverPrintMode");
            names.Add("ShadingQuality");
            names.Add("NamePolicy");
            names.Add("ColorIntent");
            names.Add("PaperType");
            names.Add("PrintType");
            names.Add("PrintMode");
            names.Add("FoldStitch");
            names.Add("FrontMarkType");
            names.Add("BackMarkType");
            names.Add("Finisher");
            names.Add("InputDevice");
            names.Add("PaperMediumType");
            responseParamList(writer, names);
        }

        protected void SaveCoverListAttributes(XmlElement parentNode, Hashtable table)
        {
            // A null table adds nothing. Otherwise each cover whose enable flag is exactly "1"
            // gets its own child element, carrying that cover's paper type and print type.
            XmlElement node = null;
            if (table != null)
            {

                string str_front = (string)table["Konica_FrontCoverEnable"];

                if (str_front.Equals("1"))
                {
                    XmlElement frontNode = CreateChildNode(parentNode, "Konica_FrontCover");
                    string str_frontPType = (string)table["Konica_FrontPaperType"];
                    string str_frontPrtType = (string)table["Konica_FrontPrintType"];

                    frontNode.SetAttribute("Konica_FrontPaperType", str_frontPType);
                    frontNode.SetAttribute("Konica_FrontPrintType", str_frontPrtType);
                }

                string str_back = (string)table["Konica_BackCoverEnable"];

                if (str_back.Equals("1"))
                {
                    XmlElement backNode = CreateChildNode(parentNode, "Konica_BackCover");
                    string str_backPType = (string)table["Konica_BackPaperType"];
                    string str_backPrtType = (string)table["Konica_BackPrintType"];

                    backNode.SetAttribute("Konica_BackPaperType", str_backPType);
                    backNode.SetAttribute("Konica_BackPrintType", str_backPrtType);
                }

                // When the inserts key is missing the method returns, and when its value is empty
                // no inserts element is added.
                string str_insertConver = (string)table["Konica_InsertsCover"];
                if (str_insertConver == null)
                    return;

                if (str_insertConver != "")
                {
                    // Inserts are records separated by form feeds, each holding
                    // pages;paperType;printType. For example "1-2;A;B\f5;C;D" yields two
                    // Konica_Inserts children. The first has pages 1-2, paper A and print B, and
                    // the second has pages 5, paper C and print D.
                    string[] lineArr = str_insertConver.Split('\f');
                    XmlElement insertNode = CreateChildNode(parentNode, "Konica_InsertsCover");

                    foreach (string line in lineArr)
                    {
                        string[] columns = line.Split(';');
                        XmlElement inserNode = CreateChildNode(insertNode, "Konica_Inserts");
                        inserNode.SetAttribute("Konica_InsertsPages", columns[0]);
                        inserNode.SetAttribute("Konica_InsertsPaperType", columns[1]);
                        inserNode.SetAttribute("Konica_InsertsPrintType", columns[2]);
                    }
                }

            }

        }

        protected void writeCoverListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            // A null cover node writes nothing, not even the section header. Otherwise an enable
            // line is always written for both front and back, with 0 when the child element is
            // missing.
            if (xmlNode != null)
            {
                WriteLine(writer, "[Konica_SubCovers]");

                XmlElement frontNode = (XmlElement)xmlNode.SelectSingleNode("Konica_FrontCover");

                if (frontNode == null)
                    WriteLine(writer, "Konica_FrontCoverEnable=0");
                else
                {
                    WriteLine(writer, "Konica_FrontCoverEnable=1");
                    WriteLine(writer, "Konica_FrontPaperType=" + frontNode.GetAttribute("Konica_FrontPaperType"));
                    WriteLine(writer, "Konica_FrontPrintType=" + frontNode.GetAttribute("Konica_FrontPrintType"));
                }

                XmlElement backNode = (XmlElement)xmlNode.SelectSingleNode("Konica_BackCover");

                if (backNode == null)
                    WriteLine(writer, "Konica_BackCoverEnable=0");
                else
                {
                    WriteLine(writer, "Konica_BackCoverEnable=1");
                    WriteLine(writer, "Konica_BackPaperType=" + backNode.GetAttribute("Konica_BackPaperType"));
                    WriteLine(writer, "Konica_BackPrintType=" + backNode.GetAttribute("Konica_BackPrintType"));
                }

                XmlElement insertNode = (XmlElement)xmlNode.SelectSingleNode("Konica_InsertsCover");
                if (insertNode != null)
                {
                    // Rebuilds the inserts value as pages;paperType;printType for each
                    // Konica_Inserts child. Every record is followed by a form feed, and the whole
                    // list is written on one line.
                    System.Text.StringBuilder tmpString = new StringBuilder();
                    tmpString.Append("Konica_InsertsCover=");
                    XmlNodeList conlist = insertNode.SelectNodes("Konica_Inserts");
                    foreach (XmlElement childNode in conlist)
                    {
                        tmpString.Append(childNode.GetAttribute("Konica_InsertsPages") + ";");
                        tmpString.Append(childNode.GetAttribute("Konica_InsertsPaperType") + ";");
                        tmpString.Append(childNode.GetAttribute("Konica_InsertsPrintType"));
                        tmpString.Append("\f");
                    }
                    WriteLine(writer, tmpString.ToString());
                }
            }
        }


        protected void SaveNumberListAttributes(XmlElement listNode, Hashtable table)
        {
            XmlElement node = null;
            // Without the section, a single AutoNumber_NumberValue with an empty NumberParams is
            // still added.
            if (table == null)
            {
                node = CreateChildNode(listNode, "AutoNumber_NumberValue");
                node.SetAttribute("NumberParams", "");
            }
            else
            {
                // The keys are read as NumberParams0 up to one less than the table's entry count.
                // A table with three entries therefore reads NumberParams0, NumberParams1 and
                // NumberParams2 and adds three value elements in that order.
                for (int i = 0; i < table.Count; i++)
                {
                    string number = (string)table[string.Format("NumberParams{0}", i)];
                    node = CreateChildNode(listNode, "AutoNumber_NumberValue");
                    node.SetAttribute("NumberParams", number);
                }
            }
        }


        protected void writeNumberListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                WriteLine(writer, "[AutoNumber_NumberSet]");
                // The counter numbers the children from 0 in document order, which gives the same
                // NumberParams0, NumberParams1… keys that SaveNumberListAttributes reads back.
                int i = 0;
                string str;
                foreach (XmlElement childNode in xmlNode.ChildNodes)
                {
                    str = string.Format("NumberParams{0}=", i);
                    str += (GetAttrString(childNode, "NumberParams="));
                    WriteLine(writer, str);
                    i++;
                }
            }
        }

        protected void SaveOutputMarkListAttributes(XmlElement parentNode, Hashtable table)
        {
            XmlElement node = null;
            // A null table adds nothing. Each side whose enable flag is exactly "1" gets a mark
            // element with its location, width, height, distance and mark type.
            if (table != null)
            {

                string str_enable = (string)table["ADVANCED_FrontEnable"];

                if (str_enable.Equals("1"))
                {
                    XmlElement frontNode = CreateChildNode(parentNode, "ADVANCED_FrontMark");
                    string str_locat = (string)table["ADVANCED_FrontLocat"];
                    string str_width = (string)table["ADVANCED_FrontWidth"];
                    string str_height = (string)table["ADVANCED_FrontHeight"];
                    string str_distance = (string)table["ADVANCED_FrontDistance"];
                    string str_markType = (string)table["ADVANCED_FrontMarkType"];

                    frontNode.SetAttribute("ADVANCED_FrontLocat", str_locat);
                    frontNode.SetAttribute("ADVANCED_FrontWidth", str_width);
                    frontNode.SetAttribute("ADVANCED_FrontHeight", str_height);
                    frontNode.SetAttribute("ADVANCED_FrontDistance", str_distance);
                    frontNode.SetAttribute("ADVANCED_FrontMarkType", str_markType);
                }

                string str_back = (string)table["ADVANCED_BackEnable"];

                if (str_back.Equals("1"))
                {
                    XmlElement backNode = CreateChildNode(parentNode, "ADVANCED_BackMark");
                    string str_locat = (string)table["ADVANCED_BackLocat"];
                    string str_width = (string)table["ADVANCED_BackWidth"];
                    string str_height = (string)table["ADVANCED_BackHeight"];
                    string str_distance = (string)table["ADVANCED_BackDistance"];
                    string str_markType = (string)table["ADVANCED_BackMarkType"];
                    
                    backNode.SetAttribute("ADVANCED_BackLocat", str_locat);
                    backNode.SetAttribute("ADVANCED_BackWidth", str_width);
                    backNode.SetAttribute("ADVANCED_BackHeight", str_height);
                    backNode.SetAttribute("ADVANCED_BackDistance", str_distance);
                    backNode.SetAttribute("ADVANCED_BackMarkType", str_markType); 
                }
            }

        }

        protected void writeOutputMarkListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            // Mirrors SaveOutputMarkListAttributes. A null node writes nothing. Otherwise enable
            // lines are written for both sides, and the five values follow only when the side's
            // mark element exists.
            if (xmlNode != null)
            {
                WriteLine(writer, "[ADVANCED_SubSection]");

                XmlElement frontNode = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_FrontMark");

                if (frontNode == null)
                    WriteLine(writer, "ADVANCED_FrontEnable=0");
                else
                {
                    WriteLine(writer, "ADVANCED_FrontEnable=1");
                    WriteLine(writer, "ADVANCED_FrontLocat=" + frontNode.GetAttribute("ADVANCED_FrontLocat"));
                    WriteLine(writer, "ADVANCED_FrontWidth=" + frontNode.GetAttribute("ADVANCED_FrontWidth"));
                    WriteLine(writer, "ADVANCED_FrontHeight=" + frontNode.GetAttribute("ADVANCED_FrontHeight"));
                    WriteLine(writer, "ADVANCED_FrontDistance=" + frontNode.GetAttribute("ADVANCED_FrontDistance"));
                    WriteLine(writer, "ADVANCED_FrontMarkType=" + frontNode.GetAttribute("ADVANCED_FrontMarkType"));

                }

                XmlElement backNode = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_BackMark");

                if (backNode == null)
                    WriteLine(writer, "ADVANCED_BackEnable=0");
                else
                {
                    WriteLine(writer, "ADVANCED_BackEnable=1");
                    WriteLine(writer, "ADVANCED_BackLocat=" + backNode.GetAttribute("ADVANCED_BackLocat"));
                    WriteLine(writer, "ADVANCED_BackWidth=" + backNode.GetAttribute("ADVANCED_BackWidth"));
                    WriteLine(writer, "ADVANCED_BackHeight=" + backNode.GetAttribute("ADVANCED_BackHeight"));
                    WriteLine(writer, "ADVANCED_BackDistance=" + backNode.GetAttribute("ADVANCED_BackDistance"));
                    WriteLine(writer, "ADVANCED_BackMarkType=" + backNode.GetAttribute("ADVANCED_BackMarkType"));

                }
            }

        }
    }
}
