/*
 * Builds, fills and reads back the job ticket for the process registered under ProcessType.Madt.
 * CreateMinimal makes a BeldevoTrapRealm ticket with one BeldevoTrapParams node. WriteJdf maps INI
 * sections onto that node and its named child nodes, and ReadJdf writes the same sections in the
 * same order, so the text round-trips. The heading names are what tie the two directions together:
 * the attributes of BeldevoTrapParams itself live in [BeldevoTrapRealm], and the variable-length
 * list of trap colours is carried by FZ_ColorCount plus numbered [TrapColorN] sections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Util;
    
namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 陷印
    /// </summary>
    [ElecrocExtension]
    class BeldevoTrapJdf : JdfWrapper
    {
        /// <summary>
        /// The init callback returns false when the hub has no JdfWrapper packager yet, and true
        /// only after registering under the Madt key.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() => {
                var finder = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (finder == null)
                    return false;

                finder.Register((int)ProcessType.Madt, new BeldevoTrapJdf());
                return true;
            });
        }
        /// <summary>
        /// The JDF node gets only a Type, and the single parameter node carries no
        /// CombinedProcessType.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(root);
            //创建JDF节点
            XmlElement jdfNode = jdf.CreateJDFNode();
            jdfNode.SetAttribute("Type", "BeldevoTrapRealm");
            //创建参数节点
            XmlElement para = jdf.CreateParamNode("BeldevoTrapParams", "Link100");
            return root;
        }
        /// <summary>
        /// After the two run lists are created, every resource goes to the PDF accessor's handler
        /// in one call, with no dispatch by resource type.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<Beldevo.Brabetra.Stock.IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            XmlElement input = jdf.CreateRunlist("in_Page", "available", "input");
            input.SetAttribute("ProcessUsage", "Document");
            input.SetAttribute("CombinedProcessType", "Ripping");
            XmlElement output = jdf.CreateRunlist("out_Page", "unavailable", "output");
            output.SetAttribute("ProcessUsage", "Document");
            output.SetAttribute("CombinedProcessType", "Ripping");
            Beldevo.Brabetra.Jdf.Accessor.PDFAccessor.Handler().WriteJDF(root, res);
        }
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor IniReader = new INIFileAccessor(reader, false);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");
                Hashtable section = null;
                section = IniReader.GetSection("BeldevoTrapRealm");
                string resName = "BeldevoTrapParams";
                // All subsection nodes below are looked up under the BeldevoTrapParams node, not
                // under the resource pool.
                XmlElement node = GetChildNode(resourcePool, resName);
                SaveAttributes(node, section);
                resName = "GeneralParams";
                XmlElement GenNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(GenNode, section);
                resName = "ColorParams";
                XmlElement ColorNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(ColorNode, section);
                // FZ_ColorCount must parse as an integer, or int.Parse throws and finally still
                // closes the reader. With FZ_ColorCount=2, the sections [TrapColor0] and
                // [TrapColor1] become two new TrapColor elements appended in that order.
                int colorcount = int.Parse(IniReader.GetValue("ColorParams", "FZ_ColorCount"));
                for (int i = 0; i < colorcount; i++)
                {
                    XmlElement TrapNode = ColorNode.OwnerDocument.CreateElement("TrapColor");
                    ColorNode.AppendChild(TrapNode);
                    section = IniReader.GetSection("TrapColor" + i);
                    SaveAttributes(TrapNode, section);
                }

                resName = "RuleParams";
                XmlElement RuleNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(RuleNode, section);

                resName = "GeometryParams";
                XmlElement GeoNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(GeoNode, section);

                resName = "SmallObjectParams";
                XmlElement SmallNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(SmallNode, section);

                resName = "PreviewParams";
                XmlElement PreNode = GetChildNode(node, resName);
                section = IniReader.GetSection(resName);
                SaveAttributes(PreNode, section);
            }
            finally
            {
                reader.Close();
            }
        }
        /// <summary>
        /// Mirrors WriteJdf section by section; apart from ColorParams, the child nodes are
        /// expected to exist, since their results are used without a null check.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();
            try
            {
                XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement node = (XmlElement)resourcePool.SelectSingleNode("BeldevoTrapParams");
                writer.WriteLine("[BeldevoTrapRealm]");
                WriteAttributes(writer, node);
                XmlElement GenNode = (XmlElement)node.SelectSingleNode("GeneralParams");
                writer.WriteLine("[GeneralParams]");
                WriteAttributes(writer, GenNode);
                XmlElement ColorNode = (XmlElement)node.SelectSingleNode("ColorParams");
                writer.WriteLine("[ColorParams]");
                WriteAttributes(writer, ColorNode);
                XmlNodeList nodeList = ColorNode.SelectNodes("TrapColor");
                // The count is derived from the TrapColor children and written while [ColorParams]
                // is still the open section, which is where WriteJdf reads it.
                writer.WriteLine("FZ_ColorCount" + "=" + nodeList.Count);
                int index = 0;
                foreach (XmlNode child in nodeList)
                {
                    // Numbering starts at 0, matching the TrapColor0 to TrapColorN-1 keys that
                    // WriteJdf reads.
                    writer.WriteLine("[TrapColor" + (index++) + "]");
                    WriteAttributes(writer, (XmlElement)child);
                }
                XmlElement RuleNode = (XmlElement)node.SelectSingleNode("RuleParams");
                writer.WriteLine("[RuleParams]");
                WriteAttributes(writer, RuleNode);
                XmlElement GeoNode = (XmlElement)node.SelectSingleNode("GeometryParams");
                writer.WriteLine("[GeometryParams]");
                WriteAttributes(writer, GeoNode);
                XmlElement SmallNode = (XmlElement)node.SelectSingleNode("SmallObjectParams");
                writer.WriteLine("[SmallObjectParams]");
                WriteAttributes(writer, SmallNode);
                XmlElement PreNode = (XmlElement)node.SelectSingleNode("PreviewParams");
                writer.WriteLine("[PreviewParams]");
                WriteAttributes(writer, PreNode);
                // ToString runs before the finally block closes the writer.
                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
    }
}
