/*
 * Registers a preflight wrapper under key 16 and maps its single PreflightRealmParams element to
 * and from an INI section named PreflightRealm. Layout and commit match DropResolution apart from
 * the Type and element names: PrepareCommit adds an available input run list and an unavailable
 * output run list before PDFAccessor writes the input files.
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
    public class PreflightJdf : JdfWrapper {

        /// <summary>
        /// The delegate returns false when the int-keyed JdfWrapper packager is not yet in the hub,
        /// and true after registering.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            ExtPoint.InitCall(delegate {
                var kp = hub.Find<Collections.IKeyedPackager<int, JdfWrapper>>(); if(kp == null) return false; kp.Register(16, new PreflightJdf());
                return true;
            });
        }
        public override XmlElement CreateMinimal() {
            XmlElement minimal = LoadJDFMinimal();
            JdfXML xml = new JdfXML(minimal);
            XmlElement jdfNode = xml.CreateJDFNode();
            jdfNode.SetAttribute("Type", "PreflightRealm");
            XmlElement paramNode;
            paramNode = xml.CreateParamNode("PreflightRealmParams", "Link100");
            return minimal;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<Stock.IResource> res) {
            JdfXML xml = new JdfXML(root);
            XmlElement runListNode = xml.CreateRunlist("in_Page", "available", "input");
            runListNode.SetAttribute("ProcessUsage", "Document");
            runListNode.SetAttribute("CombinedProcessType", "Ripping");
            runListNode = xml.CreateRunlist("out_Page", "unavailable", "output");
            runListNode.SetAttribute("ProcessUsage", "Document");
            runListNode.SetAttribute("CombinedProcessType", "Ripping");
            //writes the input files
            PDFAccessor.Handler().WriteJDF(root, res);
        }
        /// <summary>
        /// The element is found under ResourcePool and filled from the PreflightRealm section;
        /// ReadJdf writes that same header, so the names must stay paired.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root) {
            StringReader reader = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(reader);

            try {
                XmlElement resPool = base.GetChildNode(root, "ResourcePool");

                Hashtable table = null;
                XmlElement preflight = base.GetChildNode(resPool, "PreflightRealmParams");

                table = iniFile.GetSection("PreflightRealm");
                SaveAttributes(preflight, table);

            } finally {
                reader.Close();
            }
        }

        /// <summary>
        /// Writes the header line before the attributes, giving text that WriteJdf can parse back.
        /// </summary>
        public override string ReadJdf(XmlElement root) {
            StringWriter writer = new StringWriter();
            try {
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement preflight = (XmlElement)resPool.SelectSingleNode("PreflightRealmParams");
                writer.WriteLine("[PreflightRealm]");
                WriteAttributes(writer, preflight);
            } finally {
                writer.Close();
            }
            // ToString is read after the finally block has closed the writer, which StringWriter
            // permits.
            return writer.ToString();
        }

        public override void ResolveExtLink(XmlElement root, string JobPath) {
        }
    }
}
