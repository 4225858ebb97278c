/*
 * Registers input resources in a JDF document and converts process parameters between INI-style
 * text and the document's ResourcePool. PrepareInput always adds an in_Page runlist first. It then
 * takes a handler from a service-located packager, choosing it by the type of the first resource.
 * For plain page files it also builds a simple layout with one sheet per page. WriteJdf parses the
 * INI text and fills ResourcePool children in a fixed section order, and ReadJdf walks the same
 * order to emit section headers and key=value lines. Subclasses supply the last step on both sides
 * through WriteOtherParam and ReadOtherParam.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System.Globalization;


namespace Beldevo.Brabetra.Jdf
{
    public abstract class OutputJdf : JdfWrapper
    {
        /// <summary>
        /// Runs after the six standard sections have been written, with the same INI accessor, so a
        /// subclass can add further elements to the pool.
        /// </summary>
        protected abstract void WriteOtherParam(INIFileAccessor iniFile, XmlElement resPool);
        /// <summary>
        /// Runs last in ReadJdf, so anything it writes follows the [CustomMark] section in the
        /// returned text.
        /// </summary>
        protected abstract void ReadOtherParam(XmlNode resPool, TextWriter writer);

        #region 准备输入数据
        /// <summary>
        /// Same as the overload below with noLayout false, so plain page files always get a Layout0
        /// output layout.
        /// </summary>
        public static void PrepareInput(JdfXML jdf, IEnumerable<IResource> res)
        {
            PrepareInput(jdf, res, false);
        }
        /// <summary>
        /// res must not be empty, because First() throws InvalidOperationException on an empty
        /// sequence. Only the first element's type picks the branch; the other elements are not
        /// checked here.
        /// </summary>
        public static void PrepareInput(JdfXML jdf, IEnumerable<IResource> res, bool noLayout)
        {
            //准备输入印刷文件
            XmlElement xlOut = jdf.CreateRunlist("in_Page", "available", "input");
            //设置附加属性
            xlOut.SetAttribute("ProcessUsage", "Document");
            xlOut.SetAttribute("CombinedProcessType", "Ripping");

            //资源约简器（对多列结果进行合并，如合并后有多份，則生成用于拼版的布局文件）
            IKeyedPackager<int, IResourceJDFHandler> redKit = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            IResourceJDFHandler handler;
            // Surface input adds an in_Mark runlist and an in_Layout input layout, then lets the
            // mark-file handler write the resources.
            if (res.First() is Surface)
            {
                //输入印刷文件
                xlOut = jdf.CreateRunlist("in_Mark", "available", "input");
                //设置附加属性
                xlOut.SetAttribute("ProcessUsage", "Mark");
                xlOut.SetAttribute("CombinedProcessType", "Ripping"); 
                
                //输入布局文件
                xlOut = jdf.CreateLayout("in_Layout", "available", "input");
                xlOut.SetAttribute("CombinedProcessType", "Imposition"); 
                
                handler = redKit.Make(ResourceKind.MarkFile);
                handler.WriteJDF(jdf.Root, res);
            }
            else if (res.First() is InxFile)
            {
                // The static PageRange and PageSplit are copied onto the handler before writing.
                // The cast throws InvalidCastException if the made handler is not a
                // ResourceAccessor.
                handler = redKit.Make(ResourceKind.InxFile);
                ((ResourceAccessor)handler).PageRange=JdfWrapper.PageRange;
                ((ResourceAccessor)handler).PageSplit = JdfWrapper.PageSplit;
                handler.WriteJDF(jdf.Root, res);
            }
            else
            {
                // Any resource that is neither Surface nor InxFile is written as a print file, and
                // this happens before any layout is built.
                handler = redKit.Make(ResourceKind.PrintFile);
                handler.WriteJDF(jdf.Root, res);

                //单独用于反拼的数据源没有对应布局
                if (noLayout) return;

                // Unlike in_Layout in the Surface branch, Layout0 is marked as an output resource.
                xlOut = jdf.CreateLayout("Layout0", "available", "output");
                
                xlOut.SetAttribute("CombinedProcessType", "Imposition");
                
                //做一个简单布局
                XmlElement xlLayout = jdf.OutputLayout;
                XmlDocument doc = xlLayout.OwnerDocument;
                XmlElement xlSign = doc.CreateElement("Signature");
                // ToList forces the cast at once, so any element that is not a PageFile throws
                // InvalidCastException here, before the Signature is appended.
                BuildSign(jdf, xlSign, res.Cast<PageFile>().ToList());
                xlLayout.AppendChild(xlSign);
            }
        }
        /// <summary>
        /// Pairs page i with the i-th LayoutElement of the input document by position only. If
        /// there are fewer LayoutElements than pages, artboxes[i] is null and GetAttribute throws
        /// NullReferenceException.
        /// </summary>
        private static void BuildSign(JdfXML jdf, XmlElement xlSign, List<PageFile> pages)
        {
            var artboxes = jdf.InputDoc.SelectNodes(".//LayoutElement");
            XmlDocument doc = xlSign.OwnerDocument;
            for (int i = 0; i < pages.Count; i++)
            {
                PageFile page = pages[i];
                // Passing null removes the extension but keeps any directory part, e.g.
                // "jobs/book.pdf" becomes "jobs/book".
                string name = Path.ChangeExtension(page.FileName, null);
                // PDF pages get a zero-padded original page number, so page 7 of "book.pdf"
                // becomes "book_p0007". Each page of one PDF then gets its own sheet and surface
                // name.
                if (page.ResType == (byte)ResourceType.PagePDF)
                {
                    //加上页码后缀，避免多页每页都要合并文件
                    name = string.Format("{0}_p{1:D4}", name, page.Label.OrgPageNo);
                }
                //Sheet
                XmlElement xlSheet = doc.CreateElement("Sheet");
                xlSheet.SetAttribute("Name", name);
                xlSheet.SetAttribute("LockOrigins", "false");
                PagePDFInfo pdfInfo = page.CopyInfo();
                string artbox = ((XmlElement)artboxes[i]).GetAttribute("ClipPath");
                System.Diagnostics.Debug.WriteLine("Brabetra.Jdf: BuildSign: before ClipPath" + artbox);
                // The ClipPath is parsed to floats and rejoined with invariant culture. The box
                // therefore always uses '.' as the decimal separator and single spaces, e.g. "0 0
                // 595.5 842", whatever the current culture. The same string feeds both
                // SurfaceContentsBox and ClipBox.
                float[] fa = ((XmlElement)artboxes[i]).JDFFloatArray("ClipPath");
                artbox = string.Join(" ", fa.Select(o => o.ToString(CultureInfo.InvariantCulture)).ToArray());
                System.Diagnostics.Debug.WriteLine("Brabetra.Jdf: BuildSign: after ClipPath" + artbox);
                XmlElement xlSur = doc.CreateElement("Surface");
                xlSur.SetAttribute("Name", name);
                xlSur.SetAttribute("SurfaceContentsBox", artbox);
                xlSur.SetAttribute("Side", "Front");
                //ContentObject
                XmlElement xlCon = doc.CreateElement("ContentObject");
                xlCon.SetAttribute("ClipBox", artbox);
                // Ord is the zero-based page index, matching the position used to pick the
                // LayoutElement.
                xlCon.SetAttribute("Ord", string.Format("{0}", i));
                // The identity matrix places the content unscaled and unmoved on the surface.
                xlCon.SetAttribute("CTM", "1 0 0 1 0 0");
                //组织层次结构
                xlSur.AppendChild(xlCon);
                xlSheet.AppendChild(xlSur);
                xlSign.AppendChild(xlSheet);
            }
        }
        #endregion

        #region 读写工艺参数
        /// <summary>
        /// param is INI text whose section names match the JDF element names written below. The
        /// order is fixed, with the subclass hook last. The reader is disposed when the using block
        /// ends.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader str_reader = new StringReader(param);
            INIFileAccessor iniFile = new INIFileAccessor(str_reader);

            using (str_reader)
            {
                XmlElement resPool = GetChildNode(root, "ResourcePool");

                WriteColorParam(iniFile, resPool);

                WriteMediaParam(iniFile, resPool);

                WriteRenderingParam(iniFile, resPool);

                WriteImageParam(iniFile, resPool);

                WriteSeparationParam(iniFile, resPool);

                WriteMarkParam(iniFile, resPool);

                WriteOtherParam(iniFile, resPool);
            }
        }

        /// <summary>
        /// Mirrors WriteJdf's section order, so the returned text can be passed back to WriteJdf.
        /// Only a direct ResourcePool child is looked up; if it is missing, ReadColorParam throws
        /// NullReferenceException.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            XmlNode resPool = root.SelectSingleNode("ResourcePool");
            StringWriter str_writer = null;
            try
            {
                str_writer = new StringWriter();

                ReadColorParam(resPool, str_writer);

                ReadMediaParam(resPool, str_writer);

                ReadRenderingParam(resPool, str_writer);

                ReadImageParam(resPool, str_writer);

                ReadSeparationParam(resPool, str_writer);

                ReadMarkParam(resPool, str_writer);

                ReadOtherParam(resPool, str_writer);
            }
            finally
            {
                if (str_writer != null)
                    str_writer.Close();
            }
            // StringWriter.ToString still returns the buffered text after Close, so reading it
            // here works.
            return str_writer.ToString();
        }

        #region 写参数的方法
        protected void WriteColorParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            // Attributes come from the INI section of the same name. The nested ColorantOrder
            // element is then rebuilt from its own section by SaveColorOrder.
            XmlElement xlChild = GetChildNode(resPool, "ColorantControl");
            Hashtable table = iniFile.GetSection("ColorantControl");
            SaveAttributes(xlChild, table);

            XmlElement xlChild2 = GetChildNode(xlChild, "ColorantOrder");
            table = iniFile.GetSection("ColorantOrder");
            SaveColorOrder(xlChild2, table);
        }
        protected void WriteMediaParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            XmlElement xlChild = GetChildNode(resPool, "Media");
            Hashtable table = iniFile.GetSection("Media");
            SaveAttributes(xlChild, table);
        }
        protected void WriteRenderingParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            XmlElement xlChild = GetChildNode(resPool, "RenderingParams");
            Hashtable table = iniFile.GetSection("RenderingParams");
            SaveAttributes(xlChild, table);

            // RenderingResolution sits under RenderingParams, the same nesting ReadRenderingParam
            // reads back.
            XmlElement xlChild2 = GetChildNode(xlChild, "RenderingResolution");
            table = iniFile.GetSection("RenderingResolution");
            SaveAttributes(xlChild2, table);
        }
        protected void WriteImageParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            XmlElement xlChild = GetChildNode(resPool, "ImageSetterParams");
            Hashtable table = iniFile.GetSection("ImageSetterParams");
            SaveAttributes(xlChild, table);
        }
        protected void WriteSeparationParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            XmlElement xlChild = GetChildNode(resPool, "SeparationControlParams");
            Hashtable table = iniFile.GetSection("SeparationControlParams");
            SaveAttributes(xlChild, table);
        }
        protected void WriteMarkParam(INIFileAccessor iniFile, XmlElement resPool)
        {
            Hashtable table = null;
            // Attributes come from [MarkInfo]. One new FZ_Mark child is then appended for each
            // entry in [StandardMark] and then in [CustomMark].
            XmlElement xlChild = GetChildNode(resPool, "FZ_MarkParams");
            //写节点属性
            table = iniFile.GetSection("MarkInfo");
            SaveAttributes(xlChild, table);

            //写标准印标子节点
            table = iniFile.GetSection("StandardMark");
            // Number must be present: a missing key gives a null string and int.Parse throws.
            // Number=2 reads the keys StandardMark0 and StandardMark1.
            int count = int.Parse((string)table["Number"]);
            for (int i = 0; i < count; i++)
            {
                XmlElement xlMark = xlChild.OwnerDocument.CreateElement("FZ_Mark");
                xlChild.AppendChild(xlMark);

                string value = (string)table["StandardMark" + i];
                SaveStdMark(xlMark, value);
            }

            //写自定义印标子节点
            table = iniFile.GetSection("CustomMark");
            // Custom marks are appended after the standard ones and use the same numbered-key
            // scheme.
            count = int.Parse((string)table["Number"]);
            for (int i = 0; i < count; i++)
            {
                XmlElement xlMark = xlChild.OwnerDocument.CreateElement("FZ_Mark");
                xlChild.AppendChild(xlMark);

                string value = (string)table["CustomMark" + i];
                SaveCustomMark(xlMark, value);
            }
        }
        #endregion

        #region 读参数的方法
        protected void ReadColorParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xl = (XmlElement)resPool.SelectSingleNode("ColorantControl");
            writer.WriteLine("[ColorantControl]");
            WriteAttributes(writer, xl);

            // ColorantControl must exist, or this call on a null element throws
            // NullReferenceException.
            XmlElement xlColorOrder = (XmlElement)xl.SelectSingleNode("ColorantOrder");
            writer.WriteLine("[ColorantOrder]");
            // A missing ColorantOrder is written as Number=0, so WriteJdf later creates no
            // SeparationSpec entries.
            if (xlColorOrder != null)
            {
                XmlNodeList xlList = xlColorOrder.SelectNodes("SeparationSpec");
                WriteNodeList(writer, xlList);
            }
            else
                writer.WriteLine("Number=0");
        }
        protected void ReadMediaParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xl = (XmlElement)resPool.SelectSingleNode("Media");
            writer.WriteLine("[Media]");
            WriteAttributes(writer, xl);
        }
        protected void ReadRenderingParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xlRendering = (XmlElement)resPool.SelectSingleNode("RenderingParams");
            writer.WriteLine("[RenderingParams]");
            WriteAttributes(writer, xlRendering);

            // RenderingParams must be present for this lookup to succeed.
            XmlElement xlResolution = (XmlElement)xlRendering.SelectSingleNode("RenderingResolution");
            writer.WriteLine("[RenderingResolution]");
            WriteAttributes(writer, xlResolution);
        }
        protected void ReadImageParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xl = (XmlElement)resPool.SelectSingleNode("ImageSetterParams");
            writer.WriteLine("[ImageSetterParams]");
            WriteAttributes(writer, xl);
        }
        protected void ReadSeparationParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xl = (XmlElement)resPool.SelectSingleNode("SeparationControlParams");
            writer.WriteLine("[SeparationControlParams]");
            WriteAttributes(writer, xl);
        }
        protected void ReadMarkParam(XmlNode resPool, TextWriter writer)
        {
            XmlElement xlMarks = (XmlElement)resPool.SelectSingleNode("FZ_MarkParams");
            writer.WriteLine("[MarkInfo]");
            WriteAttributes(writer, xlMarks);

            writer.WriteLine("[StandardMark]");
            // A mark counts as standard when it has no FZ_CustomMark0 attribute. Each group is
            // numbered from 0, which matches the keys WriteMarkParam reads back.
            XmlNodeList stdMarks = xlMarks.SelectNodes("FZ_Mark[not(@FZ_CustomMark0)]");
            writer.WriteLine("Number=" + stdMarks.Count);
            for (int i = 0; i < stdMarks.Count; i++)
            {
                XmlElement xl = (XmlElement)stdMarks.Item(i);
                // The mark's attributes are packed into one comma-separated value, so a whole mark
                // fits on a single INI line.
                writer.WriteLine("StandardMark" + i + "=" + GetAttrString(xl, ','));
            }

            writer.WriteLine("[CustomMark]");
            XmlNodeList customMarks = xlMarks.SelectNodes("FZ_Mark[@FZ_CustomMark0]");
            writer.WriteLine("Number=" + customMarks.Count);
            for (int i = 0; i < customMarks.Count; i++)
            {
                XmlElement xl = (XmlElement)customMarks.Item(i);
                writer.WriteLine("CustomMark" + i + "=" + GetAttrString(xl, ','));
            }
        }
        #endregion

        /// <summary>
        /// 保存色序
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="table"></param>
        private void SaveColorOrder(XmlElement parentNode, Hashtable table)
        {
            // RemoveAll drops existing children and attributes, so the colour order is replaced
            // rather than extended. With Number=3, SeparationSpec0 to SeparationSpec2 each become
            // a SeparationSpec element in that order.
            parentNode.RemoveAll();
            int size = int.Parse((string)table["Number"]);
            for (int i = 0; i < size; i++)
            {
                XmlElement xlChild = parentNode.OwnerDocument.CreateElement("SeparationSpec");
                string value = (string)table["SeparationSpec" + i];
                xlChild.SetAttribute("SeparationName", value);

                parentNode.AppendChild(xlChild);
            }
        }
        #endregion

    }
}
