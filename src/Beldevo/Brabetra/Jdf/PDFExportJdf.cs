/*
 * Builds the JDF ticket for an ExportRealm process registered under key 41. CreateMinimal adds the
 * process node and its ExportRealmParams node. PrepareCommit adds input and output Document
 * runlists tagged Ripping, then hands the resources to an INX accessor or to the PDF handler.
 * WriteJdf and ReadJdf carry a single ExportRealm INI section to and from the attributes of
 * ExportRealmParams, and ResolveExtLink leaves the ticket unchanged.
 */
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    [BrabetraExtension]
    public class PDFExportJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                // Returns false without registering when the hub has no JdfWrapper packager, and
                // true once key 41 is registered.
                var services = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (services == null) return false;
                
                services.Register(41, new PDFExportJdf());
                return true;
            });
        }

        public override System.Xml.XmlElement CreateMinimal()
        {
            var root = LoadJDFMinimal();
            var jdf = new JdfXML(root);

            var process = jdf.CreateJDFNode();
            process.SetAttribute("Type", "ExportRealm");

            var param = jdf.CreateParamNode("ExportRealmParams", "Link100");

            return root;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<Beldevo.Brabetra.Stock.IResource> res)
        {

            var jdf = new JdfXML(root);

            //准备走纸道
            var res_in = jdf.CreateRunlist("in_Page", "available", "input");
            res_in.SetAttribute("ProcessUsage", "Document");
            res_in.SetAttribute("CombinedProcessType", "Ripping");

            var page_out = jdf.CreateRunlist("out_Page", "unavailable", "output");
            page_out.SetAttribute("ProcessUsage", "Document");
            page_out.SetAttribute("CombinedProcessType", "Ripping");

            var service = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();

            // Only the first resource picks the handler for the whole list, and an empty list
            // makes First throw. On the INX path the handler is cast to ResourceAccessor. It is
            // given this wrapper's PageRange and ExportInx and a PageSplit of 50 before it writes
            // into the ticket root.
            if (res.First() is InxFile)
            {
                ResourceAccessor accessor = (ResourceAccessor)service.Make(ResourceKind.INX);
                accessor.PageRange = PageRange;
                accessor.ExportInx = ExportInx;
                accessor.PageSplit = 50;
                accessor.WriteJDF(jdf.Root, res);
            }
            else
            {
                PDFAccessor.Handler().WriteJDF(root, res);
            }
        }

        public override void WriteJdf(string param, System.Xml.XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor iniReader = new INIFileAccessor(reader);
            try
            {
                var pool = GetChildNode(root, "ResourcePool");
                Hashtable table = null;

                // Only the ExportRealm section is read, so any other section in param is ignored.
                var paramNode = GetChildNode(pool, "ExportRealmParams");
                table = iniReader.GetSection("ExportRealm");
                SaveAttributes(paramNode, table);
            }
            finally
            {
                reader.Close();
            }
        }


        public override string ReadJdf(XmlElement root)
        {
            StringWriter sw = new StringWriter();
            try
            {
                var pool = (XmlElement)root.SelectSingleNode("ResourcePool");
                var paramNode = (XmlElement)pool.SelectSingleNode("ExportRealmParams");


                sw.WriteLine("[ExportRealm]");
                WriteAttributes(sw, paramNode);

                // ToString runs before the finally block closes the writer, so the returned text
                // holds every line written above.
                return sw.ToString();
            }
            finally
            {
                sw.Close();
            }
        }


        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }

    }
}

namespace Beldevo.Brabetra.Jdf.Accessor
{
    public interface IReadImposeOutput{
       IEnumerable<IResource> ReadJDF(DBContext ctx,int nodeID, OperResult op);
    }
}
