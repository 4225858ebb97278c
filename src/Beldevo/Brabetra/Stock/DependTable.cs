/*
 * Adds dependency export to the backup handler chain. Its converter maps each Depend row to a
 * DependBK record and appends them as a single restore action.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Stock
{
    [ElecrocExtension]
    class ResDependHandler : BackupHandler
    {
        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // The converter is registered before base.Init continues the chain.
            ctx.Register<IBackup<Depend>>(new BackupDependOn());
            base.Init(ctx);
        }

        private class BackupDependOn : IBackup<Depend>
        {
            public void Backup(IList<Depend> list, RestoreActList acts)
            {
                IEnumerable<DependBK> q = from o in list
                                          select new DependBK()
                                          {
                                              // Destination becomes Dst, Source becomes Src, and
                                              // SourceRefStamp becomes SrcStamp.
                                              Dst = o.Destination,
                                              Src = o.Source,
                                              SrcStamp = o.SourceRefStamp,
                                          };
                acts.Actions.Add(new RestoreDependAction() { List = q.ToList() });
            }
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The new handler takes the previously resolved handler as Next and sits at the Middle
            // wrap position.
            hub.Wrap<IBackupHandler>(ServiceWrapPosition.Middle, (o, call) => new ResDependHandler() { Next = (IBackupHandler)call(o) });
        }
    }
}
