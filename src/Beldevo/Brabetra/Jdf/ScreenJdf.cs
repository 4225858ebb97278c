/*
 * Builds and round-trips the JDF parameters of a combined imposition, ripping and imagesetting
 * job. CreateMinimal lays out the parameter nodes, PrepareCommit adds the input and output run
 * lists, WriteOtherParam copies INI sections into those nodes, and ReadOtherParam dumps the nodes
 * back as INI text. Screen and spot-colour selectors and transfer curves have their own encoders,
 * where each selector becomes one slash-separated INI value plus a count key. Ink-saving settings,
 * when enabled on the ICC node, are loaded from a per-plan params.ini and override ICC attributes.
 * Instances are registered with the workflow packager under keys 162 and 163.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class ScreenJdf : OutputJdf
    {
        /// <summary>
        /// Output-type names indexed by the numeric FZ_OutType: 0 is toPressColor, 1 replace, 2
        /// delete, 3 output. WriteSelector uses this table to turn the number into a name.
        /// </summary>
        private string[] outType = new string[]{
                                                 "toPressColor",
                                                 "replace",
                                                 "delete",
                                                 "output"
                                             };

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The callback returns false while the workflow packager cannot be found, and true
            // once both registrations are done.
            ExtPoint.InitCall(() =>
            {
                var server = hub.Find<IKeyedPackager<int, JdfWrapper>>();//workflow system

                if (server == null) return false;

                // Keys 162 and 163 each get their own ScreenJdf instance.
                server.Register(162, new ScreenJdf());
                server.Register(163, new ScreenJdf());

                return true;
            });
        }

        public override XmlElement CreateMinimal()
        {
            XmlElement ret = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(ret);
            // Every parameter below is created on this Combined node with a fixed Link id.
            // CombinedProcessType tags which sub-process (Ripping, ImageSetting or
            // InkZoneCalculation) consumes it; FZ_MarkParams and SpotColorRule carry no tag.
            XmlElement jdfnode = jdf.CreateJDFNode();

            jdfnode.SetAttribute("Type", "Combined");
            jdfnode.SetAttribute("Types", "Imposition Ripping ImageSetting");

            //submethods
            XmlElement param;
            // WriteOtherParam and ReadOtherParam look these nodes up by the same element names, so
            // the names here must match theirs.
            param = jdf.CreateParamNode("JtpType", "Link99");
            param.SetAttribute("JtpType2", "0");

            param = jdf.CreateParamNode("ColorSpaceConversionParams", "Link101");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("Media", "Link102");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("RenderingParams", "Link103");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("ColorantControl", "Link104");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("SeparationControlParams", "Link105");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("TransferCurvePool", "Link106");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("ScreeningParams", "Link107");
            param.SetAttribute("CombinedProcessType", "Ripping");

            param = jdf.CreateParamNode("ImageSetterParams", "Link108");
            param.SetAttribute("CombinedProcessType", "ImageSetting");

            param = jdf.CreateParamNode("InkZoneCalculationParams", "Link109");
            param.SetAttribute("CombinedProcessType", "InkZoneCalculation");

            param = jdf.CreateParamNode("FZ_MarkParams", "Link110");

            param = jdf.CreateParamNode("SpotColorRule", "Link111");

            param = jdf.CreateParamNode("IccParams", "Link112");
            param.SetAttribute("CombinedProcessType", "Ripping");

            return ret;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            //input
            OutputJdf.PrepareInput(jdf, res);

            //output
            XmlElement output = jdf.CreateRunlist("out_Dot", "unavailable", "output");
            output.SetAttribute("ProcessUsage", "Document");
            output.SetAttribute("CombinedProcessType", "Ripping");
        }

        /// <summary>
        /// Copies INI sections onto their matching resource-pool nodes. The ICC and rendering steps
        /// depend on the order noted below.
        /// </summary>
        protected override void WriteOtherParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            Hashtable table = null;

            XmlElement jtp = GetChildNode(resPool, "JtpType");
            // GetSection is passed on unchecked, so a section missing from the INI reaches
            // SaveAttributes as whatever GetSection returns for it.
            table = iniFile.GetSection("JtpType");
            SaveAttributes(jtp, table);

            //ColorConversion
            XmlElement ccv = GetChildNode(resPool, "ColorSpaceConversionParams");
            table = iniFile.GetSection("ColorSpaceConversion");
            SaveAttributes(ccv, table);
            // These three are set after SaveAttributes, and SetAttribute replaces existing values,
            // so they win over anything the ColorSpaceConversion section holds.
            ccv.SetAttribute("FZ_UsePDLValue", "false");
            ccv.SetAttribute("FZ_DeviceColor", "false");
            ccv.SetAttribute("FZ_CIEToDevice", "default");
            //Render
            XmlElement render = GetChildNode(resPool, "RenderingParams");
            table = iniFile.GetSection("RenderingParams");
            SaveAttributes(render, table);
            // The rendering table is kept aside because table is reused for the ICC section before
            // the anti-alias check below.
            Hashtable renderTable = table;

            //ICC
            XmlElement icc = GetChildNode(resPool, "IccParams");
            table = iniFile.GetSection("IccParams");
            SaveAttributes(icc, table);
            // This must run after SaveAttributes on the ICC node, because it reads UseInkSave and
            // InkSavePlanName from the attributes just copied.
            WriteInkSaveParam(icc);

            // ColorantDepth is forced to 1 regardless of the INI. FZ_AntiAliasLevel defaults to
            // Disable only when the RenderingParams section is absent or lacks that key.
            render.SetAttribute("ColorantDepth", "1");
            if (renderTable == null || !renderTable.Contains("FZ_AntiAliasLevel"))
            {
                render.SetAttribute("FZ_AntiAliasLevel", "Disable");
            }
            //curve&gray conv
            XmlElement curve = GetChildNode(resPool, "TransferCurvePool");
            // SaveCurve reads its own per-curve sections, so no single section is fetched here.
            SaveCurve(iniFile, curve);
            //screen
            XmlElement screen = GetChildNode(resPool, "ScreeningParams");
            table = iniFile.GetSection("ScreeningParams");
            SaveAttributes(screen, table);

            table = iniFile.GetSection("ColorSelector");
            // ScreeningParams attributes are applied first. The ColorSelector section is then
            // expanded into selector child elements of the same screen node.
            SaveSelector(screen, table);

            //inkzone
            XmlElement ink = GetChildNode(resPool, "InkZoneCalculationParams");
            table = iniFile.GetSection("InkZoneCalculation");
            SaveAttributes(ink, table);

            //spotrule
            XmlElement spot = GetChildNode(resPool, "SpotColorRule");
            table = iniFile.GetSection("SpotColorRule");
            SaveAttributes(spot, table);
        }
        /// <summary>
        /// 写墨量控制项
        /// </summary>
        /// <param name="iccNode"></param>
        private void WriteInkSaveParam(XmlElement iccNode)
        {
            // Only the exact string "true" enables ink saving. A missing attribute gives an empty
            // string and leaves the node unchanged, as does an empty plan name.
            string useInkSave = iccNode.GetAttribute("UseInkSave");
            if (useInkSave == "true")
            {
                string inkPlanName = iccNode.GetAttribute("InkSavePlanName");
                if (inkPlanName != null && inkPlanName != "")
                {
                    // The plan lives in a directory named after it under INK_SAVE_DIR, holding
                    // params.ini and the two device-link profiles referenced below. If params.ini
                    // is missing, the StreamReader constructor throws.
                    string dirPath = InkSaveParam.INK_SAVE_DIR + "\\" + inkPlanName;
                    string iniPath = dirPath + "\\params.ini";

                    var ir = new StreamReader(iniPath);
                    var iniFile = new INIFileAccessor(ir);
                    var para = InkSaveParam.CreateFromINI(inkPlanName, iniFile);

                    // Ink saving switches the ICC node to device-link profiles from the plan
                    // directory and keeps only pure-colour preservation on. It also clears DesICC
                    // and maps the plan's flags and colour intents onto the node.
                    iccNode.SetAttribute("PureColorPrsv", "true");
                    iccNode.SetAttribute("DualColorPrsv", "false");
                    iccNode.SetAttribute("ThreeColorPrsv", "false");
                    iccNode.SetAttribute("SolidColorPrsv", "false");
                    iccNode.SetAttribute("ApplyToSpot", para.ApplyToSpot ? "true" : "false");
                    iccNode.SetAttribute("OnlyArtLine", para.OnlyArtLine ? "true" : "false");
                    iccNode.SetAttribute("RgbBlackControl", para.RgbBlackControl ? "true" : "false");
                    iccNode.SetAttribute("UseICC", "true");
                    iccNode.SetAttribute("CMYKProfile", "Device Link");
                    iccNode.SetAttribute("RGBProfile", "Device Link");
                    iccNode.SetAttribute("CMYKProVal", dirPath + "\\cmykcmykdevicelink");
                    iccNode.SetAttribute("RGBProVal", dirPath + "\\rgbcmykdevicelink");
                    iccNode.SetAttribute("DesICC", "");
                    iccNode.SetAttribute("MainColorShow", InkSaveParam.GetColorIntentName(para.MainColorIntent));
                    iccNode.SetAttribute("CMYKColorShow", para.EnableCmykColorIntent ? "true" : "false");
                    iccNode.SetAttribute("CMYKColorShowVal", InkSaveParam.GetColorIntentName(para.CmykColorIntent));
                    iccNode.SetAttribute("RGBColorShow", para.EnableRgbColorIntent ? "true" : "false");
                    iccNode.SetAttribute("RGBColorShowVal", InkSaveParam.GetColorIntentName(para.RgbColorIntent));
                }
            }
        }

        /// <summary>
        /// Writes each node as an INI section header followed by its attributes, using the section
        /// names WriteOtherParam reads back. If SelectSingleNode finds no node, the cast yields
        /// null and that null is handed to WriteAttributes.
        /// </summary>
        protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
            //JTP
            XmlElement jtp = (XmlElement)resPool.SelectSingleNode("JtpType");
            writer.WriteLine("[JtpType]");
            WriteAttributes(writer, jtp);

            //icc
            XmlElement icc = (XmlElement)resPool.SelectSingleNode("IccParams");
            writer.WriteLine("[IccParams]");
            WriteAttributes(writer, icc);

            //Color
            XmlElement ccv = (XmlElement)resPool.SelectSingleNode("ColorSpaceConversionParams");
            writer.WriteLine("[ColorSpaceConversion]");
            WriteAttributes(writer, ccv);

            //Curve
            XmlElement curve = (XmlElement)resPool.SelectSingleNode("TransferCurvePool");
            // WriteCurve emits its own section headers, one per curve set present.
            WriteCurve(writer, curve);
            //screen
            XmlElement screen = (XmlElement)resPool.SelectSingleNode("ScreeningParams");
            writer.WriteLine("[ScreeningParams]");
            WriteAttributes(writer, screen);
            // ColorSelector is written from the same ScreeningParams node, matching where
            // SaveSelector places the selector elements.
            writer.WriteLine("[ColorSelector]");
            WriteSelector(writer, screen);

            //ink zone
            XmlElement ink = (XmlElement)resPool.SelectSingleNode("InkZoneCalculationParams");
            writer.WriteLine("[InkZoneCalculation]");
            WriteAttributes(writer, ink);

            //spot rule
            XmlElement spot = (XmlElement)resPool.SelectSingleNode("SpotColorRule");
            writer.WriteLine("[SpotColorRule]");
            WriteAttributes(writer, spot);
        }

        /// <summary>
        /// No external links are resolved for this job type, so the JDF is left unchanged.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }

        /// <summary>
        /// Writes one INI section per curve-set child that exists and skips absent ones. Each
        /// section holds the node's attributes followed by its curve data.
        /// </summary>
        private void WriteCurve(TextWriter writer, XmlElement parentNode)
        {
            string[] names = new string[]{
                                           "TransferCurveSet",
                                           "TuneCurveSet",
                                           "IntendedCurveSet",
                                           "DotGainCurveSet",
                                           "GTransferCurveSet",
                                           "GTuneCurveSet",
                                           "GIntendedCurveSet",
                                           "GDotGainCurveSet",
                                       };

            foreach (string name in names)
            {
                XmlElement curveNode = (XmlElement)parentNode.SelectSingleNode(name);

                if (curveNode == null)
                    continue;

                writer.WriteLine("[" + name + "]");
                WriteAttributes(writer, curveNode);
                WriteCurveNode(curveNode, writer);
            }
        }

        /// <summary>
        /// Rebuilds each curve-set child from the INI section of the same name. names[i] pairs with
        /// types[i], so both arrays must keep the same order and length.
        /// </summary>
        private void SaveCurve(INIFileAccessor iniFile, XmlElement parentNode)
        {
            string[] names = new string[]{
                                           "TransferCurveSet",
                                           "TuneCurveSet",
                                           "IntendedCurveSet",
                                           "DotGainCurveSet",
                                           "GTransferCurveSet",
                                           "GTuneCurveSet",
                                           "GIntendedCurveSet",
                                           "GDotGainCurveSet",
                                       };
            CurveType[] types = new CurveType[]{
                                                    CurveType.TransferCurveSet,
                                                    CurveType.TuneCurveSet,
                                                    CurveType.IntendedCurveSet,
                                                    CurveType.IntendedCurveSet,
                                                    CurveType.TransferCurveSet,
                                                    CurveType.TuneCurveSet,
                                                    CurveType.IntendedCurveSet,
                                                    CurveType.IntendedCurveSet
                                                };

            for (int i = 0; i < names.Length; i++)
            {
                Hashtable table = iniFile.GetSection(names[i]);
                if (table == null)
                    continue;

                XmlElement curveNode = GetChildNode(parentNode, names[i]);
                // RemoveAll clears the node's existing attributes and children first, so values
                // from an earlier configuration do not survive. Sections missing from the INI
                // leave their node untouched.
                curveNode.RemoveAll();
                if (table != null)
                    SaveCurveNode(curveNode, table, types[i]);
            }
        }

        private void SaveColorOrder(XmlElement parentNode,Hashtable table)
        {
            // Reads Number, then keys SeparationSpec0 through SeparationSpec{Number-1}, appending
            // one SeparationSpec element per name. A missing or non-numeric Number makes int.Parse
            // throw.
            int num = int.Parse((string)table["Number"]);
            for (int i = 0; i < num; i++)
            {
                XmlElement newElem = parentNode.OwnerDocument.CreateElement("SeparationSpec");
                newElem.SetAttribute("SeparationName", (string)table["SeparationSpec" + i]);
                parentNode.AppendChild(newElem);
            }
        }

        /// <summary>
        /// Each ScreenSelector child becomes one line such as
        /// ScreenSelector0=(Cyan)/Round/output/..., with fields separation, family, output type,
        /// grayscale level, angle, frequency, point size, high and low dot size. A SeparationNumber
        /// count line follows, and the G-prefixed selectors use their own keys.
        /// </summary>
        private void WriteSelector(TextWriter writer, XmlElement parentNode)
        {
            string[] nodes = new string[2] { "ScreenSelector", "GScreenSelector" };
            string[] numNodes = new string[2] { "SeparationNumber", "GSeparationNumber" };

            for (int t = 0; t < nodes.Length; t++)
            {
                XmlNodeList list = parentNode.SelectNodes(nodes[t]);
                int i = 0;
                foreach (XmlElement scr in list)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(nodes[t]).Append(i).Append('=');
                    sb.Append('(').Append(scr.GetAttribute("Separation")).Append(')');
                    sb.Append('/').Append(scr.GetAttribute("ScreeningFamily"));
                    // The XPath starts with //, so it searches the whole document's ColorantOrder
                    // rather than just this selector. A separation listed there is written as
                    // output, otherwise as delete.
                    var outNode = scr.SelectSingleNode("//ColorantOrder/SeparationSpec[@SeparationName='" + scr.GetAttribute("Separation") + "']");
                    sb.Append('/').Append(outNode == null ? outType[2] : outType[3]);
                    sb.Append('/').Append(scr.GetAttribute("FZ_GrayscaleLevel"));
                    sb.Append('/').Append(scr.GetAttribute("Angle"));
                    sb.Append('/').Append(scr.GetAttribute("Frequency"));
                    sb.Append('/').Append(scr.GetAttribute("FZ_FrequencyPointSize"));
                    sb.Append('/').Append(scr.GetAttribute("FZ_HighDensityDotSize"));
                    sb.Append('/').Append(scr.GetAttribute("FZ_LowDensityDotSize"));

                    writer.WriteLine(sb.ToString());
                    ++i;
                }
                // The count is written after the entries and equals the number of selector lines,
                // or 0 when there are none.
                writer.WriteLine(numNodes[t] + "=" + i);
            }

            // Spot selectors write two lines each: the selector line with the output type as a
            // name, and a SpotInfo line with the raw FZ_OutType number, the replacement colour and
            // the CMYK values.
            nodes = new string[2] { "SpotColorSelector", "GSpotColorSelector" };
            numNodes = new string[2] { "SpotNumber", "GSpotNumber" };
            string[] info = new string[2] { "SpotInfo", "GSpotInfo" };

            for (int t = 0; t < nodes.Length; t++)
            {
                XmlNodeList list = parentNode.SelectNodes(nodes[t]);
                int i = 0;
                foreach (XmlElement scr in list)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(nodes[t]).Append(i).Append('=');
                    sb.Append('(').Append(scr.GetAttribute("spotSeparation")).Append(')');
                    sb.Append('/').Append(scr.GetAttribute("spotScreeningFamily"));
                    var spotCtlNode = scr.SelectSingleNode("./SpotInfo");
                    // Each spot selector requires a SpotInfo child carrying FZ_OutType. The value
                    // is used as an index into outType, so "1" prints replace.
                    var attr = spotCtlNode.Attributes["FZ_OutType"].Value; ;
                    sb.Append('/').Append(outType[int.Parse(attr)]);
                    sb.Append('/').Append(scr.GetAttribute("spotFZ_GrayscaleLevel"));
                    sb.Append('/').Append(scr.GetAttribute("spotAngle"));
                    sb.Append('/').Append(scr.GetAttribute("spotFrequency"));
                    sb.Append('/').Append(scr.GetAttribute("spotFZ_FrequencyPointSize"));
                    sb.Append('/').Append(scr.GetAttribute("spotFZ_HighDensityDotSize"));
                    sb.Append('/').Append(scr.GetAttribute("spotFZ_LowDensityDotSize"));
                    writer.WriteLine(sb.ToString());

                    sb = new StringBuilder();

                    var spinfo = (XmlElement)scr.SelectSingleNode("SpotInfo");
                    sb.Append(info[t]).Append(i).Append('=');
                    sb.Append('(').Append(scr.GetAttribute("spotSeparation")).Append(')');
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_OutType"));
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_ReplaceBy"));
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_Cyan"));
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_Magenta"));
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_Yellow"));
                    sb.Append('/').Append(spinfo.GetAttribute("FZ_Black"));
                    writer.WriteLine(sb.ToString());

                    ++i;
                }
                writer.WriteLine(numNodes[t] + "=" + i);
            }
        }

        /// <summary>
        /// Turns the INI form back into selector elements. The count key decides how many indexed
        /// entries are read, and an absent or empty count skips that selector kind.
        /// </summary>
        private void SaveSelector(XmlElement parentNode, Hashtable table)
        {
            string[] nodes = new string[] { "ScreenSelector", "GScreenSelector" };
            string[] numNodes = new string[] { "SeparationNumber", "GSeparationNumber" };

            for (int t = 0; t < nodes.Length; t++)
            {
                string g = (string)table[numNodes[t]];
                if (g == null || g == string.Empty)
                    continue;
                int num = int.Parse(g);
                for (int i = 0; i < num; i++)
                {
                    // The expected form is
                    // (Separation)/Family/GrayscaleLevel/Angle/Frequency/PointSize/High/Low, with
                    // '(' as the first character. For (Cyan)/Round/..., leftPos 0 and rightPos 6
                    // give Substring(1, 4) = Cyan.
                    string str = (string)table[nodes[t] + i];
                    int leftPos = str.IndexOf('(');
                    int rightPos = str.IndexOf('/');
                    string node = str.Substring(leftPos + 1, rightPos - 2);
                    // Fewer than seven slash fields after the separation make the attr lookups
                    // below throw IndexOutOfRangeException.
                    string[] attr = str.Substring(rightPos + 1).Split('/');
                    XmlElement newElem = parentNode.OwnerDocument.CreateElement(nodes[t]);
                    newElem.SetAttribute("Separation", node);
                    newElem.SetAttribute("ScreeningFamily", attr[0]);
                    newElem.SetAttribute("FZ_GrayscaleLevel", attr[1]);
                    newElem.SetAttribute("Angle", attr[2]);
                    newElem.SetAttribute("Frequency", attr[3]);
                    newElem.SetAttribute("FZ_FrequencyPointSize", attr[4]);
                    newElem.SetAttribute("FZ_HighDensityDotSize", attr[5]);
                    newElem.SetAttribute("FZ_LowDensityDotSize", attr[6]);
                    parentNode.AppendChild(newElem);
                }
            }

            nodes = new string[] { "SpotColorSelector", "GSpotColorSelector" };
            numNodes = new string[] { "SpotNumber", "GSpotNumber" };
            string[] infoNodes = new string[] { "SpotInfo", "GSpotInfo" };

            // Spot selectors use the same layout but spot-prefixed attribute names.
            for (int t = 0; t < nodes.Length; t++)
            {
                string g = (string)table[numNodes[t]];
                if (g == null || g == string.Empty)
                    continue;
                int num = int.Parse((string)table[numNodes[t]]);
                for (int i = 0; i < num; i++)
                {
                    string str = (string)table[nodes[t] + i];
                    int leftPos = str.IndexOf('(');
                    int rightPos = str.IndexOf('/');
                    string node = str.Substring(leftPos + 1, rightPos - 2);
                    string[] attr = str.Substring(rightPos + 1).Split('/');
                    XmlElement newElem = parentNode.OwnerDocument.CreateElement(nodes[t]);
                    newElem.SetAttribute("spotSeparation", node);
                    newElem.SetAttribute("spotScreeningFamily", attr[0]);
                    newElem.SetAttribute("spotFZ_GrayscaleLevel", attr[1]);
                    newElem.SetAttribute("spotAngle", attr[2]);
                    newElem.SetAttribute("spotFrequency", attr[3]);
                    newElem.SetAttribute("spotFZ_FrequencyPointSize", attr[4]);
                    newElem.SetAttribute("spotFZ_HighDensityDotSize", attr[5]);
                    newElem.SetAttribute("spotFZ_LowDensityDotSize", attr[6]);
                    parentNode.AppendChild(newElem);
                }
            }

            // SpotInfo entries attach to spot selectors created in the loop above, so this loop
            // must run after it. numNodes now holds SpotNumber and GSpotNumber, so each info count
            // equals its selector count.
            for (int i = 0; i < infoNodes.Length; i++)
            {
                string g = (string)table[numNodes[i]];
                if (g == null || g == string.Empty)
                    continue;
                int num = int.Parse((string)table[numNodes[i]]);
                string node = infoNodes[i];
                for (int j = 0; j < num; j++)
                {
                    string str = (string)table[node + j];
                    // The expected form is (Separation)/OutType/ReplaceBy/C/M/Y/K. Out type and
                    // replacement are copied as text, while the CMYK fields are parsed as
                    // invariant floats, with unparsable values becoming 0.
                    string[] attr = str.Split('/');
                    var fVAttr = attr.Select(o => {
                        float f;
                        float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out f);
                        return f;
                    }).ToArray(); ;
                    XmlElement newElem = parentNode.OwnerDocument.CreateElement("SpotInfo");
                    newElem.SetAttribute("FZ_OutType", attr[1]);
                    newElem.SetAttribute("FZ_ReplaceBy", attr[2]);
                    newElem.SetAttribute("FZ_Cyan", fVAttr[3].ToString(CultureInfo.InvariantCulture));
                    newElem.SetAttribute("FZ_Magenta", fVAttr[4].ToString(CultureInfo.InvariantCulture));
                    newElem.SetAttribute("FZ_Yellow", fVAttr[5].ToString(CultureInfo.InvariantCulture));
                    newElem.SetAttribute("FZ_Black", fVAttr[6].ToString(CultureInfo.InvariantCulture));
                    // Strips the enclosing parentheses, e.g. (Orange) becomes Orange, to find the
                    // selector whose spotSeparation matches. If no such selector exists,
                    // SelectSingleNode returns null and the AppendChild call throws
                    // NullReferenceException.
                    string selector = attr[0].Substring(1, attr[0].Length - 2);
                    string xpath = string.Format("{0}[@spotSeparation='{1}']", nodes[i], selector);
                    var parNode = (XmlElement)parentNode.SelectSingleNode(xpath);
                    parNode.AppendChild(newElem);
                }
            }
        }
    }
}
