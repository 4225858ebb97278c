/*
 * Builds, fills and reads back the film-output ticket, with separate instances registered for
 * DotOutput and PdfOutput. CreateMinimal lays out a Combined Ripping/ImageSetting ticket with
 * eight parameter nodes. WriteJdf maps INI sections onto those nodes and their nested nodes, where
 * most section names differ from node names (for example Rendering maps to RenderingParams). It
 * also rebuilds two lists: the colorant order, and standard and custom marks counted by Number
 * keys. ReadJdf emits the same headings and counts, so its output can be fed back to WriteJdf.
 * PrepareCommit builds only the input side, through OutputJdf.PrepareInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 出片JDF类
    /// </summary>
    [ElecrocExtension]
    public class PrintJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() => {
                var finder = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (finder == null)
                    return false;
                // Two distinct instances are registered, one per key, rather than one shared
                // object.
                finder.Register((int)ProcessType.DotOutput, new PrintJdf());
                finder.Register((int)ProcessType.PdfOutput, new PrintJdf());
                return true;
            });
        }
        /// <summary>
        /// Every parameter node except the last two is tagged Ripping; ImageSetterParams belongs to
        /// the ImageSetting step and FZ_MarkParams gets no step at all.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(root);
            //创建JDF节点
            XmlElement jdfNode = jdf.CreateJDFNode();
            jdfNode.SetAttribute("Type", "Combined");
            jdfNode.SetAttribute("Types", "Ripping ImageSetting");
            //创建拼合节点
            XmlElement para = jdf.CreateParamNode("FontPolicy", "Link100");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("Media", "Link102");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("RenderingParams", "Link103");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("ColorantControl", "Link104");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("SeparationControlParams", "Link105");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("ScreeningParams", "Link107");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para = jdf.CreateParamNode("ImageSetterParams", "Link108");
            para.SetAttribute("CombinedProcessType", "ImageSetting");
            para = jdf.CreateParamNode("FZ_MarkParams", "Link109");
            return root;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            // Unlike the EPS and trap wrappers, it adds no out_Page output run list.
            OutputJdf.PrepareInput(jdf, res);
        }
        
        
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor IniReader = new INIFileAccessor(reader);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");
                Hashtable section = null;
                //FontPolicy
                XmlElement fontPolicyNode = GetChildNode(resourcePool, "FontPolicy");
                section = IniReader.GetSection("FontPolicy");
                SaveAttributes(fontPolicyNode, section);
                // Set after SaveAttributes, so any UseDefaultFont value from the INI text is
                // overwritten with false.
                fontPolicyNode.SetAttribute("UseDefaultFont", "false");
                //Media
                XmlElement mediaNode = GetChildNode(resourcePool, "Media");
                section = IniReader.GetSection("Media");
                SaveAttributes(mediaNode, section);
                //Rendering
                XmlElement renderingNode = GetChildNode(resourcePool, "RenderingParams");
                section = IniReader.GetSection("Rendering");
                SaveAttributes(renderingNode, section);
                // RenderingResolution is looked up under RenderingParams, taking its attributes
                // from its own [RenderingResolution] section.
                XmlElement renderingResolutionNode = GetChildNode(renderingNode, "RenderingResolution");
                section = IniReader.GetSection("RenderingResolution");
                SaveAttributes(renderingResolutionNode, section);
                //ColorantControl
                XmlElement colorantControlNode = GetChildNode(resourcePool, "ColorantControl");
                section = IniReader.GetSection("ColorantControl");
                SaveAttributes(colorantControlNode, section);
                XmlElement colorOrderNode = GetChildNode(colorantControlNode, "ColorantOrder");
                section = IniReader.GetSection("ColorantOrder");
                // Colorant order is a list rather than attributes, so it goes through
                // SaveColorOrder.
                SaveColorOrder(colorOrderNode, section);
                //Separation
                XmlElement separationNode = GetChildNode(resourcePool, "SeparationControlParams");
                section = IniReader.GetSection("SeparationControl");
                SaveAttributes(separationNode, section);
                // Both values are set after the INI section is applied, so they override whatever
                // the section contains.
                separationNode.SetAttribute("FZ_StrokeAdjustment", "true");
                separationNode.SetAttribute("FZ_OverrideStroke", "false");
                //Screening
                XmlElement screeningNode = GetChildNode(resourcePool, "ScreeningParams");
                section = IniReader.GetSection("Screening");
                SaveAttributes(screeningNode, section);
                //ImageSetter
                XmlElement imageSetterNode = GetChildNode(resourcePool, "ImageSetterParams");
                section = IniReader.GetSection("ImageSetter");
                SaveAttributes(imageSetterNode, section);
                //MarkInfo
                XmlElement markInfoNode = GetChildNode(resourcePool, "FZ_MarkParams");
                section = IniReader.GetSection("MarkInfo");
                SaveAttributes(markInfoNode, section);
                //StandardMark
                section = IniReader.GetSection("StandardMark");
                // [StandardMark] must contain an integer Number, or int.Parse throws. Number=2
                // reads the keys StandardMark0 and StandardMark1, and each string becomes a new
                // FZ_Mark through SaveStdMark.
                int num = int.Parse((string)section["Number"]);
                for (int i = 0; i < num; i++)
                {
                    XmlElement stdMarkNode = markInfoNode.OwnerDocument.CreateElement("FZ_Mark");
                    markInfoNode.AppendChild(stdMarkNode);
                    string stdMarkStr = (string)section["StandardMark" + i];
                    SaveStdMark(stdMarkNode, stdMarkStr);
                }
                //CutomMark
                section = IniReader.GetSection("CustomMark");
                num = int.Parse((string)section["Number"]);
                for (int i = 0; i < num; i++)
                {
                    XmlElement customMarkNode = markInfoNode.OwnerDocument.CreateElement("FZ_Mark");
                    markInfoNode.AppendChild(customMarkNode);
                    string customMarkStr = (string)section["CustomMark" + i];
                    SaveCustomMark(customMarkNode, customMarkStr);
                }
            }
            finally
            {
                reader.Close();
            }
        }
        public override string ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();
            XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
            try
            {
                //fontpolicy
                XmlElement fontPolNode = (XmlElement)resourcePool.SelectSingleNode("FontPolicy");
                writer.WriteLine("[FontPolicy]");
                WriteAttributes(writer, fontPolNode);
                //media
                XmlElement mediaNode = (XmlElement)resourcePool.SelectSingleNode("Media");
                writer.WriteLine("[Media]");
                WriteAttributes(writer, mediaNode);    
                //rendering
                XmlElement renderNode = (XmlElement)resourcePool.SelectSingleNode("RenderingParams");
                writer.WriteLine("[Rendering]");
                WriteAttributes(writer, renderNode);
                //renderingresolution
                XmlElement reNode = (XmlElement)renderNode.SelectSingleNode("RenderingResolution");
                writer.WriteLine("[RenderingResolution]");
                WriteAttributes(writer, reNode);
                //Colorantcontrol
                XmlElement colorContNode = (XmlElement)resourcePool.SelectSingleNode("ColorantControl");
                writer.WriteLine("[ColorantControl]");
                WriteAttributes(writer, colorContNode);
                //colorantorder
                XmlElement colorNode = (XmlElement)colorContNode.SelectSingleNode("ColorantOrder");
                writer.WriteLine("[ColorantOrder]");
                // When ColorantOrder is missing, the heading is still written but with no entries.
                if (colorNode != null)
                {
                    XmlNodeList nodeList = colorNode.SelectNodes("SeparationSpec");
                    WriteNodeList(writer, nodeList);
                }
                //Separation
                XmlElement sepNode = (XmlElement)resourcePool.SelectSingleNode("SeparationControlParams");
                writer.WriteLine("[SeparationControl]");
                WriteAttributes(writer, sepNode);
                //Screening
                XmlElement screenNode = (XmlElement)resourcePool.SelectSingleNode("ScreeningParams");
                writer.WriteLine("[Screening]");
                WriteAttributes(writer, screenNode);
                //ImageSetting
                XmlElement imgNode = (XmlElement)resourcePool.SelectSingleNode("ImageSetterParams");
                writer.WriteLine("[ImageSetter]");
                WriteAttributes(writer, imgNode);
                //MarkInfo
                XmlElement markNode = (XmlElement)resourcePool.SelectSingleNode("FZ_MarkParams");
                writer.WriteLine("[MarkInfo]");
                WriteAttributes(writer, markNode);
                //Mark
                writer.WriteLine("[StandardMark]");
                // Selects the marks without FZ_CustomMark0 as standard marks; numbering restarts
                // at 0 in each section, matching the StandardMark{i} and CustomMark{i} keys
                // WriteJdf reads, and each value is the element's attributes joined with ','.
                XmlNodeList markList = markNode.SelectNodes("FZ_Mark[not(@FZ_CustomMark0)]");
                writer.WriteLine("Number=" + markList.Count);
                for (int i = 0; i < markList.Count; ++i)
                {
                    XmlElement item = (XmlElement)markList.Item(i);
                    writer.WriteLine("StandardMark" + i + "=" + GetAttrString(item, ','));
                }
                writer.WriteLine("[CustomMark]");
                markList = markNode.SelectNodes("FZ_Mark[@FZ_CustomMark0]");
                writer.WriteLine("Number=" + markList.Count);
                for (int i = 0; i < markList.Count; ++i)
                {
                    XmlElement item = (XmlElement)markList.Item(i);
                    writer.WriteLine("CustomMark" + i + "=" + GetAttrString(item, ','));
                }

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
        /// <summary>
        /// RemoveAll clears the existing attributes and children first, so repeated writes replace
        /// the list instead of adding to it. Number=2 with SeparationSpec0=Cyan and
        /// SeparationSpec1=Magenta yields two SeparationSpec children in that order. A missing
        /// Number makes the Hashtable return null, and int.Parse throws ArgumentNullException.
        /// </summary>
        private void SaveColorOrder(XmlElement parentNode, Hashtable table)
        {
            parentNode.RemoveAll();
            int num = int.Parse((string)table["Number"]);

            for (int i = 0; i < num; ++i)
            {
                XmlElement child = parentNode.OwnerDocument.CreateElement("SeparationSpec");
                string SeparationSpecStr = (string)table["SeparationSpec" + i];
                child.SetAttribute("SeparationName", SeparationSpecStr);
                parentNode.AppendChild(child);
            }
        }
    }
}
