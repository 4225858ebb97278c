using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    public static class NodeResolverExtension
    {
        /// <summary>
        /// 节点的数据行上的 INode
        /// </summary>
        private class RowNode : INode
        {
            private readonly Node _row;

            public RowNode(Node row)
            {
                _row = row;
            }

            public int JobNodeID
            {
                get { return _row.NodeID; }
            }

            public void UpdateOutput(params IResource[] res)
            {
                foreach (var r in res)
                {
                    if (r.DBRow.NodeID != _row.ID)
                    {
                        r.DBRow.NodeID = _row.ID;
                    }
                    r.DBRow.JobID = _row.JobID;
                }
            }

            public void MarkResIn(int resID, DateTime stamp)
            {
                var mark = _row.NodeResIns.FirstOrDefault(o => o.ResID == resID);
                if (mark == null)
                {
                    mark = new NodeResIn { ResID = resID, Inx = _row.NodeResIns.Count };
                    _row.NodeResIns.Add(mark);
                }
                mark.ResStamp = stamp;
            }
        }

        public static INode LoadNode(this DBContext db, int nodeID)
        {
            var row = db.NodeFromID(nodeID);
            if (row == null)
            {
                throw new KeyNotFoundException(string.Format("Node {0} not found", nodeID));
            }
            return new RowNode(row);
        }
    }
}
