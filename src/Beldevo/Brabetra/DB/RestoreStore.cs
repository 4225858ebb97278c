/*
 * Restores store directory records from backup. Each StoreBK becomes a Store with its JobID
 * translated by the restored job map, its text fields trimmed and Index narrowed to a byte. After
 * Fixup, a store already in the database with the same job and name is reused; the rest are
 * inserted. Old-to-new StoreID pairs are then written into MapRowID<Store>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.DataContractExtension;
using System.Collections.Concurrent;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Backup;
using Beldevo.Collections;
using System.Diagnostics;


namespace Beldevo.Brabetra.DB
{
    [DataContract]
    [KnownType(typeof(StoreBK))]
    [BackupContract]
    class RestoreStoreAction : IRestoreAction
    {
        [DataMember]
        public List<StoreBK> List { get; set; }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            List<Store> ret;
            var jobMap = ctx.RestoreJobMap();
            using (var db = DBContext.Default())
            {
                ret = (from r in List
                       select new Store
                       {
                           JobID = jobMap[r.JobID],
                           Path = r.Path,
                           Name = r.Name.Trim(),
                           Creator = r.Creator.Trim(),
                           CreateTime = r.CreateTime,
                           Description = r.Description.Trim(),
                           Index = (byte)r.Index,
                       }).ToList();
                Beldevo.Brabetra.Process.BackupExtension.Fixup(ctx, ret);
                // Each row is replaced by an existing store found by job and name when there is
                // one; order is kept, so ret[i] still matches List[i].
                ret = (from o in ret
                       select db.FindStoreByName(o.JobID, o.Name) ?? o).ToList();
                // Only rows with StoreID 0 are new and inserted; SubmitChanges then fills their
                // IDs before the map is written.
                db.Context.Stores.InsertAllOnSubmit(ret.Where(o => o.StoreID == 0));
                db.SubmitChanges();
                WriteStoreMap(ctx, ret); 
            }
            return true;
        }
  


        private void WriteStoreMap(IKeyedFactory<Type, object> ctx, List<Store> ret)
        {
            var map = ctx.Find<MapRowID<Store>>().Map;
            // Relies on ret and List having the same length and order, pairing backup StoreID with
            // database StoreID.
            for (int i = 0; i < ret.Count; i++)
                map[List[i].StoreID] = ret[i].StoreID;
        }
    }
}
