/*
 * Restores store-resource records from backup. It translates StoreID and JobID through the
 * restored store and job maps, and translates ResID through MapRowID<Resource> when the ID is
 * present there. Existing rows matching job, store and resource are reused and the rest inserted.
 * Old-to-new StoreResourceID pairs are then recorded in MapRowID<StoreResource>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Backup;
using Beldevo.Collections;

namespace Beldevo.Brabetra.DB
{
    [DataContract]
    [KnownType(typeof(StoreResBK))]
    [BackupContract]
    class RestoreStoreResAction : IRestoreAction
    {
        [DataMember]
        public List<StoreResBK> List { get; set; }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            List<StoreResource> ret;
            var jobMap = ctx.RestoreJobMap();
            var storeMap = ctx.RestoreStoreMap();
            var resMap = ctx.Find<MapRowID<Resource>>().Map;
            using (var db = DBContext.Default())
            {
                ret = (from r in List
                       select new StoreResource()
                       {
                           StoreID = storeMap[r.StoreID],
                           JobID = jobMap[r.JobID],
                           ResID = resMap.ContainsKey(r.ResID)?resMap[r.ResID]:r.ResID,  
                           StoredUser = r.StoredUser.Trim(),
                           StoredTime = r.StoredTime,
                           StoredCount = (short)r.StoredCount,
                       }).ToList();
                // A matching row already in the database replaces the new object in place; order
                // is kept, so ret[i] still matches List[i].
                ret = (from o in ret
                       select db.FindStoreRes(o.JobID, o.StoreID, o.ResID) ?? o).ToList();
                // Only rows still at StoreResourceID 0 are inserted; SubmitChanges then assigns
                // their IDs.
                db.Context.StoreResources.InsertAllOnSubmit(ret.Where(o => o.StoreResourceID == 0));
                db.SubmitChanges();
                WriteStoreResMap(ctx, ret); 
            }
            return true;
        }
  


        private void WriteStoreResMap(IKeyedFactory<Type, object> ctx, List<StoreResource> ret)
        {
            var map = ctx.Find<MapRowID<StoreResource>>().Map;
            // Relies on ret and List having the same length and order, pairing backup
            // StoreResourceID with database StoreResourceID.
            for (int i = 0; i < ret.Count; i++)
                map[List[i].StoreResourceID] = ret[i].StoreResourceID;
        }
    }
}
