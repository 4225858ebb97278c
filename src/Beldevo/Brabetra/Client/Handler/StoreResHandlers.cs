/*
 * Copies stored resources into a store's directory and removes them again. AddStoreResHandler runs
 * inside one snapshot AutoCommit callback. For each loaded PDF or page resource it loads or
 * creates a twin row under the store path, copies row fields, links dependencies and records a
 * store entry. Main files are copied only at the end. DeleteStoreResHandler walks store-resource
 * IDs and deletes each entry's thumbnails, its file, its dependency links, its store record and
 * its resource row. A PDF goes with its last remaining page.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using Beldevo.Brabetra.DB;
using JT = Beldevo.Brabetra.Stock.StoreBase;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(AddStoreRes))]
    class AddStoreResHandler : RequestHandlerNR<AddStoreRes>
    {
        public override void Process(AddStoreRes msg)
        {
            var paths = ExtPoint.Services.Find<ISystemPath>();
            var sourceFiles = new List<string>();
            var destFiles = new List<string>();
            DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
            {
                var currentTime = DateTime.Now;
                // No separator is inserted when file names are appended, so the store Path must
                // already end with one.
                var storepath = db.FindStoreByID(msg.StoreID).Path.TrimEnd();
                if (!Directory.Exists(storepath))
                {
                    Directory.CreateDirectory(storepath);
                }
                var resList = db.Load(msg.ResID);
                int pdfResID;
                foreach (var i in resList)
                {
                    // Reset per resource; only a PDF sets it, and its own pages use it as the
                    // dependency parent in the second block.
                    pdfResID = 0;
                    if (i.ResType == ResourceType.PDFFile.ToInt())
                    {
                        var pdf = i as PDFFile;
                        var restype = pdf.ResType;
                        var pathname = storepath + pdf.FileName;
                        // The twin is found or created by type plus destination path, so storing
                        // the same file twice reuses one row.
                        var resPdf = db.LoadOrCreate<PDFFile>(restype, pathname);
                        CopyPdfInfo(pdf, resPdf);
                        // Submitted before resPdf.ID is used for the dependency and for pdfResID.
                        db.SubmitChanges();
                        // The copy is attached to the source of the original's first parent link.
                        db.addOrUpdateDepend(pdf.DBRow.Depend_Parents.FirstOrDefault().Source, resPdf.ID, currentTime);
                        db.SubmitChanges();
                        // Source and destination paths are queued in pairs; the bytes are copied
                        // after all rows are handled.
                        sourceFiles.Add(pdf.PathName);
                        destFiles.Add(resPdf.PathName);
                        pdfResID = resPdf.ID;
                    }
                    else
                    {
                        var page = i as PageFile;
                        var restype = page.ResType;
                        // Page file names combine the store path, the file name and the page
                        // number.
                        var pathname = PageFile.BuildName(storepath + page.FileName, page.PageNo);
                        var resPage = db.LoadOrCreate<PageFile>(restype, pathname);
                        CopyPdfInfo(page, resPage);
                        // Unlike PDFs, pages also carry their extended info over.
                        resPage.SetInfo(page.CopyInfo());
                        db.SubmitChanges();
                        db.addOrUpdateDepend(page.DBRow.Depend_Parents.FirstOrDefault().Source, resPage.ID, currentTime);
                        db.SubmitChanges();
                        sourceFiles.Add(page.PathName);
                        destFiles.Add(resPage.PathName);
                        // Thumbnails are copied at once, unlike the queued main files.
                        CopyJpgFile(page, resPage);

                        ModifyStoreRes(db, msg, resPage.ID);

                    }
                    // Second pass for a PDF: every page in its Pages list gets a store twin. Only
                    // these pages get store entries; the PDF row itself gets none.
                    if (i.ResType == ResourceType.PDFFile.ToInt())
                    {
                        var pdf = i as PDFFile;
                        var pages = pdf.Pages;
                        foreach (var j in pages)
                        {
                            var restype = j.ResType;
                            var pathname = PageFile.BuildName(storepath + j.FileName, j.PageNo);
                            var resPage = db.LoadOrCreate<PageFile>(restype, pathname);
                            CopyPdfInfo(j, resPage);
                            resPage.SetInfo(j.CopyInfo());
                            db.SubmitChanges();
                            // An entry sharing the PDF's own ID gets no dependency or thumbnail
                            // copy, but still gets a store entry.
                            if (pdf.ID != j.ID)
                            {
                                db.AddDepend(pdfResID, resPage.ID, currentTime);
                                CopyJpgFile(j, resPage);
                            }
                            ModifyStoreRes(db, msg, resPage.ID);

                        }
                    }
                    // Also flushes StoredCount and user changes made by ModifyStoreRes.
                    db.SubmitChanges();
                }
                for (int i = 0; i < sourceFiles.Count; i++)
                {
                    // Overwrites existing files, so a repeat store refreshes the contents.
                    File.Copy(sourceFiles[i], destFiles[i], true);
                }
            });
        }

        /// <summary>
        /// Adds a Finished store record for this job, store and resource, or bumps StoredCount and
        /// restamps user and time. These edits are saved by the caller's next SubmitChanges.
        /// </summary>
        private void ModifyStoreRes(DBContext db, AddStoreRes msg, int newresID)
        {
            var time = DateTime.Now;
            var res = db.FindStoreRes(msg.JobID, msg.StoreID, newresID);
            if (res == null)
                db.AddStoreRes(msg.JobID, msg.StoreID, newresID, msg.StoredUser,time, (short)JT.JTState.Finished);
            else
            {
                res.StoredCount++;
                res.StoredUser = msg.StoredUser;
                res.StoredTime = time;
            }
        }
        private void CopyPdfInfo(IResource srcPageFile, IResource dstPageFile)
        {
            dstPageFile.DBRow.JobID = srcPageFile.DBRow.JobID;
            // NodeID is set to -1 instead of being copied.
            dstPageFile.DBRow.NodeID = -1;
            dstPageFile.DBRow.Inx = srcPageFile.DBRow.Inx;
            dstPageFile.DBRow.Status = srcPageFile.DBRow.Status;
            dstPageFile.DBRow.LastUpdate = srcPageFile.DBRow.LastUpdate;
            dstPageFile.DBRow.DisplayInfo = srcPageFile.DBRow.DisplayInfo;
        }

        /// <summary>
        /// Copies the thumbnail, then a sibling "_Tmb.jpg" file. That sibling's name is made by
        /// cutting the thumbnail name at its last underscore, so "x_1_L.jpg" becomes "x_1_Tmb.jpg".
        /// A missing file is skipped, and the result is always true.
        /// </summary>
        private bool CopyJpgFile(PageFile srcPageFile, PageFile dstPageFile)
        {
            var file = srcPageFile.Thumbnail();
            var dstFile = dstPageFile.Thumbnail();
            if (File.Exists(file)) File.Copy(file, dstFile, true);
            file = file.Substring(0, file.LastIndexOf('_'));
            dstFile = dstFile.Substring(0, dstFile.LastIndexOf('_'));
            file += "_Tmb.jpg";
            dstFile += "_Tmb.jpg";
            if (File.Exists(file)) File.Copy(file, dstFile, true);
            return true;
        }
    }

    [RequestType(typeof(DeleteStoreRes))]
    class DeleteStoreResHandler : RequestHandlerNR<DeleteStoreRes>
    {
        public override void Process(DeleteStoreRes msg)
        {
            DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
            {
                foreach (var i in msg.StoreResourceID)
                {
                    // Maps the store record to the resource it points at.
                    var resID = db.FindStoreResByID(i).ResID;
                    var page = db.Load(resID) as PageFile;
                    DeleteJpgFile(page);
                    if (page.ResType == ResourceType.PageFile.ToInt())
                    {
                        // If the page's PDF has exactly one resource listed by ResourceDesFiles,
                        // that is taken as this page. The PDF's file and row are then removed with
                        // it.
                        var ParentRes = db.ResourceDesFiles(page.PDFFile.ID).ToList();
                        if (ParentRes != null && ParentRes.Count() == 1)
                        {
                            DeletePdfFile(page);
                            db.DeleteResource(page.PDFFile.ID);
                        }
                    }
                    else
                    {
                        DeletePdfFile(page);
                    }
                    // Links that end at this resource are removed before the resource row is
                    // deleted.
                    db.DeleteDependsFromDes(resID);

                    db.DeleteStoreResByID(new int[] { i });
                    db.DeleteResource(resID);
                    // Saved per entry, so earlier deletions are submitted even if a later ID
                    // fails.
                    db.SubmitChanges();
                }

            });
        }
        private void DeletePdfFile(PageFile page) {
            if (File.Exists(page.PathName))
            {
                File.Delete(page.PathName);
            }
        }
        private void DeleteJpgFile(PageFile page)
        {
            var file = page.Thumbnail();
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            // The same underscore cut as CopyJpgFile finds the "_Tmb.jpg" sibling.
            file = file.Substring(0, file.LastIndexOf('_'));
            file += "_Tmb.jpg";
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
    }
    
}
