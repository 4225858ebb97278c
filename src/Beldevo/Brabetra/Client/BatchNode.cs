using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// 节点资源列表的原子操作, 注册在 AtomicDB 与各解析器的 Services 上;
    /// 列表的每项以 ParentID 归入其所属的行(顶层资源为其自身)
    /// </summary>
    public static class BatchNode
    {
        /// <summary>节点的输出资源</summary>
        public delegate IEnumerable<ResBox> OutList(DBContext db, int nodeID);

        /// <summary>节点的输入资源</summary>
        public delegate IEnumerable<ResBox> InList(DBContext db, int nodeID);

        /// <summary>全部门户节点(IPortalNode)</summary>
        public delegate IEnumerable<INode> Portal(DBContext db);

        /// <summary>节点尚未结束(等待或运行中)的操作</summary>
        public static IEnumerable<Oper> NotFinish(INodeOper op)
        {
            return op.NotFinish().ToList();
        }

        /// <summary>节点运行中的操作</summary>
        public static IEnumerable<Oper> Running(INodeOper op)
        {
            return op.Opers().Where(o => o.Status == NodeOperExtension.Running).ToList();
        }

        public class ResBox
        {
            public int ParentID { get; set; }

            /// <summary>输入: 节点处理过的版本</summary>
            public DateTime? RefStamp { get; set; }

            public IResource Res { get; set; }
        }

        /// <summary>节点的输入, 按次序</summary>
        public static IQueryable<NodeResIn> NodeInOrdered(DBContext db, int nodeID)
        {
            return db.Context.NodeResIns.Where(o => o.NodeID == nodeID).OrderBy(o => o.Inx);
        }

        /// <summary>输入所属的 type 类资源(如页面所属的 PDF 文件), 各为一行</summary>
        public static IEnumerable<ResBox> ParentsByType(IQueryable<NodeResIn> ins, int type)
        {
            return ins.SelectMany(o => o.Resource.Depend_Parents).Select(o => o.Resource_Parent)
                .Where(o => o.Type == type).AsEnumerable().GroupBy(o => o.ID).Select(o => o.First())
                .Select(o => new ResBox { ParentID = o.ID, Res = o.WrapRes() }).ToList();
        }

        /// <summary>输入本身, 归入其所属的 type 类资源的行</summary>
        public static IEnumerable<ResBox> ParentIDByType(IQueryable<NodeResIn> ins, int type)
        {
            return ins.SelectMany(o => o.Resource.Depend_Parents
                    .Where(d => d.Resource_Parent.Type == type)
                    .Select(d => new { Parent = d.Source, o.ResStamp, Res = o.Resource }))
                .AsEnumerable()
                .Select(o => new ResBox { ParentID = o.Parent, RefStamp = o.ResStamp, Res = o.Res.WrapRes() }).ToList();
        }

        /// <summary>输入的 type 类子资源(如 PDF 文件的页面), 归入输入的行</summary>
        public static IEnumerable<ResBox> ChildrenByType(IQueryable<NodeResIn> ins, int type)
        {
            return ChildrenByType(ins.Select(o => o.Resource), type);
        }

        /// <summary>资源的 type 类子资源, 归入资源的行</summary>
        public static IEnumerable<ResBox> ChildrenByType(IQueryable<Resource> res, int type)
        {
            return res.SelectMany(o => o.Depend_Children.Select(d => new { Parent = o.ID, Child = d.Resource_Child }))
                .Where(o => o.Child.Type == type).OrderBy(o => o.Child.Inx).AsEnumerable()
                .Select(o => new ResBox { ParentID = o.Parent, Res = o.Child.WrapRes() }).ToList();
        }
    }
}
