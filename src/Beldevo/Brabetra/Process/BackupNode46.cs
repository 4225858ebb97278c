/*
 * Plugs node export into the backup handler chain and a node ID map into the restore fix chain.
 * Init registers three IBackup converters, which map Node, NodeResIn and NodeChain rows to their
 * BK records and append one restore action each. Backup exports the nodes of the selected jobs
 * first. The returned node list then drives the export of those nodes' resource inputs and chain
 * links. Each stage finishes by calling the base class so the rest of the chain runs.
 */
namespace Beldevo.Brabetra.Process
{
    using Beldevo.Collections;
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.Backup;
    using Beldevo.Brabetra.DB;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [ElecrocExtension]
    public class NodeHandler : BackupHandler
    {
        private class BackupNodeResIn : IBackup<NodeResIn>
        {
            public void Backup(IList<NodeResIn> list, RestoreActList acts)
            {
                IEnumerable<NodeResInBK> q = from o in list
                                             select new NodeResInBK
                                             {
                                                 // ResRefStamp is stored under the shorter name
                                                 // ResStamp.
                                                 Inx = o.Inx,
                                                 NodeID = o.NodeID,
                                                 ResID = o.ResID,
                                                 ResStamp = o.ResRefStamp,
                                             };
                // Each call adds one action holding the whole list.
                acts.Actions.Add(new RestoreNodeResInAction() { List = q.ToList() });
            }
        }

        private class BackupNodeChain : IBackup<NodeChain>
        {
            public void Backup(IList<NodeChain> list, RestoreActList acts)
            {
                IEnumerable<NodeChainBK> q = from o in list
                                             select new NodeChainBK
                                             {
                                                 Child = o.Child,
                                                 Parent = o.Parent,
                                             };
                acts.Actions.Add(new RestoreNodeChainAction() { List = q.ToList() });
            }
        }

        private class BackupNode : IBackup<Node>
        {
            public void Backup(IList<Node> list, RestoreActList acts)
            {
                IEnumerable<NodeBK> q = from o in list
                                        select new NodeBK
                                        {
                                            Alias = o.Alias,
                                            BBox = o.BBox,
                                            ID = o.ID,
                                            JobID = o.JobID,
                                            JtpID = o.JtpID,
                                            NodeID = o.NodeID,
                                            NodeType = o.NodeType,
                                            Status = o.Status,
                                            Tag = o.Tag,
                                        };
                // Alias, BBox, ID, JobID, JtpID, NodeID, NodeType, Status and Tag are all copied
                // unchanged.
                acts.Actions.Add(new RestoreNodeAction() { List = q.ToList() });
            }
        }

        private class RestoreInitIDMap : RestoreFix
        {
            public override void Init(IKeyedFactory<Type, object> ctx)
            {
                // A MapRowID for Node is registered in the restore context before the rest of the
                // fix chain initialises.
                ctx.Register(new MapRowID<Node>());
                base.Init(ctx);
            }
        }

        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // The three converters are registered before base.Init runs.
            ctx.Register<IBackup<NodeResIn>>(new BackupNodeResIn());
            ctx.Register<IBackup<NodeChain>>(new BackupNodeChain());
            ctx.Register<IBackup<Node>>(new BackupNode());

            base.Init(ctx);
        }

        public override void Backup(IKeyedFactory<Type, object> ctx)
        {
            RestoreActList acts = ctx.Find<RestoreActList>();

            HashSet<int> jobs = ctx.BackupJobs();

            //########### 导出 Node
            List<Node> nodes;
            {
                DBContext db = DBContext.Current;
                // jobs is a HashSet, so no job's nodes are fetched twice here.
                IEnumerable<Node> nq = from jobID in jobs
                                       from node in db.NodesFromJob(jobID)
                                       select node;
                // The list returned by ctx.Backup, not the query itself, is what the next two
                // sections iterate.
                nodes = ctx.Backup(nq, acts);
            }

            //########### 导出 NodeRef
            {
                // An input is kept when its resource has JobID 0 or belongs to a job being backed
                // up. With jobs {3}, resources in job 3 or job 0 are kept and one in job 5 is
                // dropped.
                IEnumerable<NodeResIn> q = from node in nodes
                                           from x in node.NodeResIns
                                           where x.Resource.JobID == 0 || jobs.Contains(x.Resource.JobID)
                                           select x;
                ctx.Backup(q, acts);
            }

            //########### 导出 NodeChain
            {
                // Links reached through each exported node's NodeChain_Parents are kept only when
                // the Node_Parent's job is in the backup set.
                IEnumerable<NodeChain> q = from node in nodes
                                           from x in node.NodeChain_Parents
                                           where jobs.Contains(x.Node_Parent.JobID)
                                           select x;
                ctx.Backup(q, acts);
            }

            base.Backup(ctx);
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // Each wrap builds a new handler whose Next is the service returned by call(o),
            // placing these handlers in the middle of their chains.
            hub.Wrap<IBackupHandler>(ServiceWrapPosition.Middle, (o, call) => new NodeHandler() { Next = (IBackupHandler)(call(o)) });
            hub.Wrap<IRestoreFix>(ServiceWrapPosition.Middle, (o, call) => new RestoreInitIDMap() { Next = (IRestoreFix)(call(o)) });
        }
    }
}
