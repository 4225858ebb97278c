/*
 * Registers one TIFF export JDF wrapper for each of job types 44 and 166. CreateMinimal builds the
 * job skeleton with an OutputParams resource. PrepareCommit adds an input run list and hands the
 * resources to handler 13 to write. WriteJdf copies the OutputParams section of INI text onto that
 * resource's attributes, and ReadJdf turns them back into INI text under the same section name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Jdf.Accessor;
namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class TiffExportJdf : JdfWrapper
    {
        string strType;

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // Returns false and registers nothing when no packager for JdfWrapper is found, and
            // true once both types are registered.
            ExtPoint.InitCall(() =>
            {
                var fd = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (fd == null)
                    return false;
                fd.Register(44, new TiffExportJdf(44));
                fd.Register(166, new TiffExportJdf(166));
                return true;
            });
        }
        /// <summary>
        /// Only 44 selects DotExport; 166 and every other value give DeviceExport, so new
        /// TiffExportJdf(166) writes Type="DeviceExport".
        /// </summary>
        public TiffExportJdf(int jtpType)
        {
            //输出激光点阵式Tiff,输出设备Tiff
            if (jtpType == 44)
                strType = "DotExport";
            else strType = "DeviceExport";
        }

        //创建JDF初始化框架
        public override XmlElement CreateMinimal()
        {
            XmlElement member = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(member);

            XmlElement jdfxml = jdf.CreateJDFNode();
            jdfxml.SetAttribute("Type", strType);

            // This OutputParams element, linked as Link100, is the one that WriteJdf fills and
            // ReadJdf reads.
            XmlElement node = jdf.CreateParamNode("OutputParams", "Link100");
            return member;
        }
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdf = new JdfXML(root);
            // The in_Dot run list is created before handler 13 writes the resources into the same
            // root.
            XmlElement runin = jdf.CreateRunlist("in_Dot", "available", "input");
            runin.SetAttribute("ProcessUsage", "Document");
            runin.SetAttribute("CombinedProcessType", "Ripping");
            var hub = ExtPoint.Services;
            var hubJdf = hub.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            var jdfHandle = hubJdf.Make(13);
            jdfHandle.WriteJDF(root, res);
        }
        //写工艺
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader sr = new StringReader(param);
            INIFileAccessor accessor = new INIFileAccessor(sr);
            // The reader is closed in finally, so it is released even if reading the section or
            // saving the attributes throws.
            try
            {
                XmlElement resPool = base.GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                //导出设置参数
                {
                    XmlElement nodeOutParam = base.GetChildNode(resPool, "OutputParams");
                    // Only the OutputParams section of the INI text is applied; any other sections
                    // are ignored.
                    table = accessor.GetSection("OutputParams");
                    SaveAttributes(nodeOutParam, table);
                }
            }
            finally
            {
                sr.Close();
            }
        }
        //读取
        public override string ReadJdf(XmlElement root)
        {
            StringWriter sw = new StringWriter();
            try
            {
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                XmlElement outputModeNode = (XmlElement)resPool.SelectSingleNode("OutputParams");
                // The header uses the same section name that WriteJdf looks up, so the output can
                // be fed back to WriteJdf.
                sw.WriteLine(@"[OutputParams]");
                base.WriteAttributes(sw, outputModeNode);
                return sw.ToString();
            }
            finally
            {
                sw.Close();
            }
        }
        /// <summary>
        /// This job type has no external links to resolve, so the method does nothing.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
    }
}
