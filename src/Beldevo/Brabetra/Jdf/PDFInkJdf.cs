/*
 * Handles JDF tickets for job type 34, registered with the JdfWrapper packager. CreateMinimal
 * builds a PDFInkRealm JDF node with a PDFInkParams node linked as Link100. PrepareCommit declares
 * in_Page as available input and out_Page as unavailable output, then has the PDF accessor write
 * the resources. The INI exchange covers only the InkSaveParams child of PDFInkParams, under a
 * section of the same name.
 */
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class PDFInkJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var p2 = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (p2 == null) return false;
                // Registration happens only once the packager is found, and false is returned
                // until then.
                p2.Register(34, new PDFInkJdf());
                return true;
            });
        }

        #region Write

        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();
            JdfXML acc = new JdfXML(root);
            XmlElement jdfnode = acc.CreateJDFNode();
            jdfnode.SetAttribute("Type", "PDFInkRealm");

            XmlElement paramElement = acc.CreateParamNode("PDFInkParams", "Link100");

            return root;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML xml = new JdfXML(root);
            var node = xml.CreateRunlist("in_Page", "available", "input");
            node.SetAttribute("ProcessUsage", "Document");
            node.SetAttribute("CombinedProcessType", "Ripping");            
            // Both runlists get Document usage and the Ripping type. The input starts available
            // and the output starts unavailable.
            node = xml.CreateRunlist("out_Page", "unavailable", "output");
            node.SetAttribute("ProcessUsage", "Document");
            node.SetAttribute("CombinedProcessType", "Ripping");
            // The resources are written after both runlists exist in the document.
            PDFAccessor.Handler().WriteJDF(root, res);
        }

        #endregion

        #region Res

        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor ini = new INIFileAccessor(reader);
            try
            {

                XmlElement rootRes = GetChildNode(root, "ResourcePool");
                // InkSaveParams sits one level below PDFInkParams, so both parents are resolved
                // before the section is copied.
                XmlElement node = GetChildNode(rootRes, "PDFInkParams");

                System.Collections.Hashtable htSection = null;
                XmlElement elementSave = GetChildNode(node, "InkSaveParams");
                htSection = ini.GetSection("InkSaveParams");
                SaveAttributes(elementSave, htSection);

                

            }
            finally
            {
                reader.Close();
            }
        }

        public override string ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();
            try
            {

                XmlElement rootRes = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement node = (XmlElement)rootRes.SelectSingleNode("PDFInkParams");

                // Direct child lookups are used here, so PDFInkParams and InkSaveParams are both
                // expected to exist under ResourcePool.
                XmlElement elementSave = (XmlElement)node.SelectSingleNode("InkSaveParams");
                writer.WriteLine("[InkSaveParams]");
                WriteAttributes(writer, elementSave);

                
            }
            finally
            {
                writer.Close();
            }

            return writer.ToString();
        }

        #endregion

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            //不支持外链
        }
    }
}
