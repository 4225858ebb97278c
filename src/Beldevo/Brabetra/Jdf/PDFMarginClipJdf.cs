/*
 * Turns margin clip jobs into JDF and back, registered under key 22 in the JdfWrapper packager.
 * CreateMinimal builds a JDF with a MarginRealm node and a MarginRealmParams parameter.
 * PrepareCommit adds the in_Page input and out_Page output RunLists, then lets the PDF accessor
 * write the resources. Settings travel as INI text: WriteJdf copies the MarginRealm section onto
 * the MarginRealmParams attributes, and ReadJdf writes those attributes back under a [MarginRealm]
 * header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Jdf {
    [ElecrocExtension]
    class PDFMarginClipJdf : JdfWrapper {
        /// <summary>
        /// The callback returns false when the JdfWrapper packager is not in the hub, and true once
        /// this wrapper is registered under key 22.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            ExtPoint.InitCall(() => {
                var keyedPackager = hub.Find<Collections.IKeyedPackager<int, JdfWrapper>>();
                if (keyedPackager == null) return false;
                keyedPackager.Register(22, new PDFMarginClipJdf());
                return true;
            });
        }

        public override XmlElement CreateMinimal() {
            XmlElement xmlRoot = JdfWrapper.LoadJDFMinimal();
            JdfXML xmlHelper = new JdfXML(xmlRoot);

            XmlElement node = xmlHelper.CreateJDFNode();
            node.SetAttribute("Type", "MarginRealm");

            XmlElement MarginRealmParams;
            MarginRealmParams = xmlHelper.CreateParamNode("MarginRealmParams", "Link100");

            return xmlRoot;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<Stock.IResource> res) {

            JdfXML xmlHelper = new JdfXML(root);

            XmlElement runlist = xmlHelper.CreateRunlist("in_Page", "available", "input");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");

            // Both links get ProcessUsage Document, so JdfXML's InputDoc and OutputDoc can find
            // the in_Page and out_Page run lists.
            runlist = xmlHelper.CreateRunlist("out_Page", "unavailable", "output");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");

            Jdf.Accessor.PDFAccessor.Handler().WriteJDF(root, res);
        }

        public override void WriteJdf(string param, XmlElement root) {
            StringReader sr = new StringReader(param);
            INIFileAccessor iniParam = new INIFileAccessor(sr);
            try {
                XmlElement resPool = GetChildNode(root, "ResourcePool");
                Hashtable MarginRealmSection = null;
                XmlElement realmParams = GetChildNode(resPool, "MarginRealmParams");
                // Only the MarginRealm section is read; any other section in param is ignored.
                MarginRealmSection = iniParam.GetSection("MarginRealm");
                SaveAttributes(realmParams, MarginRealmSection);

            } finally {
                // The reader is closed even when a lookup or save throws, and the exception still
                // propagates.
                sr.Close();
            }
        }

        public override string ReadJdf(XmlElement root) {
            StringWriter writer = new StringWriter();
            try {
                // ResourcePool and MarginRealmParams must both exist. The section header is
                // written first so WriteJdf can read the output back as the MarginRealm section.
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement realmParams = (XmlElement)resPool.SelectSingleNode("MarginRealmParams");
                writer.WriteLine("[MarginRealm]");
                WriteAttributes(writer, realmParams);
                
                return writer.ToString();
            } finally {
                writer.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, string JobPath) {
        }
    }
}
