/*
 * Builds, reads and writes the JDF parameters for PDF colour conversion jobs. CreateMinimal adds a
 * PDFColorRealm node with one PDFColorParams node, and PrepareCommit adds input and output page
 * runlists. ReadJdf and WriteJdf convert the PDFColorParams tree to and from INI-style text. That
 * tree nests colour space conversion, input, output, spot colour, preserve black and colour map
 * parameters. Spot colours and colour pairs are variable-length lists, carried as numbered
 * sections with a count key, and WriteJdf replaces their existing elements on every save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using System.IO;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// PDF色彩转换JDF
    /// </summary>
    [ElecrocExtension]
    class PDFColor : JdfWrapper
    {
        /// <summary>
        /// Registers one instance under the PDFColor key when the hub offers the JdfWrapper
        /// packager; otherwise the delegate returns false and nothing is registered.
        /// </summary>
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate
            {
                IKeyedPackager<int, JdfWrapper> s = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (s == null) return false;
                s.Register((int)JdfWrapper.APP_NAME.PDFColor, new PDFColor());
                return true;
            });
        }


     
        /// <summary>
        /// 创建最小JDF文档
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();

            JdfXML jdf = new JdfXML(root);
            XmlElement node = jdf.CreateJDFNode();
            node.SetAttribute("Type", "PDFColorRealm");

            // Only the top-level parameter node is created here; this method does not add the
            // nested nodes that WriteJdf and ReadJdf walk.
            XmlElement parameter = jdf.CreateParamNode("PDFColorParams", "Link100");

            return root;
        }

        /// <summary>
        /// 为提交流程配置JDF
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
      
            // Two runlists are added, in_Page marked available as input and out_Page unavailable
            // as output, both tagged as document usage within Ripping. PDFAccessor then writes the
            // resources into the JDF.
            XmlElement runlist = jdf.CreateRunlist("in_Page", "available", "input");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            runlist = jdf.CreateRunlist("out_Page", "unavailable", "output");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            PDFAccessor.Handler().WriteJDF(root, res);

        }

        /// <summary>
        /// 将参数回写到JDF里
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {

            StringReader sr = new StringReader(param);
            INIFileAccessor file = new INIFileAccessor(sr, false);

            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");

                Hashtable table = null;
                // The top-level section is named PDFColorRealm after the node type, not after the
                // PDFColorParams element it fills; ReadJdf writes the same header.
                table = file.GetSection("PDFColorRealm");

                //保存实时数据到JDF文件
                string param_name = "PDFColorParams";
                XmlElement xml_PDFColor = GetChildNode(resourcePool, param_name);
                SaveAttributes(xml_PDFColor, table);

                param_name = "PCColorSpaceConversionParams";
                XmlElement xml_PCColorSpaceConversion = GetChildNode(xml_PDFColor, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCColorSpaceConversion, table);

                param_name = "PCInputParams";
                XmlElement xml_PCInput = GetChildNode(xml_PCColorSpaceConversion, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCInput, table);

                // Each of the four input colour spaces is matched by its ColorSpace attribute and
                // filled from a section such as PCColorSpaceRGB. A missing element is created and
                // appended, and this loop sets no ColorSpace attribute on it.
                string[] CMYK_ARRAY = new string[4] { "RGB", "CMYK", "Gray", "LAB" };
                foreach (string CMYK in CMYK_ARRAY)
                {
                    XmlElement xml_PCColorSpace = (XmlElement)xml_PCInput.SelectSingleNode("PCColorSpace[@ColorSpace='" + CMYK + "']");
                    if (xml_PCColorSpace == null)
                    {
                        xml_PCColorSpace = xml_PCColorSpaceConversion.OwnerDocument.CreateElement("PCColorSpace");
                        xml_PCInput.AppendChild(xml_PCColorSpace);
                    }
                    param_name = "PCColorSpace" + CMYK;
                    table = file.GetSection(param_name);
                    SaveAttributes(xml_PCColorSpace, table);
                }

                param_name = "PCOutputParams";
                XmlElement xml_PCOutput = GetChildNode(xml_PCColorSpaceConversion, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCOutput, table);

                param_name = "PCSpotColorParams";
                XmlElement xml_PCSpotColor = GetChildNode(xml_PDFColor, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCSpotColor, table);

                // SpotColorCount is read from the PCSpotColorParams section with int.Parse. A
                // missing or non-numeric value throws there, after the earlier nodes have already
                // been updated.
                int SpotColorCount = int.Parse(file.GetValue("PCSpotColorParams", "SpotColorCount"));
                XmlNodeList old_PCSpotColor = xml_PCSpotColor.SelectNodes("PCSpotColor");
                // All existing PCSpotColor children are removed, last first, so the list is
                // rebuilt from the text rather than merged with it.
                for (int j = old_PCSpotColor.Count - 1; j >= 0; --j)
                {
                    xml_PCSpotColor.RemoveChild(old_PCSpotColor[j]);
                }

                // A SpotColorCount of 2 reads sections PCSpotColor0 and PCSpotColor1 into two new
                // elements appended in that order; a count of 0 leaves the list empty.
                for (int i = 0; i < SpotColorCount; ++i)
                {
                    XmlElement sc = xml_PCSpotColor.OwnerDocument.CreateElement("PCSpotColor");
                    xml_PCSpotColor.AppendChild(sc);
                    table = file.GetSection("PCSpotColor" + i);
                    SaveAttributes(sc, table);
                }

                param_name = "PCPreserveBlackParams";
                XmlElement xml_PCPreserveBlack = GetChildNode(xml_PDFColor, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCPreserveBlack, table);

                param_name = "PCColorMapParams";
                XmlElement xml_PCColorMap = GetChildNode(xml_PDFColor, param_name);
                table = file.GetSection(param_name);
                SaveAttributes(xml_PCColorMap, table);

                // Colour pairs follow the same remove-then-rebuild pattern, counted by
                // ColorPairsCount and read from PCColorPair0 onward.
                int ColorPairsCount = int.Parse(file.GetValue("PCColorMapParams", "ColorPairsCount"));
                XmlNodeList old_PCColorPairs = xml_PCColorMap.SelectNodes("PCColorPair");
                for (int j = old_PCColorPairs.Count - 1; j >= 0; --j)
                {
                    xml_PCColorMap.RemoveChild(old_PCColorPairs[j]);
                }
                for (int i = 0; i < ColorPairsCount; ++i)
                {
                    XmlElement cp = xml_PCColorMap.OwnerDocument.CreateElement("PCColorPair");
                    xml_PCColorMap.AppendChild(cp);
                    table = file.GetSection("PCColorPair" + i);
                    SaveAttributes(cp, table);
                }

            }
            finally
            {
                sr.Close();
            }
        }


        /// <summary>
        /// Writes each node as its own section under the names WriteJdf reads. Colour space headers
        /// are built from each element's ColorSpace attribute, so an element whose ColorSpace is
        /// RGB appears as [PCColorSpaceRGB].
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();

            try
            {
                //从JDF文件得到实时数据
                XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");

                XmlElement xml_PDFColor = (XmlElement)(resourcePool.SelectSingleNode("PDFColorParams"));
                writer.WriteLine("[PDFColorRealm]");
                WriteAttributes(writer, xml_PDFColor);

                XmlElement xml_PCColorSpaceConversion = (XmlElement)xml_PDFColor.SelectSingleNode("PCColorSpaceConversionParams");
                writer.WriteLine("[PCColorSpaceConversionParams]");
                WriteAttributes(writer, xml_PCColorSpaceConversion);

                XmlElement xml_PCInput = GetChildNode(xml_PCColorSpaceConversion, "PCInputParams");
                writer.WriteLine("[PCInputParams]");
                WriteAttributes(writer, xml_PCInput);

                XmlNodeList PCColorSpaceList = xml_PCInput.SelectNodes("PCColorSpace");
                foreach (XmlNode csp in PCColorSpaceList)
                {
                    string strHeader = "[PCColorSpace" + csp.Attributes["ColorSpace"].Value + "]";
                    writer.WriteLine(strHeader);
                    WriteAttributes(writer, (XmlElement)csp);
                }

                XmlElement xml_PCOutput = GetChildNode(xml_PCColorSpaceConversion, "PCOutputParams");
                writer.WriteLine("[PCOutputParams]");
                WriteAttributes(writer, xml_PCOutput);

                XmlElement xml_PCSpotColor = GetChildNode(xml_PDFColor, "PCSpotColorParams");
                writer.WriteLine("[PCSpotColorParams]");
                WriteAttributes(writer, xml_PCSpotColor);

                XmlNodeList list_PCSpotColor = xml_PCSpotColor.SelectNodes("PCSpotColor");
                // The count line goes inside the PCSpotColorParams section, ahead of the numbered
                // sections starting at 0, which is where WriteJdf reads SpotColorCount from.
                writer.WriteLine("SpotColorCount=" + list_PCSpotColor.Count);
                int iCount = 0;
                foreach (XmlNode csp in list_PCSpotColor)
                {
                    writer.WriteLine("[PCSpotColor" + iCount + "]");
                    WriteAttributes(writer, (XmlElement)csp);
                    iCount++;
                }

                XmlElement xml_PCPreserveBlack = GetChildNode(xml_PDFColor, "PCPreserveBlackParams");
                writer.WriteLine("[PCPreserveBlackParams]");
                WriteAttributes(writer, xml_PCPreserveBlack);

                XmlElement xml_PCColorMap = GetChildNode(xml_PDFColor, "PCColorMapParams");
                writer.WriteLine("[PCColorMapParams]");
                WriteAttributes(writer, xml_PCColorMap);

                XmlNodeList list_PCColorPairs = xml_PCColorMap.SelectNodes("PCColorPair");
                // ColorPairsCount is likewise written inside the PCColorMapParams section, and the
                // pairs are numbered from 0.
                writer.WriteLine("ColorPairsCount=" + list_PCColorPairs.Count);
                iCount = 0;
                foreach (XmlNode cp in list_PCColorPairs)
                {
                    writer.WriteLine("[PCColorPair" + iCount + "]");
                    WriteAttributes(writer, (XmlElement)cp);
                    iCount++;
                }

                // The text is taken before the finally block closes the writer.
                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }

        }

        /// <summary>
        /// Empty body; calling it leaves the JDF unchanged.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {

        }

    }
}
