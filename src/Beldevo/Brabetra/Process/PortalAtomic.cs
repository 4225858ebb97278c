using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 门户的原子操作(AtomicDB): 门户是真实节点作业中的一个节点, 其唯一的下游是真实节点;
    /// 门户连接是另一作业中的节点, 其唯一的下游是门户. 两者的类型是真实节点的类型加上标志(NodeFlag)
    /// </summary>
    [ElecrocExtension]
    public class PortalAtomic
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var atomic = hub.Atomic<AtomicDB>();
                atomic.Register(new AtomicNode.AddPortal(AddPortal));
                atomic.Register(new AtomicNode.PortalNode(PortalOf));
                atomic.Register(new AtomicNode.ConnectPortal(Connect));
                atomic.Register(new BatchNode.Portal(Portals));
                return true;
            });
        }

        /// <summary>节点 nodeID 的门户, 没有则为 0</summary>
        public static int PortalOf(int nodeID)
        {
            using (var db = DBContext.Default())
            {
                var row = db.NodeFromID(nodeID);
                return row == null ? 0 : row.NodeChain_Parents.Select(o => o.Node_Parent)
                    .Where(o => NodeTypeID.FlagPart(o.NodeType) == NodeFlag.Portal).Select(o => o.ID).FirstOrDefault();
            }
        }

        public static int AddPortal(int nodeID)
        {
            int portal = PortalOf(nodeID);
            if (portal != 0)
            {
                return portal;
            }
            return new DBTrans().AutoSubmit(db =>
            {
                var real = db.NodeFromID(nodeID);
                if (real == null || NodeTypeID.FlagPart(real.NodeType) != NodeFlag.None)
                {
                    throw new InvalidOperationException(string.Format("Node {0} can't have a portal", nodeID));
                }
                return Insert(db, NodeFlag.Portal, real, real.JobID);
            });
        }

        public static int Connect(int portalID, int jobID)
        {
            return new DBTrans().AutoSubmit(db =>
            {
                var portal = db.NodeFromID(portalID);
                if (portal == null || NodeTypeID.FlagPart(portal.NodeType) != NodeFlag.Portal)
                {
                    throw new InvalidOperationException(string.Format("Node {0} is no portal", portalID));
                }
                return Insert(db, NodeFlag.PortalConnect, portal, jobID);
            });
        }

        /// <summary>全部门户</summary>
        public static IEnumerable<INode> Portals(DBContext db)
        {
            return db.Context.Nodes.AsEnumerable().Where(o => NodeTypeID.FlagPart(o.NodeType) == NodeFlag.Portal)
                .Select(o => o.WrapNode()).ToList();
        }

        // 作业 jobID 中一个 flag 类型的节点, 其唯一的下游是 child; 返回其 ID
        private static int Insert(DBContext db, int flag, Node child, int jobID)
        {
            var ids = db.NodesFromJob(jobID).Select(o => o.NodeID).ToList();
            var row = new Node
            {
                JobID = jobID,
                NodeID = ids.Count > 0 ? ids.Max() + 1 : 1,
                NodeType = flag | NodeTypeID.TypePart(child.NodeType),
                Alias = child.Alias,
                BBox = "0 0 0 0",
            };
            db.Context.Nodes.InsertOnSubmit(row);
            new DB.NodeChain { Node_Parent = row, Node_Child = child };
            db.SubmitChanges();
            return row.ID;
        }
    }
}
