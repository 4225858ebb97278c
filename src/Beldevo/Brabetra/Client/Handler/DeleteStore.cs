/*
 * Deletes all stores of a job and the resources in them inside one AutoCommit transaction. For
 * each store it removes the store-to-resource links, then each resource's dependencies and the
 * resource itself, and finally the store, submitting after each resource and after each store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    public class DeleteStore
    {
        public static void DestroyStores(int jobID)
        {
            DBTrans.Snapshot().AutoCommit(db =>
            {
                var stores = db.GetStoreList(jobID);
                foreach (var store in stores)
                {
                    int storeID = store.StoreID;
                    var storeRes = from r in db.ListStoreRes(jobID, storeID)
                                   select r;
                    var resIDs = from r in storeRes
                                 select r.ResID;
                    IEnumerable<IResource> resources = db.Load(resIDs);
                    // Links are deleted before the resources they point to.
                    db.DeleteStoreRes(jobID, storeID, resIDs);


                    foreach (int id in resIDs)
                    {
                        PageFile pageFile = db.Load(id) as PageFile;
                        // For type 3 page files the linked PDF resource is deleted too when
                        // ResourceDesFiles for it yields exactly one entry; with two or more
                        // entries it is kept.
                        if (pageFile.ResType == 3)
                        {
                            List<int> list = db.ResourceDesFiles(pageFile.PDFFile.ID).ToList();
                            if (list != null && list.Count() == 1)
                            {
                                db.DeleteResource(pageFile.PDFFile.ID);
                            }
                        }

                        // Dependency rows go before the resource row.
                        db.DeleteDependsFromDes(id);
                        db.DeleteResource(id);
                        db.SubmitChanges();
                    }
                    db.DeleteStore(storeID);
                    db.SubmitChanges();
                }
            });
        }
    }
}
