/*
 * Handles JDF tickets for job type 240, registered with the JdfWrapper packager once it can be
 * found. CreateMinimal makes an InkSaveReport JDF node with one InkSaveReportParams node linked as
 * Link100. PrepareCommit adds an in_Dot input runlist, then gives the resources to the handler
 * registered under key 13. WriteJdf and ReadJdf carry the InkSaveReportParams attributes to and
 * from an INI section named InkSaveReport.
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
    class InkSaveReportJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var p2 = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (p2 == null) return false;
                p2.Register(240, new InkSaveReportJdf());
                return true;
            });
        }

        #region Write

        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();
            JdfXML acc = new JdfXML(root);
            XmlElement jdfnode = acc.CreateJDFNode();

            jdfnode.SetAttribute("Type", "InkSaveReport");


            XmlElement paramElement = acc.CreateParamNode("InkSaveReportParams", "Link100");

            return root;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML xml = new JdfXML(root);
            // in_Dot is marked available as input, with Document usage and Ripping process type.
            var node = xml.CreateRunlist("in_Dot", "available", "input");
            node.SetAttribute("ProcessUsage", "Document");
            node.SetAttribute("CombinedProcessType", "Ripping");            
            
            var p1 = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            // Resources go unchanged to the key 13 handler, the same key the dot-file page handler
            // delegates to.
            var m = p1.Make(13);
            m.WriteJDF(root, res);
  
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
                System.Collections.Hashtable htSection = null;
                XmlElement node = GetChildNode(rootRes, "InkSaveReportParams");
                // The section name InkSaveReport differs from the element name
                // InkSaveReportParams. ReadJdf writes the same header, so a round trip lands on
                // the same node.
                htSection = ini.GetSection("InkSaveReport");
                SaveAttributes(node, htSection);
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
                
                
                
                
                //|| jdf取出ini 
                XmlElement outNode = (XmlElement)rootRes.SelectSingleNode("InkSaveReportParams");      
                
                
                writer.WriteLine("[InkSaveReport]");
                WriteAttributes(writer, outNode);

                // The text is captured before finally closes the writer.
                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }

            
        }

        #endregion

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            //不支持外链
        }
    }
}
