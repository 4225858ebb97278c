/*
 * Reports whether a store's Index is 0, the value AddStoreHandler gives the newest store.
 */
using System;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(VerifyStoreReq))]
    class VerifyStoreHandler : RequestHandler<VerifyStoreReq, RetVerifyStore>
    {
        public override RetVerifyStore Process(VerifyStoreReq msg)
        {
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                Store store = db.FindStoreByID(msg.StoreID);
                int jobId = store.JobID;
                int Index = store.Index;
                // A store demoted to 1 when a newer one was added returns false.
                if (Index != 0) return new RetVerifyStore() { VerifyResult = false };
                return new RetVerifyStore() { VerifyResult = true };

            });
        }
    }
}
