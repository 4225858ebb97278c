/*
 * Converts between a JDF ticket for the PDFTools process and INI-style parameter text, and
 * registers itself under key 19. The ticket holds one PDFToolsParams node. WriteJdf and ReadJdf
 * handle the flat options of that node plus two numbered child lists, spot colors and spot color
 * graphics. Each list round-trips as a count key followed by one section per entry. PrepareCommit
 * adds input and output page runlists and then lets PDFAccessor's handler write the job's page and
 * PDF file resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtensionAttribute]
    public class PDFToolsJdf : JdfWrapper
    {
        //PDFToolsJdf 实例初始化函数
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {

            //注册v3.0输出PDFToolsJdf
            ExtPoint.InitCall(delegate()
            {
                // The delegate reports false to InitCall until the JdfWrapper registry can be
                // found, and true once this instance is registered.
                IKeyedPackager<int, JdfWrapper> jdfConns = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (jdfConns == null)
                    return false;

                //将实例化对象注册到后台，并注册打印类型，得到类型对应的函数接口
                jdfConns.Register(19, new PDFToolsJdf());
                return true;
            });

        }
        //构建v3.0输出JDF模板函数
        public override XmlElement CreateMinimal()
        {

             XmlElement root = JdfWrapper.LoadJDFMinimal();//读取模板
            JdfXML jdf = new JdfXML(root);
            
            XmlElement node = jdf.CreateJDFNode(); //创建JDF节点
            node.SetAttribute("Type", "PDFTools");

            // Only one parameter node, linked as Link100, is created. WriteJdf and ReadJdf expect
            // to find it by this name under ResourcePool.
            XmlElement paramNode = jdf.CreateParamNode("PDFToolsParams", "Link100");

            return root;
        }
        //图集操作接口将文件信息写入JDF模板的资源socket
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);

            // The input runlist is marked available and the output runlist unavailable. Both use
            // Document usage and the Ripping process type.
            XmlElement runNode = jdf.CreateRunlist("in_Page", "available", "input");
            runNode.SetAttribute("ProcessUsage", "Document");
            runNode.SetAttribute("CombinedProcessType", "Ripping");

            runNode = jdf.CreateRunlist("out_Page", "unavailable", "output");
            runNode.SetAttribute("ProcessUsage", "Document");
            runNode.SetAttribute("CombinedProcessType", "Ripping");

            // The resources are written through the general PDFAccessor handler, which accepts
            // ResType 2 page files and ResType 4 PDF files and throws on any other type.
            PDFAccessor.Handler().WriteJDF(root, res);
        }
        //栅格化接口写JDF模板的参数
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader stringReader = new StringReader(param);
            INIFileAccessor iniAccessor = new INIFileAccessor(stringReader);
            string Section = "PDFToolsParams";

            try
            {
                XmlElement resRoot = GetChildNode(root, "ResourcePool");
                Hashtable Table = null;

                XmlElement ParamNode = GetChildNode(resRoot, "PDFToolsParams");
                // The INI section is named PDFTools, not PDFToolsParams, although its values go
                // onto the PDFToolsParams node. ReadJdf writes the same PDFTools header.
                Table = iniAccessor.GetSection("PDFTools");
                SaveAttributes(ParamNode, Table);

                Section = "PCSpotColorParams";
                XmlElement SpotColorNode = GetChildNode(ParamNode, Section);

                Table = iniAccessor.GetSection(Section);
                SaveAttributes(SpotColorNode, Table);
                // int.Parse throws when SpotColorCount is missing or not a number. The finally
                // block still closes the reader in that case.
                int i = int.Parse(iniAccessor.GetValue("PCSpotColorParams", "SpotColorCount"));
                // Existing PCSpotColor children are removed first, so the list is rebuilt only
                // from the INI text instead of growing on every call.
                XmlNodeList oldList = SpotColorNode.SelectNodes("PCSpotColor");
                for (int j = oldList.Count - 1; j >= 0; j--)
                    SpotColorNode.RemoveChild(oldList[j]);
                // One child is created per count, each filled from a numbered section. For
                // example, SpotColorCount=2 reads PCSpotColor0 and PCSpotColor1 and produces two
                // children in that order.
                for (int j = 0; j < i; j++)
                {
                    XmlElement child = SpotColorNode.OwnerDocument.CreateElement("PCSpotColor");
                    SpotColorNode.AppendChild(child);
                    Table = iniAccessor.GetSection("PCSpotColor" + j);
                    SaveAttributes(child, Table);
                }

                Section = "PCSpotColorGraphicsParams";
                XmlElement GraphicsNode = GetChildNode(ParamNode, Section);
                Table = iniAccessor.GetSection(Section);
                SaveAttributes(GraphicsNode, Table);
                // The graphics list uses the same remove-then-rebuild pattern, driven by the
                // SpotColorCCount key and the PCSpotColorGraphics0, PCSpotColorGraphics1…
                // sections.
                i = int.Parse(iniAccessor.GetValue("PCSpotColorGraphicsParams", "SpotColorCCount"));
                oldList = GraphicsNode.SelectNodes("PCSpotColorGraphics");
                for (int j = oldList.Count - 1; j >= 0; j--)
                    GraphicsNode.RemoveChild(oldList[j]);
                for (int j = 0; j < i; j++)
                {
                    XmlElement child = SpotColorNode.OwnerDocument.CreateElement("PCSpotColorGraphics");
                    GraphicsNode.AppendChild(child);
                    Table = iniAccessor.GetSection("PCSpotColorGraphics" + j);
                    SaveAttributes(child, Table);
                }

            }
            finally
            {
                stringReader.Close();
            }
        }
        //提交栅格化接口取JDF模板的参数
        public override string ReadJdf(XmlElement root)
        {

            StringWriter writer = new StringWriter();
            try
            {
                XmlElement resRoot = (XmlElement)root.SelectSingleNode("ResourcePool");

                XmlElement ParamNode = (XmlElement)resRoot.SelectSingleNode("PDFToolsParams");
                writer.WriteLine("[PDFTools]");
                WriteAttributes(writer, ParamNode);
                XmlElement SpotColorNode = GetChildNode(ParamNode, "PCSpotColorParams");
                writer.WriteLine("[PCSpotColorParams]");
                WriteAttributes(writer, SpotColorNode);
                XmlNodeList spotlist = SpotColorNode.SelectNodes("PCSpotColor");
                // The count is written inside the PCSpotColorParams section, right after its
                // attributes. It matches the number of numbered sections that follow, as WriteJdf
                // expects when reading them back.
                writer.WriteLine("SpotColorCount=" + spotlist.Count);
                int i = 0;
                foreach (XmlNode child in spotlist)
                {
                    writer.WriteLine("[PCSpotColor" + i + "]");
                    WriteAttributes(writer, (XmlElement)child);
                    i++;
                }

                XmlElement GraphicsNode = GetChildNode(ParamNode, "PCSpotColorGraphicsParams");
                writer.WriteLine("[PCSpotColorGraphicsParams]");
                WriteAttributes(writer, GraphicsNode);
                XmlNodeList gralist = GraphicsNode.SelectNodes("PCSpotColorGraphics");
                writer.WriteLine("SpotColorCCount=" + gralist.Count);
                int j = 0;
                foreach (XmlNode child in gralist)
                {

                    writer.WriteLine("[PCSpotColorGraphics" + j + "]");
                    WriteAttributes(writer, (XmlElement)child);
                    j++;
                }

            }
            finally
            {
                writer.Close();
            }

            // StringWriter.ToString still returns the written text after Close, so the result is
            // taken after the finally block.
            string str = writer.ToString();
            return str;

        }

        //图集操作接口解析JDF模板
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
    }
}
