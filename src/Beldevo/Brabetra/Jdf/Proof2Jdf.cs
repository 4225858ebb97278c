/*
 * Registers a Proof2 job type with the JDF packager under two keys and converts its settings
 * between INI text and JDF. CreateMinimal builds the skeleton: a Proof2 node plus eight linked
 * parameter nodes. PrepareCommit adds an input run list chosen by the kind of the first resource.
 * WriteJdf fills the parameter nodes from INI sections, and ReadOtherParam writes the
 * Proof2_Params children back out as INI sections. In the methods shown here, each INI section
 * name equals the element name it maps to, so the write and read paths mirror each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class Proof2Jdf : OutputJdf
    {
        /// <summary>
        /// Registration runs through ExtPoint.InitCall. The delegate returns false when no
        /// JdfWrapper packager is found, and returns true once keys 164 and 165 have each been
        /// given their own Proof2Jdf instance.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate
            {
                var pkg = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (pkg == null) return false;

                pkg.Register(164, new Proof2Jdf());
                pkg.Register(165, new Proof2Jdf());
                return true;
            });
        }

        /// <summary>
        /// Returns the root from LoadJDFMinimal, not the JDF node, which only gets the Proof2 type.
        /// Each parameter node gets a fixed link id from Link101 to Link108, and WriteJdf later
        /// finds these nodes by the same element names.
        /// </summary>
        public override System.Xml.XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();

            JdfXML xmldoc = new JdfXML(root);

            XmlElement jdfNode = xmldoc.CreateJDFNode();
            jdfNode.SetAttribute("Type", "Proof2");

            xmldoc.CreateParamNode("Proof2_Params", "Link101");
            xmldoc.CreateParamNode("Media", "Link102");
            xmldoc.CreateParamNode("RenderingParams", "Link103");
            xmldoc.CreateParamNode("ColorantControl", "Link104");
            xmldoc.CreateParamNode("SeparationControlParams", "Link105");
            xmldoc.CreateParamNode("ImageSetterParams", "Link106");
            xmldoc.CreateParamNode("FZ_MarkParams", "Link107");
            xmldoc.CreateParamNode("General_Infor", "Link108");
            return root;
        }

        public override void PrepareCommit(System.Xml.XmlElement root, IEnumerable<Beldevo.Brabetra.Stock.IResource> res)
        {
            // Only the first resource decides the branch, and First throws on an empty sequence,
            // so res must hold at least one item; the whole sequence is still passed on to the
            // handler.
            if (res.First() is Beldevo.Brabetra.Stock.DotFile) // 点文件(专色印刷)
            {
                // Dot files get an in_Page run list tagged for the Ripping step, and the handler
                // registered under key 13 writes them.
                JdfXML xmldoc = new JdfXML(root);
                XmlElement runlist = xmldoc.CreateRunlist("in_Page", "available", "input");
                runlist.SetAttribute("ProcessUsage", "Document");
                runlist.SetAttribute("CombinedProcessType", "Ripping");
                var factory = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
                var readerHandle = factory.Make(13);
                readerHandle.WriteJDF(root, res);
            }
            else if (res.First() is Beldevo.Brabetra.Stock.SrcFile) //源文件
            {
                // Source files get an in_Pdl run list, the JDF root is flagged IsProofing, and
                // handler key 1 writes the resources.
                JdfXML xmldoc = new JdfXML(root);
                XmlElement runlist = xmldoc.CreateRunlist("in_Pdl", "available", "input");
                runlist.SetAttribute("ProcessUsage", "Document");
                xmldoc.Root.SetAttribute("IsProofing", "true");
                var factory = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
                var readerHandle = factory.Make(1);
                readerHandle.WriteJDF(root, res);
            }
            else
                PrepareInput(new JdfXML(root), res);
        }

        /// <summary>
        /// Nothing is resolved for this job type, and the job path is not used.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            //ignore
        }

        /// <summary>
        /// Parses param as INI text and fills the ResourcePool from it one group at a time; the
        /// reader is closed in finally even when a step throws.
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
                WriteImageParam(iniFile, resPool);
                WriteSeparationParam(iniFile, resPool);
                WriteMarkParam(iniFile, resPool);
                WriteOtherParam(iniFile, resPool); //参数Proof
                WriteProofParam(iniFile, resPool); //参数General_Infor
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// Copies the General_Infor INI section onto the General_Infor node created by
        /// CreateMinimal.
        /// </summary>
        protected void WriteProofParam(Util.INIFileAccessor iniFile, XmlElement resPool)
        {
            XmlElement elem = GetChildNode(resPool, "General_Infor");
            Hashtable table = iniFile.GetSection("General_Infor");
            SaveAttributes(elem, table);
        }
        /// <summary>
        /// Each of the five children of Proof2_Params takes the attributes of the INI section with
        /// the same name.
        /// </summary>
        protected override void WriteOtherParam(Util.INIFileAccessor iniFile, XmlElement resPool)
        {
            Hashtable table = null;
            XmlElement resParams = GetChildNode(resPool, "Proof2_Params");
            XmlElement elem1 = GetChildNode(resParams, "Proof2_ColorSetting");
            table = iniFile.GetSection("Proof2_ColorSetting");
            SaveAttributes(elem1, table);

            XmlElement elem2 = GetChildNode(resParams, "Proof2_DeviceSetting");
            table = iniFile.GetSection("Proof2_DeviceSetting");
            SaveAttributes(elem2, table);

            XmlElement elem3 = GetChildNode(resParams, "Proof2_ICC");
            table = iniFile.GetSection("Proof2_ICC");
            SaveAttributes(elem3, table);

            XmlElement elem4 = GetChildNode(resParams, "Proof2_Comment");
            table = iniFile.GetSection("Proof2_Comment");
            SaveAttributes(elem4, table);

            XmlElement elem5 = GetChildNode(resParams, "Proof2_AdvancedParams");
            
            // In this method only the advanced section is checked for absence: when it is missing,
            // FZ_DeviceType is set to NONE rather than leaving the element bare.
            table = iniFile.GetSection("Proof2_AdvancedParams");
            if (table !=null)
                SaveAttributes(elem5, table);
            else
                elem5.SetAttribute("FZ_DeviceType", "NONE");
        }

        /// <summary>
        /// Mirrors WriteOtherParam, writing a header and then the attributes for the same five
        /// Proof2_Params children in the same order; General_Infor is not written back here.
        /// </summary>
        protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement resParams = (XmlElement)resPool.SelectSingleNode("Proof2_Params");
            XmlElement elem1 = (XmlElement)resParams.SelectSingleNode("Proof2_ColorSetting");
            writer.WriteLine("[Proof2_ColorSetting]");
            WriteAttributes(writer, elem1);

            XmlElement elem2 = (XmlElement)resParams.SelectSingleNode("Proof2_DeviceSetting");
            writer.WriteLine("[Proof2_DeviceSetting]");
            WriteAttributes(writer, elem2);

            XmlElement elem3 = (XmlElement)resParams.SelectSingleNode("Proof2_ICC");
            writer.WriteLine("[Proof2_ICC]");
            WriteAttributes(writer, elem3);

            XmlElement elem4 = (XmlElement)resParams.SelectSingleNode("Proof2_Comment");
            writer.WriteLine("[Proof2_Comment]");
            WriteAttributes(writer, elem4);

            XmlElement elem5 = (XmlElement)resParams.SelectSingleNode("Proof2_AdvancedParams");
            writer.WriteLine("[Proof2_AdvancedParams]");
            WriteAttributes(writer, elem5);
        }
    }
}
