/*
 * Keeps portal-related nodes out of backups by wrapping backup services in the extension hub.
 * ExtMain wraps the backup handler with PortalBackup and the node backup with
 * TrimPortalNodeBackup, which drops nodes at query time. PortalBackup.Init then puts TrimPortal in
 * front of the Node backup filter, so nodes whose flag part is 0x10000000 or 0x20000000 are
 * removed a second time in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Beldevo.Collections;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup
{
    using IHub = IKeyedFactory<Type, object>;

    [BrabetraExtension]
    class PortalBackup: BackupHandler
    {
        static void ExtMain(IHub hub)
        {
            // call(o) builds the handler that was registered before this one, and PortalBackup
            // keeps it as Next.
            hub.Wrap<IBackupHandler>(0, (o, call) =>
                new PortalBackup
                {
                    Next = (IBackupHandler)call(o),
                }
            );

            hub.Wrap<INodeBackup>(0, (o, next) =>
            {  //write node
                return new TrimPortalNodeBackup
                {
                    Next = (INodeBackup)next(o),
                };
            });
        } //ExtMain()

        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // This filter is registered at priority 32 on the context, and base.Init runs only
            // after it has been registered.
            ctx.Wrap<IBackupFilter<Node>>(32, (o, call) =>
                new TrimPortal
                {
                    Next = (IBackupFilter<Node>)call(o),
                }
            ); //IBackupFilter<Node>

            base.Init(ctx);
        } //Init

        class TrimPortalNodeBackup : NodeBackup
        {
            public override IQueryable<Node> Nodes(DBContext db, int jobID)
            {
                // Only the top four bits are compared: 0x20000005 & 0xF0000000 gives 0x20000000,
                // so that node is dropped, while 0x10000005 gives 0x10000000 and passes here but
                // is removed later by TrimPortal.
                const int flag = 0x20000000;
                const int mask = unchecked((int)0xF0000000);
                // Because Where is applied to the IQueryable, the condition becomes part of the
                // database query and is not run over loaded rows.
                return base.Nodes(db, jobID)
                    .Where(o => flag != (o.NodeType & mask)); //过滤掉门户连接
            }
        } //class TrimPortalNodeBackup

        class TrimPortal : BackupFilter<Node>
        {
            public override IEnumerable<Node> Filter(IEnumerable<Node> list)
            {
                list = list.Where(o =>
                {
                    // Both portal flag values return false and every other value keeps the node;
                    // the Where is lazy, so base.Filter gets a deferred sequence.
                    switch (NodeTypeID.FlagPart(o.NodeType))
                    {
                        case 0x10000000:
                        case 0x20000000:
                            return false;
                    }
                    return true;
                });
                return base.Filter(list);
            }
        } //class TrimPortal
    }//class PortalBackup
}
