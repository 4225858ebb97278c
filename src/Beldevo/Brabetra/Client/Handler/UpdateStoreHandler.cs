/*
 * Overwrites a store's description and index; as a RequestHandlerNR it returns
 * ServerNoReturn.Value.
 */
using System;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(UpdateStoreReq))]
    class UpdateStoreHandler : RequestHandlerNR<UpdateStoreReq>
    {
        public override void Process(UpdateStoreReq msg)
        {
            DBTrans.Snapshot().AutoCommit(db =>
            {
                Store store = db.FindStoreByID(msg.StoreID);
                store.Description = msg.Description;
                // The index is stored as sent, and VerifyStoreHandler later treats only 0 as true.
                store.Index = msg.Index;
                db.SubmitChanges();
            });
        }
    }
}
