/*
 * Registers a JDF wrapper for the combined 8 Bit Tiff job and converts its resource pool between
 * JDF XML and INI-style text. CreateMinimal builds one parameter node per resource. WriteJdf
 * applies INI sections to those nodes and to their nested RenderingResolution, ColorantOrder and
 * TuneCurveSet children, and ReadJdf emits the sections back. Section names differ from element
 * names in several places, such as Rendering for RenderingParams, so each section that WriteJdf
 * reads must match the header that ReadJdf writes. Marks are stored as FZ_Mark children of
 * FZ_MarkParams and are built from numbered INI entries.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class Tiff8bitJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var jManager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (jManager == null)
                    return false;
                // Only key 47 maps to this wrapper; the callback returns false without registering
                // when the hub has no keyed packager of JdfWrapper.
                jManager.Register<int, JdfWrapper>(47, new Tiff8bitJdf());
                return true;
            });
        }
        public override XmlElement CreateMinimal()
		{
			XmlElement jdf = JdfWrapper.LoadJDFMinimal();
			JdfXML jdfxml = new JdfXML(jdf);

			XmlElement JDFNode = jdfxml.CreateJDFNode();
			JDFNode.SetAttribute("Type","Combined");
			JDFNode.SetAttribute("Types","8 Bit Tiff");

			// The nodes get link ids Link99 to Link106 and Link108 to Link110. Most carry the
			// CombinedProcessType of the process that uses them, while JtpType only gets JtpType2
			// set to 0 and FZ_MarkParams gets no attribute.
			XmlElement JtpTypeNod = jdfxml.CreateParamNode("JtpType", "Link99");
			JtpTypeNod.SetAttribute("JtpType2","0");
			XmlElement FontPolicyComlex = jdfxml.CreateParamNode("FontPolicy", "Link100");
			FontPolicyComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement ColorSpaceConversionParamsComlex = jdfxml.CreateParamNode("ColorSpaceConversionParams", "Link101");
			ColorSpaceConversionParamsComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement MediaComlex = jdfxml.CreateParamNode("Media", "Link102");
			MediaComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement RenderingParamsComlex = jdfxml.CreateParamNode("RenderingParams", "Link103");
			RenderingParamsComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement ColorantControlComlex = jdfxml.CreateParamNode("ColorantControl", "Link104");
			ColorantControlComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement SeparationControlParamsComlex = jdfxml.CreateParamNode("SeparationControlParams", "Link105");
			SeparationControlParamsComlex.SetAttribute("CombinedProcessType","Ripping");
			XmlElement TransferCurvePoolComlex = jdfxml.CreateParamNode("TransferCurvePool", "Link106");
			TransferCurvePoolComlex.SetAttribute("CombinedProcessType","Ripping");

			XmlElement ImageSetterParams=jdfxml.CreateParamNode("ImageSetterParams","Link108");
			ImageSetterParams.SetAttribute("CombinedProcessType","ImageSetting");
			XmlElement InkZoneCalculationParams=jdfxml.CreateParamNode("InkZoneCalculationParams","Link109");
			InkZoneCalculationParams.SetAttribute("CombinedProcessType","InkZoneCalculation");
			XmlElement FZMark=jdfxml.CreateParamNode("FZ_MarkParams","Link110");

			return jdf;
		}
		public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
		{
		    JdfXML jdfxml = new JdfXML(root);
		    // Input preparation is shared with OutputJdf rather than built here.
		    OutputJdf.PrepareInput(jdfxml, res);
		}
        public override void WriteJdf(String param, XmlElement root)
        {
            StringReader s_reader = new StringReader(param);
            INIFileAccessor io = new INIFileAccessor(s_reader);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");

                System.Collections.Hashtable section = null;

                XmlElement jtpType = GetChildNode(resourcePool, "JtpType");
                section = io.GetSection("JtpType");
                SaveAttributes(jtpType, section);

                XmlElement fontPolicy = GetChildNode(resourcePool, "FontPolicy");
                section = io.GetSection("FontPolicy");
                SaveAttributes(fontPolicy, section);
                // These fixed values are set after the section is applied, and SetAttribute
                // replaces an existing value, so the INI text cannot change them.
                fontPolicy.SetAttribute("UseDefaultFont", "false");
                fontPolicy.SetAttribute("FZ_IgnoreAbsentChar", "true");

                XmlElement ColorSpaceConversion = GetChildNode(resourcePool, "ColorSpaceConversionParams");
                section = io.GetSection("ColorSpaceConversion");
                SaveAttributes(ColorSpaceConversion, section);
                // These three values are likewise forced after the ColorSpaceConversion section is
                // applied, overriding whatever that section held for these names.
                ColorSpaceConversion.SetAttribute("FZ_UsePDLValue", "false");
                ColorSpaceConversion.SetAttribute("FZ_DeviceColor", "false");
                ColorSpaceConversion.SetAttribute("FZ_CIEToDevice", "default");


                XmlElement createMedia = GetChildNode(resourcePool, "Media");
                section = io.GetSection("Media");
                SaveAttributes(createMedia, section);

                XmlElement syncRenderingParams = GetChildNode(resourcePool, "RenderingParams");//从输出JDF文件中得到RenderingParams节点
                section = io.GetSection("Rendering");
                SaveAttributes(syncRenderingParams, section);
                // ColorantDepth is always forced to 1. FZ_AntiAliasLevel falls back to Disable
                // only when the Rendering section has no such key, so a value given in the INI
                // text is kept.
                syncRenderingParams.SetAttribute("ColorantDepth", "1");
                if (!section.Contains("FZ_AntiAliasLevel"))
                {
                    syncRenderingParams.SetAttribute("FZ_AntiAliasLevel", "Disable");
                }
                // RenderingResolution is looked up under RenderingParams, not under ResourcePool,
                // and takes its own section.
                XmlElement syncResoltion = GetChildNode(syncRenderingParams, "RenderingResolution");
                section = io.GetSection("RenderingResolution");
                SaveAttributes(syncResoltion, section);

                XmlElement colorantControl = GetChildNode(resourcePool, "ColorantControl");
                section = io.GetSection("ColorantControl");
                SaveAttributes(colorantControl, section);
                // ColorantOrder is nested in ColorantControl, and SaveColorOrder builds its
                // SeparationSpec children from the numbered ColorantOrder entries.
                XmlElement colorOrder = GetChildNode(colorantControl, "ColorantOrder");
                section = io.GetSection("ColorantOrder");
                SaveColorOrder(colorOrder, section);

                XmlElement SeparationControl = GetChildNode(resourcePool, "SeparationControlParams");
                section = io.GetSection("SeparationControl");
                SaveAttributes(SeparationControl, section);

                XmlElement CurvePool = GetChildNode(resourcePool, "TransferCurvePool");
                // The curve set is rebuilt from the TuneCurveSet section by SaveCurve rather than
                // by SaveAttributes.
                SaveCurve(io, CurvePool);


                XmlElement imageSetterParams = GetChildNode(resourcePool, "ImageSetterParams");
                section = io.GetSection("ImageSetter");
                SaveAttributes(imageSetterParams, section);

                XmlElement InkZoneCalculationParams = GetChildNode(resourcePool, "InkZoneCalculationParams");
                section = io.GetSection("InkZoneCalculation");
                SaveAttributes(InkZoneCalculationParams, section);

                XmlElement MarkInfo = GetChildNode(resourcePool, "FZ_MarkParams");
                section = io.GetSection("MarkInfo");
                SaveAttributes(MarkInfo, section);

                // StandardMark must contain a numeric Number key or int.Parse throws. With
                // Number=2 the loop reads StandardMark0 and StandardMark1 and appends two FZ_Mark
                // children to FZ_MarkParams.
                section = io.GetSection("StandardMark");
                int count = int.Parse((string)section["Number"]);
                for (int i = 0; i < count; ++i)
                {
                    XmlElement node = MarkInfo.OwnerDocument.CreateElement("FZ_Mark");
                    MarkInfo.AppendChild(node);
                    String val = (string)section["StandardMark" + i];
                    SaveStdMark(node, val);
                }

                // CustomMark entries are appended after the standard ones under the same FZ_Mark
                // element name, so once written they can't be told apart by name.
                section = io.GetSection("CustomMark");
                count = int.Parse((string)section["Number"]);
                for (int i = 0; i < count; ++i)
                {
                    XmlElement node = MarkInfo.OwnerDocument.CreateElement("FZ_Mark");
                    MarkInfo.AppendChild(node);
                    String val = (string)section["CustomMark" + i];
                    SaveCustomMark(node, val);
                }
            }
            finally
            {
                s_reader.Close();
            }
        }
        public override String ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();
            // The path is relative to root, so root must be the node that directly contains
            // ResourcePool.
            XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
            try
            {
                XmlElement jtpType = (XmlElement)resourcePool.SelectSingleNode("JtpType");
                writer.WriteLine("[JtpType]");
                WriteAttributes(writer, jtpType);

                XmlElement fontPolicy = (XmlElement)resourcePool.SelectSingleNode("FontPolicy");
                writer.WriteLine("[FontPolicy]");
                WriteAttributes(writer, fontPolicy);

                XmlElement colorSpaceConversion = (XmlElement)resourcePool.SelectSingleNode("ColorSpaceConversionParams");
                writer.WriteLine("[ColorSpaceConversion]");
                WriteAttributes(writer, colorSpaceConversion);

                XmlElement Media = (XmlElement)resourcePool.SelectSingleNode("Media");
                writer.WriteLine("[Media]");
                WriteAttributes(writer, Media);

                XmlElement syncRenderingParams = (XmlElement)resourcePool.SelectSingleNode("RenderingParams");
                writer.WriteLine("[Rendering]");
                WriteAttributes(writer, syncRenderingParams);

                XmlElement resolution = (XmlElement)syncRenderingParams.SelectSingleNode("RenderingResolution");
                writer.WriteLine("[RenderingResolution]");
                WriteAttributes(writer, resolution);

                XmlElement colorantControl = (XmlElement)resourcePool.SelectSingleNode("ColorantControl");
                writer.WriteLine("[ColorantControl]");
                WriteAttributes(writer, colorantControl);

                // The ColorantOrder header is written even when the element is absent, which
                // leaves that section empty.
                XmlElement colorantOrder = (XmlElement)colorantControl.SelectSingleNode("ColorantOrder");
                writer.WriteLine("[ColorantOrder]");
                if (colorantOrder != null)
                {
                    XmlNodeList sepspec = colorantOrder.SelectNodes("SeparationSpec");
                    WriteNodeList(writer, sepspec);
                }
                XmlElement SeparationControl = (XmlElement)resourcePool.SelectSingleNode("SeparationControlParams");
                writer.WriteLine("[SeparationControl]");
                WriteAttributes(writer, SeparationControl);

                XmlElement curvePool = (XmlElement)resourcePool.SelectSingleNode("TransferCurvePool");
                WriteCurve(writer, curvePool);

                XmlElement imageSetterElem = (XmlElement)resourcePool.SelectSingleNode("ImageSetterParams");
                writer.WriteLine("[ImageSetter]");
                WriteAttributes(writer, imageSetterElem);

                XmlElement inkZoneCalculationParamsElem = (XmlElement)resourcePool.SelectSingleNode("InkZoneCalculationParams");
                writer.WriteLine("[InkZoneCalculation]");
                WriteAttributes(writer, inkZoneCalculationParamsElem);

                XmlElement markinfo = (XmlElement)resourcePool.SelectSingleNode("FZ_MarkParams");
                writer.WriteLine("[MarkInfo]");
                WriteAttributes(writer, markinfo);
                // Every FZ_Mark child is written as a StandardMark entry with GetAttrString(elem,
                // ',') as its value, and CustomMark always reports Number=0. Marks saved from
                // CustomMark therefore come back as standard marks on the next read; for example,
                // three FZ_Mark children give Number=3 and StandardMark0 to StandardMark2.
                writer.WriteLine("[StandardMark]");

                XmlNodeList nodes = markinfo.SelectNodes("FZ_Mark");
                writer.WriteLine("Number=" + nodes.Count);
                for (int i = 0; i < nodes.Count; ++i)
                {
                    XmlElement elem = (XmlElement)nodes.Item(i);
                    writer.WriteLine("StandardMark" + i + "=" + GetAttrString(elem, ','));
                }
                writer.WriteLine("[CustomMark]");
                writer.WriteLine("Number=0");

                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, String JobPath)
        {
        }

        /// <summary>
        /// Writes the TuneCurveSet header and attributes, then passes nested curve output to
        /// WriteCurveNode. The pool node passed in must have a TuneCurveSet child.
        /// </summary>
        void WriteCurve(TextWriter writer, XmlElement parentNode)
        {
            XmlElement curveSetElem = (XmlElement)parentNode.SelectSingleNode("TuneCurveSet");
            writer.WriteLine("[TuneCurveSet]");
            WriteAttributes(writer, curveSetElem);
            WriteCurveNode(curveSetElem, writer);
        }
        void SaveCurve(INIFileAccessor iniFile, XmlElement parentNode)
        {
            XmlElement curveSetElem = GetChildNode(parentNode, "TuneCurveSet");
            // RemoveAll drops every attribute and child of the curve set, so it is rebuilt only
            // from the INI text. When the TuneCurveSet section is missing, the set is left empty.
            curveSetElem.RemoveAll();
            System.Collections.Hashtable section = iniFile.GetSection("TuneCurveSet");
            if (section != null)
                SaveCurveNode(curveSetElem, section, CurveType.Parent);
        }

        /// <summary>
        /// table must hold a numeric Number and entries SeparationSpec0 up to Number minus one. For
        /// Number=2 with SeparationSpec0=Cyan and SeparationSpec1=Magenta, two SeparationSpec
        /// elements are appended in that order with those SeparationName values.
        /// </summary>
        void SaveColorOrder(XmlElement parentNode, System.Collections.Hashtable table)
        {
            int count = int.Parse((string)table["Number"]);
            for (int i = 0; i < count; ++i)
            {
                XmlElement elem = parentNode.OwnerDocument.CreateElement("SeparationSpec");
                elem.SetAttribute("SeparationName", (string)table["SeparationSpec" + i]);
                parentNode.AppendChild(elem);
            }
        }
    }
}
