/*
 * Builds and round-trips the JDF ticket for an automatic imposition process, registered as one
 * handler under two keys. CreateMinimal lays out the process node and its FZ_AutoImpositionParams
 * node. WriteJdf fills that node and its child sections from INI text, and ReadJdf turns them back
 * into INI text with the same section names. PrepareCommit adds custom marks loaded from the
 * database, the input and output runlists and a layout, then hands the resources to the PDF
 * handler. ResolveExtLink adds the marks too and points each template file at the job's imposetpl
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

using Beldevo.Brabetra.Stock;
using System.Collections;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Process;
using System.Globalization;
using System.IO;


namespace Beldevo.Brabetra.Jdf
{
    [BrabetraExtension]
    public class ImposeJdf : JdfWrapper
    {

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            // The callback returns false without registering when the hub holds no JdfWrapper
            // packager, and true after registering. Keys 9 and 69 each get their own instance.
            ExtPoint.InitCall(() =>
            {
                var services = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (services == null) return false;         
                services.Register(9, new ImposeJdf());
                services.Register(69, new ImposeJdf());
                return true;
            });
        }

        public override System.Xml.XmlElement CreateMinimal()
        {
            var root = LoadJDFMinimal();
            var jdf = new JdfXML(root);

            var process = jdf.CreateJDFNode();
            process.SetAttribute("Type", "FZ_AutoImposition");

            var param = jdf.CreateParamNode("FZ_AutoImpositionParams", "Link100");

            return root;
        }

        /// <summary>
        /// Expects a ticket from CreateMinimal whose FZ_AutoImpositionParams node has an FZ_Naming
        /// child. If either is missing, the cast lookup yields null and SetAttribute throws.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<Beldevo.Brabetra.Stock.IResource> res)
        {
            var jdf = new JdfXML(root);

            AppendCustomMarks(jdf.Root);

            //准备走纸道
            var res_in = jdf.CreateRunlist("in_Page", "available", "input");
            res_in.SetAttribute("ProcessUsage", "Document");
            res_in.SetAttribute("CombinedProcessType", "Imposition");

            var mark_out = jdf.CreateRunlist("out_Mark", "unavailable", "output");
            mark_out.SetAttribute("ProcessUsage", "Mark");
            mark_out.SetAttribute("CombinedProcessType", "Imposition");

            var res_out = jdf.CreateLayout("out_Layout", "unavailable", "output");
            res_out.SetAttribute("CombinedProcessType", "Imposition");

            #region 写入处理参数

            var paramNode = (XmlElement)jdf.ResourcePool.SelectSingleNode("FZ_AutoImpositionParams");

            //定制命名规则
            var naming = (XmlElement)paramNode.SelectSingleNode("FZ_Naming");
            // This forces naming off, whatever FZ_Enabled was already stored on the node from the
            // FZ_Naming INI section.
            naming.SetAttribute("FZ_Enabled", "false");

            #endregion

            var service = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            // The PDF resource handler writes the resource list into the same root once the
            // imposition nodes are in place.
            var hand = service.Make(ResourceKind.PDF);
            hand.WriteJDF(root, res);


        }


        /// <summary>
        /// Each INI section is copied onto its child of FZ_AutoImpositionParams, found through
        /// GetChildNode. The FZ_Template section instead rebuilds the template list.
        /// </summary>
        public override void WriteJdf(string param, System.Xml.XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor iniReader = new INIFileAccessor(reader);
            try
            {
                var pool = GetChildNode(root, "ResourcePool");
                Hashtable table = null;

                var paramNode = GetChildNode(pool, "FZ_AutoImpositionParams");
                table = iniReader.GetSection("FZ_AutoImposition");
                SaveAttributes(paramNode, table);
                // These are set after SaveAttributes, so these three values replace any attributes
                // of the same name from the FZ_AutoImposition section.
                paramNode.SetAttribute("FZ_ImpositionLengthUnit", "mm");
                paramNode.SetAttribute("FZ_SystemMarkPath", getSystemMarksPath());
                paramNode.SetAttribute("FZ_CustomMarkPath", getCustomMarksPath());

                //模板列表
                var tmplist = GetChildNode(paramNode, "FZ_TemplateList");
                table = iniReader.GetSection("FZ_Template");
                SaveTemplateList(tmplist, table);

                //出血量
                var creep = GetChildNode(paramNode, "FZ_Bleed");
                table = iniReader.GetSection("FZ_Bleed");
                SaveAttributes(creep, table);

                //拖稍量
                var dragTail = GetChildNode(paramNode, "FZ_Creep");
                table = iniReader.GetSection("FZ_Creep");
                SaveAttributes(dragTail, table);

                //拉版区
                var locate = GetChildNode(paramNode, "FZ_Location");
                table = iniReader.GetSection("FZ_Location");
                SaveAttributes(locate, table);

                //定制标记池
                var customPool = GetChildNode(paramNode, "FZ_CustomMarkPool");
                table = iniReader.GetSection("FZ_CustomMark");
                SaveAttributes(customPool, table);

                //命名规则
                var naming = GetChildNode(paramNode, "FZ_Naming");
                table = iniReader.GetSection("FZ_Naming");
                SaveAttributes(naming, table);

            }
            finally
            {
                // The reader is closed even when a section or node lookup throws.
                reader.Close();
            }
        }


        /// <summary>
        /// Emits the sections in the order WriteJdf reads them, using the same section names.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            StringWriter sw = new StringWriter();
            try
            {
                var pool = (XmlElement)root.SelectSingleNode("ResourcePool");
                var paramNode = (XmlElement)pool.SelectSingleNode("FZ_AutoImpositionParams");


                sw.WriteLine("[FZ_AutoImposition]");
                WriteAttributes(sw, paramNode);

                var tmplist = (XmlElement)paramNode.SelectSingleNode("FZ_TemplateList");
                sw.WriteLine("[FZ_Template]");
                // When the template list is absent, only the [FZ_Template] header is written.
                if (tmplist != null)
                {
                    var nodelist = tmplist.SelectNodes("FileSpec");
                    WriteNodeList(sw, nodelist);
                }

                var creep = (XmlElement)paramNode.SelectSingleNode("FZ_Bleed");
                sw.WriteLine("[FZ_Bleed]");
                WriteAttributes(sw, creep);

                var dragTail = (XmlElement)paramNode.SelectSingleNode("FZ_Creep");
                sw.WriteLine("[FZ_Creep]");
                WriteAttributes(sw, dragTail);

                var locate = (XmlElement)paramNode.SelectSingleNode("FZ_Location");
                sw.WriteLine("[FZ_Location]");
                WriteAttributes(sw, locate);

                var customPool = (XmlElement)paramNode.SelectSingleNode("FZ_CustomMarkPool");
                sw.WriteLine("[FZ_CustomMark]");
                WriteAttributes(sw, customPool);

                var naming = (XmlElement)paramNode.SelectSingleNode("FZ_Naming");
                sw.WriteLine("[FZ_Naming]");
                WriteAttributes(sw, naming);

            }
            finally
            {
                sw.Close();
            }
            // StringWriter keeps its buffered text after Close, so ToString still returns the
            // whole document.
            return sw.ToString();

        }

        /// <summary>
        /// RemoveAll first drops the list's children and attributes, so the list holds only the INI
        /// entries. Number gives the count, and keys FileSpec0 to FileSpec(Number-1) give the
        /// paths: Number=2 yields two FileSpec elements, from FileSpec0 and FileSpec1. A missing or
        /// non-numeric Number makes int.Parse throw.
        /// </summary>
        private void SaveTemplateList(XmlElement parentNode, Hashtable table)
        {
            parentNode.RemoveAll();
            var count = int.Parse((string)table["Number"]);
            for (var i = 0; i < count; i++)
            {
                var newSpec = parentNode.OwnerDocument.CreateElement("FileSpec");
                var path = (string)table["FileSpec" + i];
                newSpec.SetAttribute("FileName", path);
                parentNode.AppendChild(newSpec);
            }
        }

        string getSystemMarksPath()
        {
            return "";
        }

        string getCustomMarksPath()
        {
            return "";
        }


        /// <summary>
        /// Marks are appended before the template paths are rewritten, and both steps work in place
        /// on root.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            AppendCustomMarks(root);
            ResolveTemplates(root, JobPath);
        }


        /// <summary>
        /// jobPath is joined without a separator, so it must end with a backslash. For example,
        /// jobPath "D:\job\" and FileName "C:\tpl\a.xml" become "D:\job\imposetpl\a.xml". A bare
        /// "a.xml" has no backslash, so LastIndexOf gives -1 and the whole name is kept. An
        /// FZ_TemplateList must exist under root.
        /// </summary>
        void ResolveTemplates(XmlElement root, string jobPath)
        {
            var tplDir = jobPath + "imposetpl\\";

            //揭示模板是全路径还是只用文件名
            var list = (XmlElement)root.SelectSingleNode(".//FZ_TemplateList");
            foreach (XmlElement mark in list.SelectNodes("FileSpec"))
            {
                var lastPath = mark.GetAttribute("FileName");
                lastPath = lastPath.Substring(lastPath.LastIndexOf('\\') + 1);
                lastPath = tplDir + lastPath;
                mark.SetAttribute("FileName", lastPath);
            }
        }


        /// <summary>
        /// Loads every InsPlugScene resource through a database context disposed by using, and adds
        /// one Mark per resource to the first FZ_CustomMarkPool under root. Existing Marks are left
        /// in place, so each call appends another set. Each item must be a PageFile or the foreach
        /// cast throws.
        /// </summary>
        void AppendCustomMarks(XmlElement root)
        {

            //需要写入定制标记数据
            var custom = (XmlElement)root.SelectSingleNode(".//FZ_CustomMarkPool");

            using (var ctx = DBContext.Default())
            {
                foreach (PageFile mk in ResourceExtension.LoadByType(ctx, ResourceKind.InsPlugScene))
                {
                    var m = mk.CopyInfo();
                    var doc = root.OwnerDocument;

                    var mark = doc.CreateElement("Mark");
                    var fileSpec = doc.CreateElement("FileSpec");
                    fileSpec.SetAttribute("FileName", mk.PathName);
                    mark.AppendChild(fileSpec);
                    float[] box = m.BBox;

                    // The bounding box is joined by spaces with invariant culture, so decimals use
                    // a dot: {0, 0, 100.5, 200} becomes "0 0 100.5 200".
                    mark.SetAttribute("ClipPath", string.Join(" ", (from o in box select o.ToString(CultureInfo.InvariantCulture)).ToArray()));

                    // Only pre-separated marks list their separations, with one SeparationSpec per
                    // colour name.
                    if (m.isPreSeparated)
                    {
                        foreach (var sepName in m.SepColor)
                        {
                            var sep = doc.CreateElement("SeparationSpec");
                            sep.SetAttribute("SeparationName", sepName);
                            mark.AppendChild(sep);
                        }
                    }

                    custom.AppendChild(mark);
                }
            }
        }

    }
}
