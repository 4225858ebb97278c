/*
 * Looks up a store by job ID plus name, the same pair AddStoreHandler uses to read back a store it
 * has just created, and returns its fields as RetStoreInfo.
 */
using System;
using Beldevo.Brabetra.DB;
using System.IO;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Stock;
using System.Xml.XPath;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(FindStoreByNameReq))]
    class FindStoreByNameHandler : RequestHandler<FindStoreByNameReq, RetStoreInfo>
    {
        public override RetStoreInfo Process(FindStoreByNameReq msg)
        {
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                Store store = db.FindStoreByName(msg.JobID, msg.Name);
                // A missing store gives a null result instead of a fault.
                if (store == null) return null;
                else
                {
                    var info = new StoreInfo() { StoreID = store.StoreID, JobID = store.JobID, Path = store.Path, Name = store.Name, Creator = store.Creator, Description = store.Description, CreateTime = store.CreateTime, Index = store.Index };
                    return new RetStoreInfo() { Info = info };
                }

            });
        }
    }
}
