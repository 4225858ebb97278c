/*
 * Deletes a store and what belongs to it inside one snapshot transaction. It removes the store's
 * directory tree, ignoring IO errors, and then its store-resource links. Next it removes each
 * linked resource and the resource's dependencies, together with a PDF resource when exactly one
 * file still depends on it. The store row goes last.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using System.IO;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(DeleteStoreReq))]
    class DeleteStoreHandler : RequestHandlerNR<DeleteStoreReq>
    {
        public override void Process(DeleteStoreReq msg)
        {
            DBTrans.Snapshot().AutoCommit(db =>
            {

                //删除Store目录
                string path = db.FindStoreByID(msg.StoreID).Path.TrimEnd();
                if (Directory.Exists(path)) 
                {
                    // Failures to delete the directory are swallowed, so the database cleanup
                    // still runs.
                    try { Directory.Delete(path , true); }
                    catch { }
                }
                //删除Store关联的Resource目录
                
                int JobID = db.FindStoreByID(msg.StoreID).JobID;
                var resIDs = from storeRes in db.ListStoreRes(JobID, msg.StoreID) select storeRes.ResID; 
                var srcs = db.Load(resIDs);

                db.DeleteStoreRes(JobID, msg.StoreID, resIDs);

                //删除这个store 关联的资源
                foreach (int src in resIDs)
                {
                    var fileObj = db.Load(src) as PageFile;
                    if (fileObj.ResType == (sbyte)ResType.PDFFile)
                    {
                        // The PDF resource is removed only when exactly one description file
                        // refers to it. When two pages from the same PDF exist, the count is 2 and
                        // the PDF is kept.
                        if (db.ResourceDesFiles(fileObj.PDFFile.ID).Count() == 1)
                        {
                            db.DeleteResource(fileObj.PDFFile.ID);
                        }
                    }
                    // Dependency rows are removed before the resource itself.
                    db.DeleteDependsFromDes(src);
                    db.DeleteResource(src);
                    db.SubmitChanges();
                }

                db.DeleteStore(msg.StoreID);
                db.SubmitChanges();
            });
        }
    }
}
