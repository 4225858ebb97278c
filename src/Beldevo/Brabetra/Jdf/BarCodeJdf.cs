/*
 * Builds, fills and reads back the job ticket for the process registered under
 * ProcessType.Barcode. At startup ExtMain registers one shared instance with the keyed JdfWrapper
 * packager found in the hub. CreateMinimal then produces a Combined ticket holding a RunList and a
 * JTPParams_Barcode parameter node. WriteJdf copies the INI section of that name onto the node,
 * and ReadJdf turns the node back into INI text. PrepareCommit adds input and output run lists and
 * routes each committed resource by type: surfaces and page PDFs go to the two private helpers,
 * and PDF and paper files go to the handler registered for PDFFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 文本转条码
    /// </summary>
    [ElecrocExtension]
    public class BarCodeJdf : JdfWrapper
    {
        /// <summary>
        /// The init callback returns false when the hub has no JdfWrapper packager yet, and true
        /// only after this wrapper is registered under the Barcode key.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() => {
                var finder = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (finder == null)
                    return false;
                finder.Register((int)ProcessType.Barcode, new BarCodeJdf());
                return true;
            });
        }
        /// <summary>
        /// Starts from the shared minimal template; both parameter nodes are tagged for the Ripping
        /// step of the combined process, but only the RunList also gets ProcessUsage=Document.
        /// </summary>
        public override XmlElement CreateMinimal()
        {
            XmlElement root = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(root);
            //创建JDF节点
            XmlElement jdfNode = jdf.CreateJDFNode();
            jdfNode.SetAttribute("ID", "JTP9");
            jdfNode.SetAttribute("Type", "Combined");
            //创建拼合节点
            XmlElement para = jdf.CreateParamNode("RunList", "Link100");
            para.SetAttribute("CombinedProcessType", "Ripping");
            para.SetAttribute("ProcessUsage", "Document");
            // The variable is reused, so the RunList element is no longer referenced once its two
            // attributes are set.
            para = jdf.CreateParamNode("JTPParams_Barcode", "Link101");
            para.SetAttribute("CombinedProcessType", "Ripping");
            return root;
        }
        /// <summary>
        /// The INI text in param is applied through SaveAttributes only from its JTPParams_Barcode
        /// section, onto the current child node of the same name; the reader is closed in finally
        /// even if a lookup or save throws.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            StringReader reader = new StringReader(param);
            INIFileAccessor IniReader = new INIFileAccessor(reader);
            try
            {
                XmlElement resourcePool = GetChildNode(root, "ResourcePool");
                Hashtable section = null;
                XmlElement node = GetChildNode(root, "JDF");
                section = IniReader.GetSection("JDF");
                XmlElement currnode = GetCurrentChildNode(root, "JTPParams_Barcode");
                section = IniReader.GetSection("JTPParams_Barcode");
                SaveAttributes(currnode, section);
            }
            finally
            {
                reader.Close();
            }
        }
        /// <summary>
        /// Unlike the other wrappers here, it passes the section name to WriteAttributes instead of
        /// writing a [Section] heading itself.
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            XmlElement resourcePool = (XmlElement)root.SelectSingleNode("ResourcePool");
            StringWriter writer = new StringWriter();
            try
            {
                XmlElement node = (XmlElement)root.SelectSingleNode("JDF");
                XmlElement currnode = GetCurrentChildNode(root, "JTPParams_Barcode");
                WriteAttributes(writer, currnode, "JTPParams_Barcode");
            }
            finally
            {
                writer.Close();
            }
            // StringWriter keeps its buffer after Close, so the collected text is still returned
            // here.
            return writer.ToString();
        }
        public override void ResolveExtLink(XmlElement root, string JobPath)
        { 
        }


        /// <summary>
        /// Appends one child under the input document node for each resource, and the foreach casts
        /// each one to PageFile, so any other resource type throws InvalidCastException. The node's
        /// ResType starts as Surface and switches to Page as soon as any page has SubPageType 0; it
        /// never switches back. Each child records its clip box as space-separated
        /// invariant-culture numbers (BBox {0, 0, 595.5, 842} becomes "0 0 595.5 842"), along with
        /// its page number, its own IDs and the ParentResID given by the caller.
        /// </summary>
        private void PrepareJdf(XmlElement doc, IEnumerable<IResource> res, int ParentResID)
        {
            JdfXML jdf = new JdfXML(doc);
            XmlElement inresnode = jdf.InputDoc;
            inresnode.SetAttribute("ResType", "Surface");
            foreach (PageFile item in res)
            {
                PagePDFInfo info = item.CopyInfo();
                if (info.SubPageType == 0)
                {
                    inresnode.SetAttribute("ResType", "Page");
                }
                XmlElement child = ResourceAccessor.CreateElement(inresnode, item.PathName, info.SepColor, item);
                child.SetAttribute("ClipPath", string.Join(" ", info.BBox.Select(f => f.ToString(CultureInfo.InvariantCulture)).ToArray()));
                child.SetAttribute("FZ_PageNo", item.PageNo.ToString());
                child.SetAttribute("ResID", item.ID.ToString());
                child.SetAttribute("ResType", item.ResType.ToString());
                child.SetAttribute("ParentResID", ParentResID.ToString());
            }
        }
        /// <summary>
        /// Looks up the PDF resource recorded for the surface's database row by row ID, node ID and
        /// job ID; -1 means there is none, and then nothing is written. Otherwise the surface
        /// preview in the job layout folder is copied, overwriting any existing file, to a name
        /// built from the PDF: PathName "a.pdf" with PageNo 7 gives "a_p0007_Pre.jpg". The copy is
        /// skipped when the preview does not exist. The child gets a fixed ResType of "3" and the
        /// surface row ID as its parent.
        /// </summary>
        private void PrepareSurfaceJdf(XmlElement doc,IResource surface)
        {
            JdfXML jdf = new JdfXML(doc);
            XmlElement inresnode = jdf.InputDoc;
            // The context is disposed when the using block ends, after every lookup and load it
            // serves.
            using (DBContext dbctx = DBContext.Default())
            {
                int pdfresid = dbctx.PdfResourceID(surface.DBRow.ID, surface.DBRow.NodeID, surface.DBRow.JobID);
                if (pdfresid != -1)
                {
                    inresnode.SetAttribute("ResType", "Surface");
                    PageFile pfile = dbctx.Load(pdfresid) as PageFile;
                    PagePDFInfo info = pfile.CopyInfo();
                    var pathes = ExtPoint.Services.Find<ISystemPath>();
                    var prevFile = (surface as Surface).PrevImgName();
                    var layoutDir = pathes.JobLayoutPath(surface.DBRow.JobID);
                    //对于layout下可能不会有原始拼合预览图
                    var prevfilename = string.Format("{0}_p{1:D4}_Pre.jpg", System.IO.Path.GetFileNameWithoutExtension(pfile.PathName), pfile.PageNo);
                    if (File.Exists(Path.Combine(layoutDir, prevFile)))
                        File.Copy(Path.Combine(layoutDir, prevFile), Path.Combine(layoutDir, prevfilename), true);
                    if (info.SubPageType == 0)
                    {
                        inresnode.SetAttribute("ResType", "Page");
                    }
                    XmlElement child = ResourceAccessor.CreateElement(inresnode, pfile.PathName, info.SepColor, pfile);
                    child.SetAttribute("ClipPath", string.Join(" ", info.BBox.Select(f => f.ToString(CultureInfo.InvariantCulture)).ToArray()));
                    child.SetAttribute("FZ_PageNo", pfile.PageNo.ToString());
                    child.SetAttribute("ResID", pfile.ID.ToString());
                    child.SetAttribute("ResType", "3");
                    child.SetAttribute("ParentResID", surface.DBRow.ID.ToString());
                }
            }
           
        }
        /// <summary>
        /// Creates an available input run list in_Page and an unavailable output run list out_Page,
        /// both tagged Document/Ripping, then dispatches each resource. A PagePDF is expanded to
        /// the resources from DependBy, with its own ID as their parent. An unknown type throws
        /// ArgumentException for "res", but elements written for earlier resources stay in the
        /// document.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            JdfXML jdfDoc = new JdfXML(root);
            XmlElement input = jdfDoc.CreateRunlist("in_Page", "available", "input");
            var handlers = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            input.SetAttribute("ProcessUsage", "Document");
            input.SetAttribute("CombinedProcessType", "Ripping");
            XmlElement output = jdfDoc.CreateRunlist("out_Page", "unavailable", "output");
            output.SetAttribute("ProcessUsage", "Document");
            output.SetAttribute("CombinedProcessType", "Ripping");
            // Resolved once before the loop and reused for both PDFFile and PaperFile items, each
            // passed as a one-element list.
            IResourceJDFHandler pdfHandler = handlers.Make(ResType.PDFFile);
            foreach (var item in res)
            {
                switch (item.ResType)
                {
                    case ResType.Surface:
                        this.PrepareSurfaceJdf(jdfDoc.Root, item);
                        break;
                    case ResType.PagePDF:
                        {
                            var allPagePdfInfos = item.DependBy();
                            this.PrepareJdf(jdfDoc.Root, allPagePdfInfos, item.ID);
                            break;
                        }
                    case ResType.PDFFile:
                    case ResType.PaperFile:
                        pdfHandler.WriteJDF(jdfDoc.Root, new List<IResource>(){item});
                        break;
                    default:
                        throw new ArgumentException("invalid resource type", "res");
                }
            }
        }
    }
}
