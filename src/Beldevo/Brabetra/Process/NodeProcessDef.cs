using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点处理的默认行为: 暂停记在 Nodes.Status, 输入记在 NodeResIn, 提交交给 DoCommit(有扩展名时 DoCommitEx)
    /// </summary>
    public class NodeProcessDef : INodeProcess, INodeService
    {
        private const int HoldFlag = 1;

        public Func<Node, IEnumerable<IResource>, int, int> DoCommit { get; set; }

        public Func<Node, IEnumerable<IResource>, int, string[], int> DoCommitEx { get; set; }

        public Node DBRow { get; set; }

        public virtual bool Hold
        {
            get { return (DBRow.Status & HoldFlag) != 0; }
            set { DBRow.Status = value ? DBRow.Status | HoldFlag : DBRow.Status & ~HoldFlag; }
        }

        public virtual IEnumerable<IResource> Input
        {
            get { return DBRow.NodeResIns.OrderBy(o => o.Inx).Select(o => o.Resource.WrapRes()).ToList(); }
            set
            {
                var keep = new HashSet<int>(value.Select(o => o.ID));
                var drop = DBRow.NodeResIns.Where(o => !keep.Contains(o.ResID)).ToList();
                if (drop.Count > 0)
                {
                    var data = DBContext.CurData;
                    if (data == null)
                    {
                        throw new InvalidOperationException("Setting a node's input needs a DBTrans unit of work");
                    }
                    data.NodeResIns.DeleteAllOnSubmit(drop);
                    foreach (var o in drop)
                    {
                        DBRow.NodeResIns.Remove(o);
                    }
                }
                Merge(value);
            }
        }

        public void Merge(IEnumerable<IResource> res)
        {
            foreach (var r in res)
            {
                if (!DBRow.NodeResIns.Any(o => o.ResID == r.ID))
                {
                    DBRow.NodeResIns.Add(new NodeResIn { ResID = r.ID, Inx = DBRow.NodeResIns.Count });
                }
            }
        }

        public virtual int FlowIn(IEnumerable<IResource> res, int prior)
        {
            var list = res.ToList();
            Merge(list);
            if (Hold)
            {
                return -1;
            }
            return Commit(list, prior);
        }

        public virtual int Commit(IEnumerable<IResource> res, int prior, params string[] extensions)
        {
            if (extensions.Length > 0 && DoCommitEx != null)
            {
                return DoCommitEx(DBRow, res, prior, extensions);
            }
            return DoCommit(DBRow, res, prior);
        }
    }
}
