/*
 * Adds Store rows to backup and restore. StoreHandler joins the IBackupHandler chain. On Init it
 * registers the Store serializer. On Backup it gathers the stores of every job to back up, passes
 * them with the shared RestoreActList to ctx.Backup, then calls base.Backup. BackupStore packs
 * stores into one RestoreStoreAction. RestoreInitIDMap joins the IRestoreFix chain and registers
 * an empty Store ID map, which RestoreStoreMap reads back.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using System.Linq;

namespace Beldevo.Brabetra.Process
{
    public static class BackupExtension
    {
        public static void Fixup(this IKeyedFactory<Type, object> obj, System.Collections.Generic.IList<Store> store)
        {
            // Without a registered IFixupStore the list is left unchanged.
            var p = obj.Find<IFixupStore>();
            if (p != null)
            {
                p.Fixup(store);
            }
        }
        public static void Fixup(this IKeyedFactory<Type, object> obj, System.Collections.Generic.IEnumerable<Store> store)
        {
            var p = obj.Find<IFixupStore>();
            if (p != null)
            {
                // The fixer gets a copy made by ToList, so items it adds or removes do not reach
                // the caller's sequence.
                p.Fixup(store.ToList());
            }
        }

        public static System.Collections.Generic.Dictionary<int, int> RestoreStoreMap(this IKeyedFactory<Type, object> obj)
        {
            // Returns the map that RestoreInitIDMap.Init registered for the current restore.
            return obj.Find<MapRowID<Store>>().Map;
        }
    }

    [ElecrocExtension]
    public class StoreHandler : BackupHandler
    {
        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            ctx.Register<IBackup<Store>>(new BackupStore());
            base.Init(ctx);
        }

        public override void Backup(IKeyedFactory<Type, object> ctx)
        {
            var acts = ctx.Find<RestoreActList>();
            var jobs = ctx.BackupJobs();

            var db = DBContext.Current;
            // SelectMany is lazy, so the per-job queries on db run only when list is enumerated.
            var list = jobs.SelectMany(jobID =>
            {
                return db.StoresFromJob(jobID);
            });
            ctx.Backup(list, acts);

            base.Backup(ctx);
        }

        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            // Each wrap builds a StoreHandler whose Next is the handler produced by the wrapped
            // factory, chaining the handlers.
            hub.Wrap<IBackupHandler>(-10, (o, call) =>
            {
                return new StoreHandler()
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

        class BackupStore : IBackup<Store>
        {
            #region IBackup<Store> Members

            public void Backup(System.Collections.Generic.IList<Store> list, RestoreActList acts)
            {
                // All stores go into one RestoreStoreAction; ToList stores the projected records
                // instead of a deferred query.
                var p = list.Select(o => new StoreBK()
                {
                    StoreID = o.StoreID,
                    JobID = o.JobID,
                    Path = o.Path,
                    Name = o.Name,
                    Creator = o.Creator,
                    CreateTime = o.CreateTime,
                    Description = o.Description,
                    Index = o.Index
                });
                var store = new RestoreStoreAction()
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
                // Registered before base.Init so a fresh, empty map exists before the rest of the
                // restore initialisation runs.
                ctx.Register<MapRowID<Store>>(new MapRowID<Store>());

                base.Init(ctx);
            }
        }
    }
}
