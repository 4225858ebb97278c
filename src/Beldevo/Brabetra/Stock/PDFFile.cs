/*
 * Wraps a PDF resource record whose Name is its file path, and adds the steps that build a PDF
 * record and one page record per PDF page. CreatePDFFile opens the file and, unless the first page
 * is pre-separated, creates or reuses the PDF record under a node lock. It then writes each page
 * in its own snapshot transaction that reloads the PDF by id. WriteResultPDF follows the same path
 * for a derived file and copies the page labels from the source.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.Process;
namespace Beldevo.Brabetra.Stock {

    public class PDFFile : ConcreteRes<ResDetail>, IResource {

        /// <summary>
        /// Returns the path unchanged, so a PDF record is keyed by its full path.
        /// </summary>
        public static string BuildName(string pathName) {
            return pathName;
        }

        public static int CreatePDF(string pathName, int nodeID) {
            return PDFFileExtension.CreatePDFFile(pathName, nodeID,ColorMode.DeviceRGB);
        }

        public static int CreatePDF(string pathName, int nodeID, int colorMode) {
            return PDFFileExtension.CreatePDFFile(pathName, nodeID, colorMode);
        }

        public PDFFile(Resource res)
            : base(res) {

        }

        public PDFFile() { }

        public string PathName {
            get { return this.Name; }
        }

        public string FileName {
            get { return Path.GetFileName(PathName); }
        }

        public string Label {
            get { return this.DisplayInfo ?? FileName; }
            // Setting a label also sets Version to the file's last write time.
            set { base.DisplayInfo = value; Version = LastUpdate; }
        }

        /// <summary>
        /// Returns the first parent dependency whose resource is of type PDL, or null.
        /// </summary>
        protected Depend DependPDL() {
            return base.DBRow.Depend_Parents.FirstOrDefault(
                r => r.Resource_Parent.Type == (int)StockType.PDL);
        }

        public SrcFile PdlFile {
            get {
                var dep = DependPDL();
                return dep == null ? null : new SrcFile(dep.Resource_Parent);
            }
            set {
                // The current dependency, possibly null, is passed along so UpdateDepend can
                // replace or add it.
                base.DBRow.UpdateDepend(DependPDL(), value);
            }
        }

        /// <summary>
        /// Only child resources of type PDFPage are returned, ordered by Inx rather than by page
        /// number.
        /// </summary>
        public IEnumerable<PageFile> Pages {
            get {
                return DBRow.Depend_Children.Select(o => o.Resource_Child)
                    .Where(o => o.Type == (int)StockType.PDFPage)
                    .OrderBy(o => o.Inx)
                    .Select(o => new PageFile(o));
            }
        }

        public DateTime LastUpdate {
            get { return FileLastWrite(PathName); }
        }
    }

    public static class PDFFileExtension {

        public static int CreatePDFFile(string pathName, int nodeID,int colorMode) {
            PageInfoClass pageInfo = new PageInfoClass();
            // The PDF stays open for the whole method, and the finally block closes it on every
            // exit, including the early pre-separated return.
            pageInfo.OpenPDF(pathName);            
            try {
                pageInfo.SetCurPage(1);
                // A pre-separated first page sends the whole file down the single-page path, and
                // no PDF record is created.
                if (pageInfo.GetPageIsPreSep()) {
                    return PageFile.CreatePage(pathName, nodeID, colorMode);
                }
                int pageCount = pageInfo.GetPageCount();

                var id = GenResultPDF(pathName, nodeID, pageCount);

                // Page numbers are 1-based and inclusive; pageCount 3 writes pages 1, 2 and 3.
                for (int pageNo = 1; pageNo < pageCount + 1; pageNo++) {
                    DBTrans.Snapshot().AutoSubmit(db => {
                        var pdf = (PDFFile)db.Load(id);

                        var res = PageFileExtension.WritePDFPage(db, (byte)StockType.PDFPage, pathName, pageNo, pageInfo, colorMode);
                        res.Label = new PagePDFLabel() { Title = pdf.Label, OrgPageNo = pageNo };
                        res.SetPDFFile(pdf, pageNo);
                    });
                }

                return id;
            }
            finally {
                pageInfo.ClosePDF();
            }
        }

        public static int GenResultPDF(string pathName, int nodeID, int pageCount) {
            // The node lock is held until the commit returns, so the record and the node output
            // change together.
            using (NodeLocker.LockResOut(nodeID)) {
                return DBTrans.Snapshot().AutoCommit(db => {
                    // Reuses an existing record with the same name, so reprocessing a file updates
                    // it instead of adding a second one.
                    var result = db.LoadOrCreate<PDFFile>((byte)StockType.PDF, PDFFile.BuildName(pathName));
                    var len = (int)new FileInfo(pathName).Length;
                    result.Label = Path.GetFileName(pathName);

                    // On a reused record, drops pages beyond the new count; a 5-page file replaced
                    // by 3 pages loses pages 4 and 5.
                    if (result.IsLoaded()) result.DeleteDeadPages(pageCount);

                    // A nodeID of 0 means no node gets this PDF as output.
                    if(nodeID != 0) {
                        db.LoadNode(nodeID).UpdateOutput(result);
                    }

                    db.SubmitChanges();
                    return result.ID;
                });
            }
        }

        public static int GenResultPDF(this PDFFile obj, string result, int nodeID, int pageCount) {
            // The stamp is read once, so the dependency and the node's input record hold the same
            // value.
            var srcStamp = obj.Stamp();
            using (NodeLocker.LockResOut(nodeID)) {
                return DBTrans.Snapshot().AutoCommit(db => {
                    var res = db.LoadOrCreate<PDFFile>((byte)StockType.PDF, PDFFile.BuildName(result));
                    res.Label = obj.Label;
                    res.AddDependOn(obj.ID, srcStamp);
                    if (res.IsLoaded()) res.DeleteDeadPages(pageCount);

                    if (nodeID != 0) {
                        var node = db.LoadNode(nodeID);

                        node.UpdateOutput(res);
                        node.MarkResIn(obj.ID, srcStamp);
                    }

                    db.SubmitChanges();
                    return res.ID;
                });
            }
        }

        public static int WriteResultPDF(this PDFFile obj, string result, int nodeID) {
            PageInfoClass pageInfo = new PageInfoClass();
            pageInfo.OpenPDF(result);
            try {
                int pageCount = pageInfo.GetPageCount();
                var id = GenResultPDF(obj, result, nodeID, pageCount);

                // Loops over the source's pages, not the result's page count, reading each page's
                // info from the result file by the same page number.
                foreach (var pageIn in obj.Pages) {
                    int pageNo = pageIn.PageNo;

                    var info = pageInfo.ConvertInfo(pageNo);
                    DBTrans.Snapshot().AutoSubmit(db => {
                        var pdf = (PDFFile)db.Load(id);

                        var res = PageFileExtension.WritePDFPage(db, (byte)StockType.PDFPage, result, pageNo, info);
                        res.Label = pageIn.Label;
                        res.SetPDFFile(pdf, pageNo);
                    });
                }

                return id;
            }
            finally {
                pageInfo.ClosePDF();
            }
        }

        public static void DeleteDeadPages(this PDFFile obj,int Count) {
            // ToList takes a snapshot before any page is deleted, so the loop does not enumerate a
            // changing query.
            var pages = obj.Pages.Where(o => o.PageNo > Count).ToList();

            foreach (var page in pages) {
                page.Delete();
            }
        }
    }
}
