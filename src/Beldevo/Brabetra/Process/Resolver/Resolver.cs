/*
 * Turns the JDF documents returned by finished processing steps into database resources: PDF
 * files, per-page PDF files and preflight reports. Each class implements ReadOutput, which takes a
 * DBContext and an OperResult carrying the JDF, creates or loads resources, and links them with
 * dependency records. PreflightProcessJDF wraps another INodeProcessJDF through Next: it lets that
 * processor read its output first, then attaches a report to each resource it returned. The other
 * three classes read page entries from the RunList with ID out_Page, create the PDF and page
 * resources, mark referenced input resources as latest on the node, and record the node's output.
 * DBRow must be set before ReadOutput runs, because the node is loaded from its ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.DB;
using System.Globalization;
using System.Data.Linq;

namespace Beldevo.Brabetra.Process.Resolver
{
    /// <summary>
    /// Adds preflight reports on top of another JDF processor; Next must be assigned before any
    /// member is used, since both ReadOutput and DBRow forward to it.
    /// </summary>
    class PreflightProcessJDF : INodeProcessJDF, INodeService
    {
        INodeProcessJDF _Next;

        public INodeProcessJDF Next
        {
            get { return _Next; }
            set { _Next = value; }
        }

        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            // The wrapped processor runs first; its resources are the input for the report step
            // and are what this method returns.
            IEnumerable<IResource> ret = Next.ReadOutput(db, op);

            XmlNodeList outlist = new JdfXML(op.JDF).OutputDoc.SelectNodes(".//FileSpec");
            // Each resource is paired with the FileSpec at the same index in the output document,
            // so resource order must follow FileSpec order and there must be at least as many
            // FileSpec nodes as resources.
            ret.Select((res, inx) =>
            {
                string preflyReport = ((XmlElement)outlist[inx]).GetAttribute("PreflyReport");
                string nresfile;
                // Only PDFFile resources are tested by type; every other resource is cast to
                // PageFile, so any other type throws InvalidCastException.
                if (res.ResType == ResType.PDFFile)
                    nresfile = ((PDFFile)res).PathName;
                else
                    nresfile = ((PageFile)res).PathName;
                // The report file is named from the source path: "x_Preflight.pdf" loses its
                // extension and becomes "x_Preflight_Report.XML", while other names go through the
                // else branch and get "_Report.XML" appended.
                if (nresfile.Contains("_Preflight"))
                    nresfile = Path.ChangeExtension(nresfile, null) + "_Report.XML";
                else
                {
                    Path.ChangeExtension(nresfile, "");
                    nresfile = nresfile + "_Report.XML";            //可修改不同扩展名
                }
                PreflightReport wres = db.LoadOrCreate<PreflightReport>(ResType.PreflyReport, nresfile);
                // PreflyReport codes 0, 1 and 2 map to Passed, Failed and Warning; any other value
                // leaves the report's result as it was when loaded or created.
                switch(preflyReport)
                {
                    case "0":
                        wres.PreflyReport = PreflightReport.Result.Passed;
                        break;
                    case "1":
                        wres.PreflyReport = PreflightReport.Result.Failed;
                        break;
                    case "2":
                        wres.PreflyReport = PreflightReport.Result.Warning;
                        break;
                    default:
                        break;
                }
                // Linking the report to its source and copying the job ID lets the report be found
                // from the file it describes.
                wres.AddDependOn(res);
                wres.SetJobID(res.JobID());

                return wres;
            }).Cast<IResource>().ToList();

            return ret;          
        }

        /// <summary>
        /// The row is stored in the wrapped processor, so both objects always share one node row.
        /// </summary>
        public Beldevo.Brabetra.DB.Node DBRow
        {
            get { return Next.DBRow; }
            set { Next.DBRow = value; }
        }
    }

    class BarCodeProcessJDF : INodeProcessJDF, INodeService
    {
        #region INodeService 成员

        Beldevo.Brabetra.DB.Node _DBRow;
        public Beldevo.Brabetra.DB.Node DBRow
        {
            get { return _DBRow; }
            set { _DBRow = value; }
        }

        #endregion
        /// <summary>
        /// Returns an empty array when the step did not finish OK, and null when the JDF lists no
        /// output pages, so callers must handle both cases.
        /// </summary>
        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            if (op.Result != ProcessResult.OK)
                return new IResource[] { };

            List<IResource> ret = new List<IResource>();
            // One timestamp is shared by the PDF, every page and every dependency link, so the
            // whole output carries a single version.
            DateTime nVerTime = DateTime.Now;

            JdfXML m_Job = new JdfXML(op.JDF);

            var pdf_list = m_Job.ResourcePool.SelectNodes(".//RunList[@ID = 'out_Page']/Run/RunSeparation/LayoutElement")
                    .Cast<XmlElement>().ToList();

            if (pdf_list.Count == 0)
                    return null;
            // Only the first page entry's FileSpec names the PDF, so every page in the list is
            // treated as part of that one file.
            var pdfElement = (XmlElement)pdf_list[0].SelectSingleNode("FileSpec");
            string file = pdfElement.GetAttribute("FileName");
            var pdfRes = db.LoadOrCreate<PDFFile>(ResType.PDF, file);
            pdfRes.DBRow.JobID = op.JobID;
            // The node number is the root ID with its first four characters removed, so an ID like
            // "abcd17" gives 17; a shorter ID or non-numeric rest throws.
            pdfRes.DBRow.NodeID = int.Parse(m_Job.Root.GetAttribute("ID").Substring(4));
            pdfRes.Label = Path.GetFileName(pdfRes.PathName);
            pdfRes.Version = nVerTime;
            // The PDF row is saved before the page loop so that pdfRes.ID is available to
            // AddDepend.
            db.SubmitChanges();

            long nOrgSize = new FileInfo(file).Length;
            List<PageFile> page_res = new List<PageFile>();


            PageInfoClass piRes = new PageInfoClass();
            // The PDF is opened once, and its page details are reused for every page through
            // ConvertInfo.
            piRes.OpenPDF(file);

            foreach (var pageElement in pdf_list)
            {
                var layoutElement = (XmlElement)pageElement.SelectSingleNode("FileSpec");
                // A non-numeric PageNo throws here, after the PDF row has already been saved.
                int page = Convert.ToInt32(layoutElement.GetAttribute("PageNo"));
                string pageFile = PageFile.BuildName(file, page);
                var pageRes = db.LoadOrCreate<PageFile>(ResType.PagePDF, pageFile);

                pageRes.DBRow.JobID = op.JobID;
                // Page rows get node 0 and store their page number in Inx, while the PDF row holds
                // the real node ID.
                pageRes.DBRow.NodeID = 0;
                pageRes.DBRow.Inx = page;
                pageRes.Label = new PagePDFLabel
                {
                    Title = System.IO.Path.GetFileName(pageRes.PathName),
                    OrgPageNo = page
                };
                pageRes.Version = nVerTime;
                // ClipPath is split on spaces and parsed with the invariant culture, so "0 0 595.5
                // 842" gives four floats on any locale.
                float[] clip = pageElement.GetAttribute("ClipPath").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                                           .Select(o => (float)Convert.ToDouble(o, CultureInfo.InvariantCulture)).ToArray();
                var newInfo = piRes.ConvertInfo(page, Convert.ToInt32(layoutElement.GetAttribute("ColorMode")));
                pageRes.SetInfo(newInfo);
                db.SubmitChanges();
                // Each page is recorded as depending on the PDF, stamped with the shared version
                // time.
                db.AddDepend(pdfRes.ID, pageRes.ID, nVerTime);

            }
            db.SubmitChanges();

            // Only the PDF is returned and sent to UpdateOutput; the pages are reached through
            // their dependency links.
            ret.Add(pdfRes);        // 输出资源

            #region 更新图章资源

            // Collects the distinct ParentResID values from the input document's layout elements;
            // a non-numeric value makes int.Parse throw.
            var aa = (from e in m_Job.InputDoc.SelectNodes(".//LayoutElement").Cast<XmlElement>()
                      where e.HasAttribute("ParentResID")
                      select int.Parse(e.GetAttribute("ParentResID"))).Distinct();
            var nResIDList = aa.ToList();

            List<int> pdf = m_Job.InDocRes();
            // The parent IDs are appended to the InDocRes IDs without removing duplicates, so an
            // ID present in both lists is marked twice.
            pdf.AddRange(nResIDList);

            UpdateResInStamp(db, pdf);

            // DBRow must already be set, since its ID selects the node whose output is replaced.
            var node = db.LoadNode(DBRow.ID);
            node.UpdateOutput(ret.ToArray());

            db.SubmitChanges();

            #endregion

            return ret;
        }
        /// <summary>
        /// Marks each resource ID as latest on this node through its INodeProcess2 service; IDs
        /// that TryLoad cannot find are skipped without error.
        /// </summary>
        public void UpdateResInStamp(DBContext db, List<int> nPageIdList)
        {
            foreach (int pageid in nPageIdList)
            {
                var res = db.TryLoad(pageid);
                if (res != null)
                {
                    // The node is loaded again for each ID that resolves, so an empty or
                    // unresolved list never touches the node.
                    INode node = db.LoadNode(DBRow.ID);
                    var service = node.Service<INodeProcess2>();
                    service.MarkLatest(res);
                }
            }
        }
    }
    class PageNumberProcessJDF : INodeProcessJDF, INodeService
    {
        #region INodeService 成员

        Beldevo.Brabetra.DB.Node _DBRow;
        public Beldevo.Brabetra.DB.Node DBRow
        {
            get { return _DBRow; }
            set { _DBRow = value; }
        }

        #endregion
        /// <summary>
        /// Follows the same steps as the barcode processor: one PDF named by the first page entry,
        /// one page resource per entry, then stamp marking and the output update.
        /// </summary>
        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            if (op.Result != ProcessResult.OK)
                return new IResource[] { };

            List<IResource> ret = new List<IResource>();
            DateTime nVerTime = DateTime.Now;

            JdfXML m_Job = new JdfXML(op.JDF);

            var pdf_list = m_Job.ResourcePool.SelectNodes(".//RunList[@ID = 'out_Page']/Run/RunSeparation/LayoutElement")
                    .Cast<XmlElement>().ToList();

            // No page entries gives null, while a failed result gives an empty array.
            if (pdf_list.Count == 0)
                return null;
            var pdfElement = (XmlElement)pdf_list[0].SelectSingleNode("FileSpec");
            string file = pdfElement.GetAttribute("FileName");
            var pdfRes = db.LoadOrCreate<PDFFile>(ResType.PDF, file);
            pdfRes.DBRow.JobID = op.JobID;
            pdfRes.DBRow.NodeID = int.Parse(m_Job.Root.GetAttribute("ID").Substring(4));
            pdfRes.Label = Path.GetFileName(pdfRes.PathName);
            pdfRes.Version = nVerTime;
            db.SubmitChanges();

            long nOrgSize = new FileInfo(file).Length;
            List<PageFile> page_res = new List<PageFile>();


            PageInfoClass piRes = new PageInfoClass();
            piRes.OpenPDF(file);

            foreach (var pageElement in pdf_list)
            {
                var layoutElement = (XmlElement)pageElement.SelectSingleNode("FileSpec");
                int page = Convert.ToInt32(layoutElement.GetAttribute("PageNo"));
                string pageFile = PageFile.BuildName(file, page);
                var pageRes = db.LoadOrCreate<PageFile>(ResType.PagePDF, pageFile);

                pageRes.DBRow.JobID = op.JobID;
                pageRes.DBRow.NodeID = 0;
                pageRes.DBRow.Inx = page;
                pageRes.Label = new PagePDFLabel
                {
                    Title = System.IO.Path.GetFileName(pageRes.PathName),
                    OrgPageNo = page
                };
                pageRes.Version = nVerTime;
                float[] clip = pageElement.GetAttribute("ClipPath").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                                           .Select(o => (float)Convert.ToDouble(o, CultureInfo.InvariantCulture)).ToArray();
                // ColorMode must be an integer; it and the page number are passed to ConvertInfo
                // to fill the page's details.
                var newInfo = piRes.ConvertInfo(page, Convert.ToInt32(layoutElement.GetAttribute("ColorMode")));
                pageRes.SetInfo(newInfo);
                db.SubmitChanges();
                db.AddDepend(pdfRes.ID, pageRes.ID, nVerTime);

            }
            db.SubmitChanges();

            ret.Add(pdfRes);        // 输出资源

            #region 更新图章资源

            var aa = (from e in m_Job.InputDoc.SelectNodes(".//LayoutElement").Cast<XmlElement>()
            where e.HasAttribute("ParentResID")
            select int.Parse(e.GetAttribute("ParentResID"))).Distinct();
            var nResIDList = aa.ToList();

            List<int> pdf = m_Job.InDocRes();
            pdf.AddRange(nResIDList);

            // Input and parent resource IDs are marked latest before the node output is replaced
            // below.
            UpdateResInStamp(db, pdf);

            var node = db.LoadNode(DBRow.ID);
            node.UpdateOutput(ret.ToArray());

            db.SubmitChanges();

            #endregion

            return ret;
        }
        /// <summary>
        /// Same lookup-and-mark loop as in the barcode processor; unknown IDs are ignored.
        /// </summary>
        public void UpdateResInStamp(DBContext db, List<int> nPageIdList)
        {
            foreach (int pageid in nPageIdList)
            {
                var res = db.TryLoad(pageid);
                if (res != null)
                {
                    INode node = db.LoadNode(DBRow.ID);
                    var service = node.Service<INodeProcess2>();
                    service.MarkLatest(res);
                }
            }
        }
    }
    class MarkerProcessJDF : INodeProcessJDF, INodeService
    {
        #region INodeService 成员

        Beldevo.Brabetra.DB.Node _DBRow;
        public Beldevo.Brabetra.DB.Node DBRow
        {
            get { return _DBRow; }
            set { _DBRow = value; }
        }

        #endregion
        /// <summary>
        /// Unlike the other two processors, each page entry is treated as naming its own PDF file,
        /// which gets its own page resource.
        /// </summary>
        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            if (op.Result != ProcessResult.OK)
                return new IResource[] { };

            List<IResource> ret = new List<IResource>();
            DateTime nVerTime = DateTime.Now;

            JdfXML m_Job = new JdfXML(op.JDF);

            var pdf_list = m_Job.ResourcePool.SelectNodes(".//RunList[@ID = 'out_Page']/Run/RunSeparation/LayoutElement")
                    .Cast<XmlElement>().ToList();

            if (pdf_list.Count == 0)
                return null;

            // nInx advances in step with the foreach, so pdf_list[nInx] is always the current
            // item.
            int nInx = 0;
            foreach (XmlElement item in pdf_list)
            {
                var pdfElement = (XmlElement)pdf_list[nInx].SelectSingleNode("FileSpec");
                string file = pdfElement.GetAttribute("FileName");
                var pdfRes = db.LoadOrCreate<PDFFile>(ResType.PDF, file);
                pdfRes.DBRow.JobID = op.JobID;
                pdfRes.DBRow.NodeID = int.Parse(m_Job.Root.GetAttribute("ID").Substring(4));
                pdfRes.Label = Path.GetFileName(pdfRes.PathName);
                pdfRes.Version = nVerTime;
                db.SubmitChanges();

                long nOrgSize = new FileInfo(file).Length;
                List<PageFile> page_res = new List<PageFile>();

                PageInfoClass piRes = new PageInfoClass();
                // The PDF is opened again for each entry, because each entry may name a different
                // file.
                piRes.OpenPDF(file);
                var layoutElement = (XmlElement)item.SelectSingleNode("FileSpec");
                int page = Convert.ToInt32(layoutElement.GetAttribute("PageNo"));
                string pageFile = PageFile.BuildName(file, page);
                var pageRes = db.LoadOrCreate<PageFile>(ResType.PagePDF, pageFile);

                pageRes.DBRow.JobID = op.JobID;
                pageRes.DBRow.NodeID = 0;
                pageRes.DBRow.Inx = page;
                pageRes.Label = new PagePDFLabel
                {
                    Title = System.IO.Path.GetFileName(pageRes.PathName),
                    OrgPageNo = page
                };
                pageRes.Version = nVerTime;
                float[] clip = item.GetAttribute("ClipPath").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                                           .Select(o => (float)Convert.ToDouble(o, CultureInfo.InvariantCulture)).ToArray();
                var newInfo = piRes.ConvertInfo(page, Convert.ToInt32(layoutElement.GetAttribute("ColorMode")));
                pageRes.SetInfo(newInfo);
                db.SubmitChanges();
                db.AddDepend(pdfRes.ID, pageRes.ID, nVerTime);

                ++nInx;
                db.SubmitChanges();

                // ret grows by one PDF per entry; with entries naming a.pdf and b.pdf,
                // UpdateOutput first receives [a] and then [a, b].
                ret.Add(pdfRes);        // 输出资源

                #region 更新图章资源

                // The stamp update is repeated on every pass, so the same IDs are marked latest
                // once per page entry.
                var aa = (from e in m_Job.InputDoc.SelectNodes(".//LayoutElement").Cast<XmlElement>()
                          where e.HasAttribute("ParentResID")
                          select int.Parse(e.GetAttribute("ParentResID"))).Distinct();
                var nResIDList = aa.ToList();

                List<int> pdf_list1 = m_Job.InDocRes();
                pdf_list1.AddRange(nResIDList);

                UpdateResInStamp(db, pdf_list1);

                // The node's output is replaced on each pass, and the last call holds every PDF
                // collected.
                var node = db.LoadNode(DBRow.ID);
                node.UpdateOutput(ret.ToArray());

                db.SubmitChanges();

                #endregion
            }

            return ret;
        }
        /// <summary>
        /// Resolves each ID with TryLoad and marks the found ones as latest on the node named by
        /// DBRow.
        /// </summary>
        public void UpdateResInStamp(DBContext db, List<int> nPageIdList)
        {
            foreach (int pageid in nPageIdList)
            {
                var res = db.TryLoad(pageid);
                if (res != null)
                {
                    INode node = db.LoadNode(DBRow.ID);
                    var service = node.Service<INodeProcess2>();
                    service.MarkLatest(res);
                }
            }
        }
    }
}
