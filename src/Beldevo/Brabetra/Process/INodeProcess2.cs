using System;
using System.Collections.Generic;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点输入的版本: 本节点处理过的是输入资源的哪个版本(NodeResIn.ResStamp)
    /// </summary>
    public interface INodeProcess2 : INodeService
    {
        /// <summary>各输入及其处理过的版本</summary>
        IEnumerable<ResRefStamp> ResInStamp();

        /// <summary>记本节点已处理了输入资源 resID 的版本 stamp</summary>
        void Mark(int resID, DateTime? stamp);

        /// <summary>资源 resID 中是本节点输入的, 及其处理过的版本(未处理为 null)</summary>
        IEnumerable<ResRefStamp> ResInRef(IEnumerable<int> resID);

        /// <summary>各输入行, 按次序</summary>
        IEnumerable<ResRefBox> ResRef();
    }

    public static class NodeProcess2Extension
    {
        /// <summary>记本节点已处理了输入资源 res 的当前版本</summary>
        public static void MarkLatest(this INodeProcess2 obj, IResource res)
        {
            obj.Mark(res.ID, res.Stamp());
        }

        /// <summary>记本节点已处理了这些输入资源的当前版本</summary>
        public static void MarkLatest(this INodeProcess2 obj, IEnumerable<IResource> res)
        {
            foreach (var r in res)
            {
                obj.Mark(r.ID, r.Stamp());
            }
        }
    }
}
