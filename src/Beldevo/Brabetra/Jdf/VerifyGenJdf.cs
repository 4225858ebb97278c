/*
 * Registers a combined imposition, ripping and image-setting job type and maps its settings
 * between INI text and JDF. CreateMinimal lays out the parameter nodes. PrepareCommit adds one
 * input run list, filled by a resource handler, and two output run lists. WriteJdf and ReadJdf
 * walk the same parameter groups in the same order, in opposite directions. Screen selectors are
 * the one group not mapped attribute for attribute: SaveSelector unpacks slash-separated INI
 * values into ScreenSelector, SpotColorSelector and SpotInfo elements, and WriteSelector packs
 * them back into that text form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class VerifyGenJdf : OutputJdf
    {
        /// <summary>
        /// Uses the same deferred registration as Proof2Jdf: it returns false while no JdfWrapper
        /// packager is found, and otherwise registers one instance under key 45.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate
            {
                var pkg = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (pkg == null) return false;

                pkg.Register(45, new VerifyGenJdf());

                return true;
            });
        }

        /// <summary>
        /// The JDF node is a Combined node that lists three process types, and JtpType starts with
        /// JtpType2 set to 0. Every node after JtpType is tagged with its CombinedProcessType:
        /// Ripping for all but ImageSetterParams, which gets ImageSetting.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();

            JdfXML xmldoc = new JdfXML(root);

            XmlElement jdfNode = xmldoc.CreateJDFNode();
            jdfNode.SetAttribute("Type", "Combined");
            jdfNode.SetAttribute("Types", "Imposition Ripping ImageSetting");
            XmlElement node = xmldoc.CreateParamNode("JtpType", "Link99");
            node.SetAttribute("JtpType2", "0");
            node = xmldoc.CreateParamNode("Media", "Link100");
            node.SetAttribute("CombinedProcessType", "Ripping");
            node = xmldoc.CreateParamNode("RenderingParams", "Link101");
            node.SetAttribute("CombinedProcessType", "Ripping");
            node = xmldoc.CreateParamNode("ColorantControl", "Link102");
            node.SetAttribute("CombinedProcessType", "Ripping");
            node = xmldoc.CreateParamNode("SeparationControlParams", "Link103");
            node.SetAttribute("CombinedProcessType", "Ripping");
            node = xmldoc.CreateParamNode("ScreeningParams", "Link104");
            node.SetAttribute("CombinedProcessType", "Ripping");

            //输出部分
            node = xmldoc.CreateParamNode("ImageSetterParams", "Link105");
            node.SetAttribute("CombinedProcessType", "ImageSetting");

            return root;
        }

        /// <summary>
        /// The input run list is created before the handler under key 2 writes the resources into
        /// root. The out_Dot and out_Page output run lists are appended afterwards, both marked
        /// unavailable and tagged for Ripping.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<Beldevo.Brabetra.Stock.IResource> res)
        {
            JdfXML xmldoc = new JdfXML(root);

            // 输入部分
            XmlElement runlist = xmldoc.CreateRunlist("in_Page", "available", "input");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            var factory = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            var readerHandle = factory.Make(2);
            readerHandle.WriteJDF(root, res);

            // 输出部分
            runlist = xmldoc.CreateRunlist("out_Dot", "unavailable", "output");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");

            runlist = xmldoc.CreateRunlist("out_Page", "unavailable", "output");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
        }

        /// <summary>
        /// Image parameters are written after separation parameters here, the same order ReadJdf
        /// reads them in; the INI reader is closed in finally.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            Util.INIFileAccessor iniFile = new Util.INIFileAccessor(reader);

            try
            {
                XmlElement resPool = GetChildNode(root, "ResourcePool");

                WriteColorParam(iniFile, resPool);
                WriteMediaParam(iniFile, resPool);
                WriteRenderingParam(iniFile, resPool);
                WriteSeparationParam(iniFile, resPool);
                WriteImageParam(iniFile, resPool);
                WriteOtherParam(iniFile, resPool);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Writes JtpType, the extra RenderingParams attributes, ScreeningParams with its
        /// selectors, and ChecksumParams, each from the INI section of the same name.
        /// </summary>
        protected override void WriteOtherParam(Util.INIFileAccessor iniFile, XmlElement resPool)
        {
            Hashtable table = null;

            XmlElement elem = GetChildNode(resPool, "JtpType");
            table = iniFile.GetSection("JtpType");
            SaveAttributes(elem, table);

            XmlElement elem3 = GetChildNode(resPool, "RenderingParams");
            table = iniFile.GetSection("RenderingParams");
            SaveAttributes(elem3, table);
            // ColorantDepth is set after SaveAttributes, so it ends up as 1 whatever the
            // RenderingParams section holds.
            elem3.SetAttribute("ColorantDepth", "1");
            //抗锯齿
            if (!table.Contains("FZ_AntiAliasLevel"))
            {
                // Anti-aliasing defaults to Disable only when the section has no FZ_AntiAliasLevel
                // key; a value from the INI is kept as saved.
                elem3.SetAttribute("FZ_AntiAliasLevel", "Disable");
            }

            XmlElement elem7 = GetChildNode(resPool, "ScreeningParams");
            table = iniFile.GetSection("ScreeningParams");
            SaveAttributes(elem7, table);
            // The ColorSelector section is not copied as attributes; SaveSelector turns its
            // numbered entries into child elements of ScreeningParams.
            table = iniFile.GetSection("ColorSelector");
            SaveSelector(elem7, table);

            XmlElement elem8 = GetChildNode(resPool, "ChecksumParams");
            table = iniFile.GetSection("ChecksumParams");
            SaveAttributes(elem8, table);
        }

        /// <summary>
        /// Reads back only JtpType, ScreeningParams with its ColorSelector section, and
        /// ChecksumParams; RenderingParams is not written here.
        /// </summary>
        protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement elem = (XmlElement)resPool.SelectSingleNode("JtpType");
            writer.WriteLine("[JtpType]");
            WriteAttributes(writer, elem);

            XmlElement elem3 = (XmlElement)resPool.SelectSingleNode("ScreeningParams");
            writer.WriteLine("[ScreeningParams]");
            WriteAttributes(writer, elem3);
            // WriteSelector emits the ScreenSelector and SpotColorSelector children as the
            // numbered lines and count keys that SaveSelector reads, placed under this header.
            writer.WriteLine("[ColorSelector]");
            WriteSelector(writer, elem3);

            XmlElement elem4 = (XmlElement)resPool.SelectSingleNode("ChecksumParams");
            writer.WriteLine("[ChecksumParams]");
            WriteAttributes(writer, elem4);
        }

        /// <summary>
        /// Turns the ResourcePool into INI text in the same group order WriteJdf uses. The text is
        /// taken after Close, which a StringWriter allows because it keeps its buffer.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            XmlNode resPool = root.SelectSingleNode("ResourcePool");
            StringWriter writer = new StringWriter();

            try
            {
                ReadColorParam(resPool, writer);
                ReadMediaParam(resPool, writer);
                ReadRenderingParam(resPool, writer);
                ReadSeparationParam(resPool, writer);
                ReadImageParam(resPool, writer);
                ReadOtherParam(resPool, writer);
            }
            finally
            {
                writer.Close();
            }

            return writer.ToString();
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }

        /// <summary>
        /// Parses with invariant culture and any number style. On failure TryParse leaves 0, so
        /// "12.5" gives 12.5 and "abc" gives 0 instead of throwing.
        /// </summary>
        static Func<string, float> ConvertToFloat =
            o =>
            {
                float x;
                float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                return x;
            };

        /// <summary>
        /// Expects SeparationNumber and SpotNumber count keys, then entries numbered from 0 in the
        /// form WriteSelector produces: the separation in parentheses followed by seven
        /// slash-separated fields. A missing count key or an entry with fewer fields throws.
        /// </summary>
        void SaveSelector(XmlElement parentNode, Hashtable table)
        {
            int count = int.Parse((string)table["SeparationNumber"]);
            int index = 0;
            for (; index < count; index++)
            {
                string str = (string)table["ScreenSelector" + index];
                int firstIndex = str.IndexOf('(');
                int lastIndex = str.LastIndexOf(')');
                // The length lastIndex - 1 is right only when '(' is the first character. For
                // "(Black)/Round/..." firstIndex is 0 and lastIndex is 6, so Substring(1, 5)
                // yields Black.
                string sep = str.Substring(firstIndex + 1, lastIndex - 1);
                char[] splitter1 = { '/' };
                // Skipping to lastIndex + 2 drops the ")/" pair, leaving seven fields that fill
                // the attributes below by position.
                string[] values = str.Substring(lastIndex + 2).Split(splitter1);

                XmlElement elem = parentNode.OwnerDocument.CreateElement("ScreenSelector");
                elem.SetAttribute("Separation", sep);
                elem.SetAttribute("ScreeningFamily", values[0]);
                elem.SetAttribute("FZ_GrayscaleLevel", values[1]);
                elem.SetAttribute("Angle", values[2]);
                elem.SetAttribute("Frequency", values[3]);
                elem.SetAttribute("FZ_FrequencyPointSize", values[4]);
                elem.SetAttribute("FZ_HighDensityDotSize", values[5]);
                elem.SetAttribute("FZ_LowDensityDotSize", values[6]);
                parentNode.AppendChild(elem);
            }

            // Spot entries use the same text layout but spot-prefixed attribute names; count keeps
            // the SpotNumber value for the SpotInfo loop that follows.
            count = int.Parse((string)table["SpotNumber"]);
            index = 0;
            for (; index < count; index++)
            {
                string str = (string)table["SpotColorSelector" + index];
                int firstIndex = str.IndexOf('(');
                int lastIndex = str.LastIndexOf(')');
                string sep = str.Substring(firstIndex + 1, lastIndex - 1);
                char[] splitter1 = { '/' };
                string[] values = str.Substring(lastIndex + 2).Split(splitter1);

                XmlElement elem = parentNode.OwnerDocument.CreateElement("SpotColorSelector");
                elem.SetAttribute("spotSeparation", sep);
                elem.SetAttribute("spotScreeningFamily", values[0]);
                elem.SetAttribute("spotFZ_GrayscaleLevel", values[1]);
                elem.SetAttribute("spotAngle", values[2]);
                elem.SetAttribute("spotFrequency", values[3]);
                elem.SetAttribute("spotFZ_FrequencyPointSize", values[4]);
                elem.SetAttribute("spotFZ_HighDensityDotSize", values[5]);
                elem.SetAttribute("spotFZ_LowDensityDotSize", values[6]);
                parentNode.AppendChild(elem);
            }
            // This loop runs only after every SpotColorSelector has been appended, because each
            // SpotInfo goes under the selector whose spotSeparation matches. An entry naming a
            // separation with no selector hits a null reference.
            index = 0;
            for (; index < count; index++)
            {
                string str = (string)table["SpotInfo" + index];                
                string[] infos = str.Split('/');

                //转浮点数
                var infos1 = infos.Select(ConvertToFloat).ToArray();

                XmlElement elem = parentNode.OwnerDocument.CreateElement("SpotInfo");
                // Fields 1 to 4 are parsed as floats and written back with invariant culture. So
                // "(Spot1)/10/20.50/0/x" yields FZ_Cyan 10, FZ_Magenta 20.5, FZ_Yellow 0 and
                // FZ_Black 0. Field 0, the name in parentheses, parses to 0 and is not used.
                elem.SetAttribute("FZ_Cyan", infos1[1].ToString(CultureInfo.InvariantCulture));
                elem.SetAttribute("FZ_Magenta", infos1[2].ToString(CultureInfo.InvariantCulture));
                elem.SetAttribute("FZ_Yellow", infos1[3].ToString(CultureInfo.InvariantCulture));
                elem.SetAttribute("FZ_Black", infos1[4].ToString(CultureInfo.InvariantCulture));
                
                // Drops the first and last characters, so "(Spot1)" becomes Spot1 for the XPath
                // lookup.
                var sep = infos[0].Substring(1,infos[0].Length - 2);
                string xpath = String.Format("{0}[@spotSeparation='{1}']", "SpotColorSelector", sep);
                XmlElement spotColorSelector = (XmlElement)parentNode.SelectSingleNode(xpath);
                spotColorSelector.AppendChild(elem);
            }
        }

        /// <summary>
        /// Inverse of SaveSelector: children are numbered from 0 in document order and the count
        /// line follows the entries, so the keys SaveSelector reads come out matching. A SpotInfo
        /// line is written right after each spot selector line.
        /// </summary>
        void WriteSelector(TextWriter writer, XmlElement parentNode)
        {
            XmlNodeList nodeList = parentNode.SelectNodes("ScreenSelector");
            int index = 0;
            foreach (XmlElement elem in nodeList)
            {
                StringBuilder value1 = new StringBuilder();
                value1.Append("ScreenSelector").Append(index).Append('=');
                value1.Append('(').Append(elem.GetAttribute("Separation")).Append(')');
                value1.Append('/').Append(elem.GetAttribute("ScreeningFamily"));
                value1.Append('/').Append(elem.GetAttribute("FZ_GrayscaleLevel"));
                value1.Append('/').Append(elem.GetAttribute("Angle"));
                value1.Append('/').Append(elem.GetAttribute("Frequency"));
                value1.Append('/').Append(elem.GetAttribute("FZ_FrequencyPointSize"));
                value1.Append('/').Append(elem.GetAttribute("FZ_HighDensityDotSize"));
                value1.Append('/').Append(elem.GetAttribute("FZ_LowDensityDotSize"));
                writer.WriteLine(value1.ToString());

                index++;
            }
            // index now equals the number of ScreenSelector lines written, so four entries give
            // SeparationNumber=4.
            writer.WriteLine("SeparationNumber=" + index);

            nodeList = parentNode.SelectNodes("SpotColorSelector");
            index = 0;
            foreach (XmlElement elema in nodeList)
            {
                StringBuilder value1 = new StringBuilder();
                value1.Append("SpotColorSelector").Append(index).Append('=');
                value1.Append('(').Append(elema.GetAttribute("spotSeparation")).Append(')');
                value1.Append('/').Append(elema.GetAttribute("spotScreeningFamily"));
                value1.Append('/').Append(elema.GetAttribute("spotFZ_GrayscaleLevel"));
                value1.Append('/').Append(elema.GetAttribute("spotAngle"));
                value1.Append('/').Append(elema.GetAttribute("spotFrequency"));
                value1.Append('/').Append(elema.GetAttribute("spotFZ_FrequencyPointSize"));
                value1.Append('/').Append(elema.GetAttribute("spotFZ_HighDensityDotSize"));
                value1.Append('/').Append(elema.GetAttribute("spotFZ_LowDensityDotSize"));
                writer.WriteLine(value1.ToString());
                value1 = new StringBuilder();
                // Each SpotColorSelector must hold a SpotInfo child, as SaveSelector creates;
                // without one, GetAttribute is called on null.
                XmlElement spotInfo = (XmlElement)elema.SelectSingleNode("SpotInfo");
                value1.Append("SpotInfo").Append(index).Append('=');
                value1.Append('(').Append(elema.GetAttribute("spotSeparation")).Append(')');
                value1.Append('/').Append(spotInfo.GetAttribute("FZ_Cyan"));
                value1.Append('/').Append(spotInfo.GetAttribute("FZ_Magenta"));
                value1.Append('/').Append(spotInfo.GetAttribute("FZ_Yellow"));
                value1.Append('/').Append(spotInfo.GetAttribute("FZ_Black"));
                writer.WriteLine(value1.ToString());
                index++;
            }
            writer.WriteLine("SpotNumber=" + index);
        }
    }
}
