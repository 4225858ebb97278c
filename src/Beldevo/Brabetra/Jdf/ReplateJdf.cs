/*
 * Handles JDF tickets for job type 14, registered with the JdfWrapper packager once it can be
 * found. CreateMinimal makes a Replate JDF node with a ReplateParams node linked as Link100.
 * PrepareCommit declares an in_Page input runlist, an out_Mark output runlist and an out_Layout
 * output layout, all with CombinedProcessType Imposition. It then passes the resources to the
 * handler registered under key 2. WriteJdf and ReadJdf carry the ReplateParams attributes to and
 * from an INI section named Replate.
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
    public class ReplateJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var p2 = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (p2 == null) return false;
                p2.Register(14, new ReplateJdf());
                return true;
            });
        }
        #region Write

        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();
            JdfXML acc = new JdfXML(root);
            XmlElement jdfnode = acc.CreateJDFNode();

            jdfnode.SetAttribute("Type", "Replate");


            XmlElement paramElement = acc.CreateParamNode("ReplateParams", "Link100");
            return root;
        }

        #endregion

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML xml = new JdfXML(root);
            // The input runlist is available, while both outputs start unavailable. The mark
            // runlist uses Mark usage instead of Document.
            var node = xml.CreateRunlist("in_Page", "available", "input");
            node.SetAttribute("ProcessUsage", "Document");
            node.SetAttribute("CombinedProcessType", "Imposition");            
            node = xml.CreateRunlist("out_Mark", "unavailable", "output");
            node.SetAttribute("ProcessUsage", "Mark");
            node.SetAttribute("CombinedProcessType", "Imposition");            
            node = xml.CreateLayout("out_Layout", "unavailable", "output");            
            node.SetAttribute("CombinedProcessType", "Imposition");

            var p1=ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            // The key 2 handler is resolved on every commit and receives the resources unchanged.
            var m = p1.Make(2);
            m.WriteJDF(root, res);
        }

        #region Res

        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor ini = new INIFileAccessor(reader);
            try
            {

                XmlElement rootRes = GetChildNode(root, "ResourcePool");
                System.Collections.Hashtable htSection = null;                
                XmlElement node = GetChildNode(rootRes, "ReplateParams");
                // The section is named Replate while the element is ReplateParams. ReadJdf writes
                // the same [Replate] header, so a round trip lands on the same node.
                htSection = ini.GetSection("Replate");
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
                XmlElement deviceNode = (XmlElement)rootRes.SelectSingleNode("ReplateParams");
                
                
                writer.WriteLine("[Replate]");
                WriteAttributes(writer, deviceNode);
                
            }
            finally
            {
                writer.Close();
            }

            // StringWriter keeps its text after Close, so this returns everything written above.
            return writer.ToString();
        }

        #endregion

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            //不支持外链
        }
    }
}
