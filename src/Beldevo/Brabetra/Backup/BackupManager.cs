/*
 * Writes a backup by letting the registered backup handler fill a shared list of restore actions
 * inside a database transaction, then serializes that list to a file with DataContractSerializer.
 * Restore reads the list back using the same known types and replays it in passes until every
 * action reports success. It then runs the registered restore fixer. The extension helpers build
 * the service hub a backup starts from and, during restore, copy the job ID map into the
 * MapRowID<Job> entry that the NodeFix fixers look up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using System.Runtime.Serialization;
using System.IO;

namespace Beldevo.Brabetra.Backup
{
    [ElecrocExtension(ExtMethod.ExtMain)]
    class BackupManager : IBackupManager
    {
        public void Backup(IKeyedFactory<Type, object> ctx, string pathName)
        {
            IBackupHandler handler = ExtPoint.Services.Find<IBackupHandler>();

            // The list is registered in ctx before the handler runs. Only list.Actions is written
            // afterwards, so only actions added to this registered list through ctx end up in the
            // file.
            var list = new RestoreActList
            {
                Actions = new List<IRestoreAction>()
            };
            ctx.Register(list);

            DBExtension.AutoCommit(DBTrans.ReadCommitted(), 2, 0, (db, arg) =>
                {
                    handler.Init(ctx);
                    handler.Backup(ctx);
                    return 0;
                });

            var types = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
            // Restore must build the serializer with the same known types, because the list holds
            // interface-typed actions whose concrete types the serializer has to know.
            // FileMode.Create replaces an existing file.
            var ser = new DataContractSerializer(typeof(List<IRestoreAction>), types);
            var fs = new FileStream(pathName, FileMode.Create, FileAccess.Write);
            using (fs)
                ser.WriteObject(fs, list.Actions);
        }

        public void Restore(IKeyedFactory<Type, object> ctx, string pathName)
        {
            var types = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
            var ser = new DataContractSerializer(typeof(List<IRestoreAction>), types);

            List<IRestoreAction> list;
            using (var fs = File.OpenRead(pathName))
                list = (List<IRestoreAction>)ser.ReadObject(fs);

            Restore(ctx, list);
        }



        public static void Restore(IKeyedFactory<Type, object> ctx, List<IRestoreAction> list)
        {
            IRestoreFix fixer = ExtPoint.Services.Find<IRestoreFix>();

            DBExtension.AutoCommit(DBTrans.ReadCommitted(), 1, 0, (db, arg) =>
            {
                fixer.Init(ctx);
                // Each pass keeps only the actions whose Restore returned false and retries them.
                // Example: with 5 actions, 3 succeed in pass one and the other 2 in pass two, then
                // the count is 0 and the loop ends.
                while (true)
                {
                    var last = list.Count;
                    if (last == 0) break;       //done

                    list = list.Where(o => !o.Restore(ctx)).ToList();
                    // A pass that restores nothing throws with the remaining count, e.g. "2
                    // objects fail to restore.". Fixup is reached only after every action
                    // succeeded.
                    if (list.Count == last)
                    {
                        string str = string.Format("{0} objects fail to restore.", last);
                        throw new ApplicationException(str);
                    }
                }

                fixer.Fixup(ctx);
                return 0;
            });
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IBackupManager>(new BackupManager());
        }
    }

    public static class BackupManagerExtend
    {
        public static IKeyedFactory<Type, object> GenBackupServiceHub(this IBackupManager man, int[] jobIDs)
        {
            var packager = new KeyedPackager<Type, object>();
            // jobIDs go into a HashSet, so duplicates collapse; a null array makes the HashSet
            // constructor throw ArgumentNullException.
            packager.Register(new BackupJobs { JobID = new HashSet<int>(jobIDs) });
            return packager;
        }

        /// <summary>
        /// Must called inside Restore
        /// </summary>
        public static void GenRestoreServiceHub(this IBackupManager man, IKeyedFactory<Type, object> ctx)
        {
            // Copies every job ID pair into a new MapRowID<Job>, which is the entry the NodeFix
            // fixers read to find the restored jobs.
            var m = new MapRowID<Job>();
            var old = ctx.Find<MapJobID>().Map;
            foreach (var kv in old)
            {
                m.Map.Add(kv.Key, kv.Value);
            }

            ctx.Register<MapRowID<Job>>(m);
        }
    }
}
