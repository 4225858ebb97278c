/*
 * Looks up a store by ID in a snapshot transaction and copies its fields into a StoreInfo wrapped
 * in RetStoreInfo.
 */
using System;
using Beldevo.Brabetra.DB;
using System.IO;
using Beldevo.Brabetra.Client;


namespace Beldevo.Brabetra.Client.Handler
{
    //通过StoreID 在数据库查询store对象
    [RequestTypeAttribute(typeof(FindStoreByIDReq))]
    class FindStoreByIDHandler : RequestHandler<FindStoreByIDReq, RetStoreInfo>
    {
        public override RetStoreInfo Process(FindStoreByIDReq msg)
        {
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                Store store = db.FindStoreByID(msg.StoreID);
                // An unknown ID returns null rather than a fault, and Request passes that null
                // straight to the caller.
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
