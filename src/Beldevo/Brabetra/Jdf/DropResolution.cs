/*
 * Registers a wrapper for a drop-resolution job under key 64 and maps its single
 * DropResolutionParams element to and from an INI section named DropResolution. CreateMinimal
 * builds the job, PrepareCommit adds input and output run lists and has PDFAccessor write the
 * input files, and WriteJdf and ReadJdf exchange the element's attributes with the INI text.
 */
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Util;
using Beldevo.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Beldevo.Brabetra.Jdf {
    [ElecrocExtension]
    class DropResolution : JdfWrapper {
        /// <summary>
        /// Registration goes through ExtPoint.InitCall; the delegate returns false while the hub
        /// holds no int-keyed JdfWrapper packager, which JDFWrapperFinder registers, and true once
        /// this wrapper is added.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            ExtPoint.InitCall(delegate {
                var kp = hub.Find<Collections.IKeyedPackager<int, JdfWrapper>>(); if(kp == null) return false; kp.Register(64, new DropResolution());
                return true;
            });
        }
        public override XmlElement CreateMinimal() {
            XmlElement minimal = LoadJDFMinimal();
            JdfXML xml = new JdfXML(minimal);
            XmlElement jdfNode = xml.CreateJDFNode();
            jdfNode.SetAttribute("Type", "DropResolution");
            XmlElement paramNode;
            paramNode = xml.CreateParamNode("DropResolutionParams", "Link100");
            return minimal;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<Stock.IResource> res) {
            JdfXML xml = new JdfXML(root);
            //创建输入列表节点
            XmlElement runListNode = xml.CreateRunlist("in_Page", "available", "input");
            runListNode.SetAttribute("ProcessUsage", "Document");
            runListNode.SetAttribute("CombinedProcessType", "Ripping");
            //添加输出列表节点
            runListNode = xml.CreateRunlist("out_Page", "unavailable", "output");
            runListNode.SetAttribute("ProcessUsage", "Document");
            runListNode.SetAttribute("CombinedProcessType", "Ripping");
            //writes the input files
            PDFAccessor.Handler().WriteJDF(root, res);
        }
        /// <summary>
        /// The section name DropResolution differs from the element name, and ReadJdf writes that
        /// same header, so both must change together.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root) {
            StringReader reader = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(reader);

            try {
                XmlElement resPool = base.GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                table = iniFile.GetSection("DropResolution");
                string xmlNodeName = "DropResolutionParams";
                XmlElement basicSet = base.GetChildNode(resPool, xmlNodeName);
                SaveAttributes(basicSet, table);

            } finally {
                reader.Close();
            }
        }
        /// <summary>
        /// The return value is computed inside the try, before the finally block closes the writer.
        /// </summary>
        public override string ReadJdf(XmlElement root) {
            StringWriter writer = new StringWriter();
            try {
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement basic = (XmlElement)resPool.SelectSingleNode("DropResolutionParams");
                writer.WriteLine("[DropResolution]");
                WriteAttributes(writer, basic);
                return writer.ToString();
            } finally {
                writer.Close();
            }
        }

        public override void ResolveExtLink(XmlElement root, string JobPath) {
        }
    }
}
