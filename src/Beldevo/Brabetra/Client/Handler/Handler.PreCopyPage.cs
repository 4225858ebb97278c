/*
 * Copies page and PDF resources into the page folder of a destination job node. CopyPageHelper
 * derives target file names by putting the node's JobNodeID in front of a source name and
 * replacing characters unfit for file names. PreCopyPageHandler only reports which requested
 * resources already have a file at their derived target path. CopyPageHandler performs the copy:
 * files, thumbnails, new database resources, their dependencies and the node's outputs, in groups
 * of six per transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;
using System.IO;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    internal static class  CopyPageHelper
    {
        /// <summary>
        /// Builds "{nodeID}_{title}_p{page:D4}.pdf": e.g. nodeID 12, title "Book.pdf" and page 7
        /// give "12_Book_p0007", then "12_Book_p0007.pdf". The extension is added after
        /// ValidFileName, since that turns every '.' into '_'.
        /// </summary>
        public static string PageFileName(int nodeID, PagePDFLabel label)
        {
            string strName = Path.GetFileNameWithoutExtension(label.Title);
            string fileName = string.Format("{2}_{0}_p{1:D4}", strName, label.OrgPageNo,nodeID);
            return fileName.ValidFileName() + ".pdf";
        }

        /// <summary>
        /// Expects filename to contain '_', and everything before the first underscore is replaced
        /// by nodeID. E.g. nodeID 9 and "5_doc.v2.pdf" give "9_doc.v2.pdf", whose name part is
        /// sanitized to "9_doc_v2" while the extension is kept, giving "9_doc_v2.pdf".
        /// </summary>
        public static string PDFFileName(int nodeID, string filename)
        {
            string newFileName = nodeID.ToString() + filename.Substring(filename.IndexOf("_"));
            string strExt = Path.GetExtension(newFileName);
            string strName = Path.GetFileNameWithoutExtension(newFileName);
            return strName.ValidFileName() + strExt;     
        }

        /// <summary>
        /// Replaces each of * ? \ / : " | &lt; &gt; = and . with '_', keeping the length unchanged;
        /// path separators are replaced too, so only bare names are passed here.
        /// </summary>
        public static string ValidFileName(this string strName)
        {
            string NewfileName = strName.Replace('*', '_');
            NewfileName = NewfileName.Replace('?', '_');
            NewfileName = NewfileName.Replace('\\', '_');
            NewfileName = NewfileName.Replace('/', '_');
            NewfileName = NewfileName.Replace(':', '_');
            NewfileName = NewfileName.Replace('"', '_');
            NewfileName = NewfileName.Replace('|', '_');
            NewfileName = NewfileName.Replace('<', '_');
            NewfileName = NewfileName.Replace('>', '_');
            NewfileName = NewfileName.Replace('=', '_');
            NewfileName = NewfileName.Replace('.', '_');
            return NewfileName;
        }
    }

    /// <summary>
    /// Returns the IDs of requested resources whose derived target file already exists in the
    /// destination job's page folder; no file or record is changed.
    /// </summary>
    [RequestTypeAttribute(typeof(PreCopyPage))]
    class PreCopyPageHandler:RequestHandler<PreCopyPage, RetPreCopyPage>
    {
        public override RetPreCopyPage Process(PreCopyPage msg)
        {
            var sysPath = ExtPoint.Services.Find<ISystemPath>();
            using(var db = DBContext.Default())
            {
                var  node = db.LoadNode(msg.DestNodeID);
                var path = sysPath.JobPagePath(node.JobID);

                // Destination nodes whose type carries any NodeFlag part are rejected.
                if (NodeTypeID.FlagPart(node.NodeType) != NodeFlag.None)
                    throw new InvalidOperationException();

                var resIDs = db.Load(msg.PageIDs).Cast<IResource>()
                    .Where(e =>
                               {
                                   // Resources that are neither PageFile nor PDFFile keep an empty
                                   // name, for which File.Exists returns false, so they are never
                                   // reported.
                                   var name = string.Empty;
                                   if(e is PageFile)
                                   {
                                      // Page targets are named from the page label, while PDF
                                      // targets below reuse the source file name.
                                      name = CopyPageHelper.PageFileName(node.JobNodeID, (e as PageFile).Label);
                                      name = Path.Combine(path, name);
                                   }
                                   else if(e is PDFFile)
                                   {
                                       name = CopyPageHelper.PDFFileName(node.JobNodeID, (e as PDFFile).FileName);
                                       name = Path.Combine(path, name);        
                                   }
                                   return File.Exists(name);
                               }).Select(e => e.ID);
                return new RetPreCopyPage {Overwrites = resIDs.ToArray()};
            } 
        }
    }

    /// <summary>
    /// Copies each requested page or PDF into the destination node's page folder and returns the
    /// IDs of the new resources, in request order.
    /// </summary>
    [RequestTypeAttribute(typeof(CopyPage))]
    class CopyPageHandler : RequestHandler<CopyPage, RetIntList>
    {
        public override RetIntList Process(CopyPage msg)
        {
            var sysPath = ExtPoint.Services.Find<ISystemPath>();

            // One timestamp is shared by every dependency written in this request.
            DateTime storedTime = DateTime.Now;       
            // IDs are split into groups by index/6, e.g. 14 IDs form groups of 6, 6 and 2, and
            // each group runs in its own DBTrans.Snapshot().AutoCommit call with its own db, which
            // reloads the node. The query is lazy, so nothing is copied until the final ToArray
            // enumerates it.
            var resIDs = from e in msg.PageIDs.Select((e, inx) => new {id = e, index = inx})
                         group e by e.index/6
                         into g
                         select DBTrans.Snapshot().AutoCommit(db =>
                                                                  {
                                                                      var node = db.LoadNode(msg.DestNodeID);
                                                                      var path = sysPath.JobPagePath(node.JobID);

                                                                      var res = from e1 in g
                                                                                select db.Load(e1.id);
                                                                      // The trailing ToList forces the copying to run
                                                                      // inside the AutoCommit callback while its db is in
                                                                      // use; a lazy sequence would be enumerated only
                                                                      // after the callback returns.
                                                                      return res.Select(p =>
                                                                                            {
                                                                                                if (p is PageFile)
                                                                                                {
                                                                                                    var srcFile = p as PageFile;

                                                                                                    //copy page file
                                                                                                    var fileName = srcFile.PathName.Substring(srcFile.PathName.LastIndexOf('\\') + 1);
                                                                                                    // Keeps the source file name from its first
                                                                                                    // underscore on and puts JobNodeID in front, e.g.
                                                                                                    // "C:\pages\7_Book_p0003.pdf" with JobNodeID 12
                                                                                                    // gives "12_Book_p0003.pdf" in the destination
                                                                                                    // folder.
                                                                                                    var oldid = fileName.Substring(fileName.IndexOf("_"));
                                                                                                    var newid = String.Format("{0}{1}", node.JobNodeID, oldid);
                                                                                                    newid = Path.Combine(@path, newid);
                                                                                                    // An existing file at the target path is
                                                                                                    // overwritten.
                                                                                                    File.Copy(srcFile.PathName, newid, true);
                                                                                                    // The record is looked up or created under
                                                                                                    // PageFile.BuildName of the new path with 1, so
                                                                                                    // copying to a path that already has a record reuses
                                                                                                    // that record.
                                                                                                    var storedPageFile = db.LoadOrCreate<PageFile>(2, PageFile.BuildName(newid, 1));
                                                                                                    storedPageFile.Label = srcFile.Label;
                                                                                                    storedPageFile.SetInfo(srcFile.CopyInfo()); //separation info
                                                                                                    node.UpdateOutput(storedPageFile);
                                                                                                    var thumb = srcFile.Thumbnail();
                                                                                                    var thumb_new = storedPageFile.Thumbnail();
                                                                                                    // The second thumbnail name is built by cutting the
                                                                                                    // path at its last underscore and appending
                                                                                                    // "_Tmb.jpg", e.g. "x_p0003_a.jpg" becomes
                                                                                                    // "x_p0003_Tmb.jpg"; it is tried only when the first
                                                                                                    // thumbnail exists.
                                                                                                    if (File.Exists(thumb))
                                                                                                    {
                                                                                                        File.Copy(thumb, thumb_new, true);
                                                                                                        thumb = thumb.Substring(0, thumb.LastIndexOf('_'));
                                                                                                        thumb_new = thumb_new.Substring(0, thumb_new.LastIndexOf('_'));
                                                                                                        thumb += "_Tmb.jpg";
                                                                                                        thumb_new += "_Tmb.jpg";
                                                                                                        if (File.Exists(thumb)) File.Copy(thumb, thumb_new, true);
                                                                                                    }
                                                                                                    // Changes are submitted before the stored resource's
                                                                                                    // ID is used for the dependency below.
                                                                                                    db.SubmitChanges();

                                                                                                    // The copy gets the same dependency source as the
                                                                                                    // first parent of the original, stamped with
                                                                                                    // storedTime.
                                                                                                    db.addOrUpdateDepend(p.DBRow.Depend_Parents.FirstOrDefault().Source,
                                                                                                                         storedPageFile.ID, storedTime);
                                                                                                    db.SubmitChanges();
                                                                                                    return storedPageFile.ID;
                                                                                                }
                                                                                                else if (p is PDFFile)
                                                                                                {
                                                                                                    PDFFile srcFile = p as PDFFile;

                                                                                                    //copy pdf file
                                                                                                    string fileName = CopyPageHelper.PDFFileName(node.JobNodeID, srcFile.FileName);
                                                                                                    string newPath = Path.Combine(path, fileName);
                                                                                                    File.Copy(srcFile.PathName, newPath, true);
                                                                                                    // PDF records are keyed by the copied path itself,
                                                                                                    // while the page records below add the page number
                                                                                                    // through PageFile.BuildName.
                                                                                                    var storedPDFFile = db.LoadOrCreate<PDFFile>(4, newPath);
                                                                                                    storedPDFFile.Label = srcFile.Label;
                                                                                                    db.SubmitChanges();

                                                                                                    db.addOrUpdateDepend(p.DBRow.Depend_Parents.FirstOrDefault().Source,
                                                                                                                         storedPDFFile.ID, storedTime);
                                                                                                    node.UpdateOutput(storedPDFFile);

                                                                                                    //copy child of pdf file
                                                                                                    var pages = srcFile.Pages;
                                                                                                    // No page file is copied in this loop; only records
                                                                                                    // and thumbnails are created. Each new page keeps
                                                                                                    // the source page's type, label, Inx and separation
                                                                                                    // info and is assigned the destination node's job.
                                                                                                    foreach (var srcPageFile in pages)
                                                                                                    {
                                                                                                        byte resType = srcPageFile.ResType;
                                                                                                        string newFileName = CopyPageHelper.PDFFileName(node.JobNodeID, srcPageFile.FileName);
                                                                                                        string newPageFilePath = Path.Combine(path, newFileName);
                                                                                                        string newPageFileID = PageFile.BuildName(newPageFilePath, srcPageFile.PageNo);
                                                                                                        var storedPageFile = db.LoadOrCreate<PageFile>(resType, newPageFileID);
                                                                                                        storedPageFile.Label = srcPageFile.Label;
                                                                                                        storedPageFile.DBRow.JobID = node.JobID;
                                                                                                        storedPageFile.DBRow.Inx = srcPageFile.DBRow.Inx;
                                                                                                        storedPageFile.SetInfo(srcPageFile.CopyInfo()); //separation info

                                                                                                        db.SubmitChanges();
                                                                                                        // The dependency from the new PDF and the thumbnail
                                                                                                        // copy happen only when the new PDF's ID differs
                                                                                                        // from the source page's ID.
                                                                                                        if (storedPDFFile.ID != srcPageFile.ID)
                                                                                                        {                                                                                                           
                                                                                                            db.addOrUpdateDepend(storedPDFFile.ID, storedPageFile.ID, storedTime);
                                                                                                            CopyJpgFile((srcPageFile), (storedPageFile));
                                                                                                        }

                                                                                                    }

                                                                                                    db.SubmitChanges();
                                                                                                    return storedPDFFile.ID;
                                                                                                }
                                                                                                // Any other resource type aborts the group's
                                                                                                // callback with an exception.
                                                                                                throw new Exception("Unkonwn Type!");
                                                                                                
                                                                                            }).ToList();
                                                                  });

            // Flattening the per-group lists in group order yields the new IDs in the same order
            // as msg.PageIDs.
            return new RetIntList {Value = resIDs.SelectMany(o => o).ToArray()};

        }

        /// <summary>
        /// Copies a page's thumbnail and its "_Tmb.jpg" sibling, each only if the source file
        /// exists, overwriting the target. Unlike the inline PageFile branch, the sibling is tried
        /// even when the first thumbnail is missing.
        /// </summary>
        private bool CopyJpgFile(PageFile srcPageFile, PageFile dstPageFile)
        {

            string orgThumb = srcPageFile.Thumbnail();
            string newThumb = dstPageFile.Thumbnail();
            if (File.Exists(orgThumb)) File.Copy(orgThumb, newThumb, true);

            #region Copy Unnessarry Files
            var baseName = orgThumb.Substring(0, orgThumb.LastIndexOf('_'));
            var newName = newThumb.Substring(0, newThumb.LastIndexOf('_'));
            var src = baseName + "_Tmb.jpg";
            var dst = newName + "_Tmb.jpg";
            if (File.Exists(src)) File.Copy(src, dst, true);
            #endregion

            return true;
        }


    }
}
