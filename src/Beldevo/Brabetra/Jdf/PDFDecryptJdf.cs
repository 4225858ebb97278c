/*
 * Builds, reads and writes the single parameter node for the PDFDecrypt job type, registered under
 * the PDFDecryptJdf key. CreateMinimal adds a PDFDecrypt node with one PDFDecryptParams node, and
 * PrepareCommit adds input and output page runlists. ReadJdf and WriteJdf copy that node's
 * attributes to and from one INI section named PDFDecrypt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using System.IO;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 加密，解密参数JDF
    /// </summary>
    [ElecrocExtension]
    public class PDFDecryptJdf : JdfWrapper
    {
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate
            {
                IKeyedPackager<int, JdfWrapper> s = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (s == null) return false;
                s.Register((int)JdfWrapper.APP_NAME.PDFDecryptJdf, new PDFDecryptJdf());
                return true;
            });
        }


     
        /// <summary>
        /// 创建最小JDF文档
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = LoadJDFMinimal();

            JdfXML jdf = new JdfXML(root);
            XmlElement node = jdf.CreateJDFNode();
            node.SetAttribute("Type", "PDFDecrypt");

            // Only the empty parameter node is created; its attributes come later from WriteJdf.
            XmlElement parameter = jdf.CreateParamNode("PDFDecryptParams", "Link100");

            return root;
        }

        /// <summary>
        /// 为提交流程配置JDF
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
      
            // Same runlist pair as PDFColor: in_Page available as input and out_Page unavailable
            // as output, both document usage within Ripping.
            XmlElement runlist = jdf.CreateRunlist("in_Page", "available", "input");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            runlist = jdf.CreateRunlist("out_Page", "unavailable", "output");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            PDFAccessor.Handler().WriteJDF(root, res);

        }

        /// <summary>
        /// 将参数回写到JDF里
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {

            StringReader sr = new StringReader(param);
            INIFileAccessor file = new INIFileAccessor(sr);

            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");

                Hashtable table = null;

                XmlElement xml_PDFDecrypt = GetChildNode(resourcePool, "PDFDecryptParams");
                // The section is named PDFDecrypt while the node is PDFDecryptParams. ReadJdf
                // writes the matching [PDFDecrypt] header, so the two names must change together.
                table = file.GetSection("PDFDecrypt");
                SaveAttributes(xml_PDFDecrypt, table);

            }
            finally
            {
                sr.Close();
            }
        }


        public override string ReadJdf(XmlElement root)
        {
            StringWriter writer = new StringWriter();

            try
            {
                //从JDF文件得到实时数据
                XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");

                XmlElement xml_PDFDecrypt = (XmlElement)(resourcePool.SelectSingleNode("PDFDecryptParams"));
                writer.WriteLine("[PDFDecrypt]");
                WriteAttributes(writer, xml_PDFDecrypt);
            }
            finally
            {
                writer.Close();
            }
            // ToString still returns the collected text after Close, because a StringWriter keeps
            // its buffer.
            return writer.ToString();

        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {

        }

    }
}
