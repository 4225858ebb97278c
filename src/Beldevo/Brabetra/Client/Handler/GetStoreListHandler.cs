/*
 * Copies every store of a job into a StoreInfo array, in the order db.GetStoreList yields them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using System.IO;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Client.Handler
{
    //根据JobID 得到JOBID为msg.JobID的所有store信息
    [RequestTypeAttribute(typeof(GetStoreListReq))]
    class GetStoreListHandler : RequestHandler<GetStoreListReq, RetStoreListInfo>
    {
        public override RetStoreListInfo Process(GetStoreListReq msg)
        {
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                var store_list = db.GetStoreList(msg.JobID);
                List<StoreInfo> infos = new List<StoreInfo>();
                foreach (var store in store_list)
                {
                    infos.Add(new StoreInfo() { StoreID = store.StoreID, JobID = store.JobID, Path = store.Path, Name = store.Name, Creator = store.Creator, Description = store.Description, CreateTime = store.CreateTime, Index = store.Index });
                }
                // A job with no stores yields an empty array, not null.
                return new RetStoreListInfo() { Infos = infos.ToArray() };
            });
        }
    }
}
