/*
 * Registers a JDF wrapper for the combined CIP Generator job and converts its two parameter
 * resources between JDF XML and INI-style text. CreateMinimal builds the skeleton with
 * InkZoneCalculationParams and OutputParams nodes. ReadJdf turns those nodes into sections, and
 * WriteJdf reads the same section names back onto the same nodes, so the two must stay in step.
 * PrepareCommit adds a document run list and then passes the resources to a separately registered
 * JDF handler.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class GenCIPJdf : JdfWrapper
    {
        /// <summary>
        /// The callback returns false without registering anything when the hub has no keyed
        /// packager of JdfWrapper, and true once keys 29 and 28 each have their own instance.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var jManager = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (jManager == null)
                    return false;
                jManager.Register<int, JdfWrapper>(29, new GenCIPJdf());
                jManager.Register<int, JdfWrapper>(28, new GenCIPJdf());
                return true;
            });
        }
        public override XmlElement CreateMinimal()
        {
            XmlElement jdf = JdfWrapper.LoadJDFMinimal();
            JdfXML jdfxml = new JdfXML(jdf);

            XmlElement JDFNode = jdfxml.CreateJDFNode();
            JDFNode.SetAttribute("Type", "Combined");
            JDFNode.SetAttribute("Types", "CIP Generator");



            // Only the ink zone node, Link100, is tagged with a CombinedProcessType; the
            // OutputParams node, Link101, gets no attribute.
            XmlElement inkZoneCalulationParamsComlex = jdfxml.CreateParamNode("InkZoneCalculationParams", "Link100");
            inkZoneCalulationParamsComlex.SetAttribute("CombinedProcessType", "InkZoneCalculation");


            XmlElement ouputParamsComlex = jdfxml.CreateParamNode("OutputParams", "Link101");


            return jdf;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfxml = new JdfXML(root);


            // The run list is added to root before the handler below writes into the same root.
            XmlElement Runlist = jdfxml.CreateRunlist("in_Dot", "available", "input");
            Runlist.SetAttribute("ProcessUsage", "Document");
            Runlist.SetAttribute("CombinedProcessType", "Ripping");

            // Handler key 13 comes from the global ExtPoint.Services registry, not from a hub.
            IKeyedPackager<int, IResourceJDFHandler> jdfres=Beldevo.Brabetra.ExtPoint.Services.Find<IKeyedPackager<int,IResourceJDFHandler>>();

            var ch=jdfres.Make(13);

            ch.WriteJDF(root, res);

        }
        public override void WriteJdf(String param, XmlElement root)
        {
            // param holds INI text in the layout ReadJdf produces; the reader is closed in finally
            // even when a lookup or save throws.
            StringReader s_reader = new StringReader(param);
            INIFileAccessor io = new INIFileAccessor(s_reader);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");

                System.Collections.Hashtable section = null;

                XmlElement outParams = GetChildNode(resourcePool, "OutputParams");
                section = io.GetSection("OutputParams");
                SaveAttributes(outParams, section);

                XmlElement inkZoneCalculationParams = GetChildNode(resourcePool, "InkZoneCalculationParams");
                // The section is named InkZoneCalculation although the element is
                // InkZoneCalculationParams; ReadJdf writes the same header.
                section = io.GetSection("InkZoneCalculation");
                SaveAttributes(inkZoneCalculationParams, section);

            }
            finally
            {
                s_reader.Close();
            }
        }
        public override String ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();
            try
            {
                // The path is relative to root, so root must be the node that directly contains
                // ResourcePool.
                XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");

                XmlElement outputParamsElem = (XmlElement)resourcePool.SelectSingleNode("OutputParams");
                writer.WriteLine("[OutputParams]");
                WriteAttributes(writer, outputParamsElem);


                XmlElement inkZoneCalculationParamsElem = (XmlElement)resourcePool.SelectSingleNode("InkZoneCalculationParams");
                writer.WriteLine("[InkZoneCalculation]");
                WriteAttributes(writer, inkZoneCalculationParamsElem);



                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, String JobPath)
        {
        }

    }
}
