/*
 * Follows the Store handler's pattern for StoreResource rows. StoreResHandler registers a
 * serializer on Init. On Backup it collects the store-resource rows of each job to back up and
 * hands them to ctx.Backup. BackupStoreRes packs them into one RestoreStoreResAction, and
 * RestoreInitIDMap registers an empty StoreResource ID map when a restore starts.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using System.Linq;

namespace Beldevo.Brabetra.Process
{
    [ElecrocExtension]
    public class StoreResHandler : BackupHandler
    {
        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            ctx.Register<IBackup<StoreResource>>(new BackupStoreRes());
            base.Init(ctx);
        }

        public override void Backup(IKeyedFactory<Type, object> ctx)
        {
            var acts = ctx.Find<RestoreActList>();
            var jobs = ctx.BackupJobs();

            var db = DBContext.Current;
            // Deferred like the store query: StoreResFromJob runs per job only when list is
            // enumerated, against the db captured here.
            var list = jobs.SelectMany(jobID =>
            {
                return db.StoreResFromJob(jobID);
            });
            ctx.Backup(list, acts);

            base.Backup(ctx);
        }

        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            // Wraps the IBackupHandler factory with -12, where StoreHandler uses -10; the new
            // handler forwards through Next to whatever the wrapped factory returns.
            hub.Wrap<IBackupHandler>(-12, (o, call) =>
            {
                return new StoreResHandler()
                {
                    Next = (IBackupHandler)call(o)
                };
            });

            hub.Wrap<IRestoreFix>(0, (o, call) =>
            {
                var ret = new RestoreInitIDMap()
                {
                    Next = (IRestoreFix)call(o)
                };
                return ret;
            });
        }

        class BackupStoreRes : IBackup<StoreResource>
        {
            #region IBackup<StoreResource> Members

            public void Backup(System.Collections.Generic.IList<StoreResource> list, RestoreActList acts)
            {
                // StoreID, ResID and StoreResourceID are copied unchanged from the current
                // database.
                var p = list.Select(o => new StoreResBK()
                {
                    StoreID = o.StoreID,
                    JobID = o.JobID,
                    StoreResourceID = o.StoreResourceID,
                    ResID = o.ResID,
                    StoredUser = o.StoredUser,
                    StoredTime = o.StoredTime,
                    StoredCount = o.StoredCount
                });
                var store = new RestoreStoreResAction()
                {
                    List = p.ToList()
                };

                acts.Actions.Add(store);
            }

            #endregion
        }

        class RestoreInitIDMap : RestoreFix
        {
            public override void Init(IKeyedFactory<Type, object> ctx)
            {
                // Registered at each restore start, so every run begins with an empty
                // StoreResource map.
                ctx.Register<MapRowID<StoreResource>>(new MapRowID<StoreResource>());

                base.Init(ctx);
            }
        }
    }
}
