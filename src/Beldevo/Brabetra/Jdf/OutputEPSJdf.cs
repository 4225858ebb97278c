/*
 * Builds the job ticket for the process registered under ProcessType.OutputEps, reusing the input
 * run-list logic of its OutputJdf base. The ticket holds a single EPSRealmParams node, which
 * WriteJdf fills from the INI section [EPSRealm] and ReadJdf writes back under the same heading.
 * The OutputJdf hooks WriteOtherParam and ReadOtherParam are overridden with empty bodies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 输出EPS指令
    /// </summary>
    [ElecrocExtension]
    public class OutputEPSJdf : OutputJdf
    {
        /// <summary>
        /// The init callback returns false when the hub has no JdfWrapper packager yet, and true
        /// only after registering under the OutputEps key.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() => {
                var finder = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (finder == null)
                    return false;
                finder.Register((int)ProcessType.OutputEps, new OutputEPSJdf());
                return true;
            });
        }
        public override XmlElement CreateMinimal()
        {
            XmlElement root = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(root);
            //创建JDF节点
            XmlElement jdfNode = jdf.CreateJDFNode();
            jdfNode.SetAttribute("Type", "EPSRealm");
            //创建参数节点
            XmlElement para = jdf.CreateParamNode("EPSRealmParams", "Link100");
            return root;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            // Passes true as the third argument, whereas PrintJdf calls the two-argument form; the
            // output run list is added only after the input.
            OutputJdf.PrepareInput(jdf, res,true);
            XmlElement outputPage = jdf.CreateRunlist("out_Page", "unavailable", "output");
            outputPage.SetAttribute("ProcessUsage", "Document");
            outputPage.SetAttribute("CombinedProcessType", "Ripping");
        }
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor IniReader = new INIFileAccessor(reader);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");
                Hashtable section = null;
                //EPSRealm
                XmlElement epsRealmNode = GetChildNode(resourcePool, "EPSRealmParams");
                // The section name EPSRealm differs from the node name EPSRealmParams; ReadJdf
                // writes the same [EPSRealm] heading, so the names must stay in step.
                section = IniReader.GetSection("EPSRealm");
                SaveAttributes(epsRealmNode, section);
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
                XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
                //EPSRealm
                XmlElement fontPolNode = (XmlElement)resourcePool.SelectSingleNode("EPSRealmParams");
                writer.WriteLine("[EPSRealm]");
                WriteAttributes(writer, fontPolNode);
                return writer.ToString();
            }
            finally
            {
                writer.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
        /// <summary>
        /// Left empty, so this wrapper adds nothing through this OutputJdf hook.
        /// </summary>
        protected override void WriteOtherParam(INIFileAccessor iniFile, XmlElement resPool)
        {
        }

        protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
        }
    }
}
