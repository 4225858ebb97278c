using System.Collections.Generic;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点输入的版本: 本节点处理过的是输入资源的哪个版本(NodeResIn.ResStamp)
    /// </summary>
    public interface INodeProcess2
    {
        /// <summary>资源 resID 中是本节点输入的, 及其处理过的版本(未处理为 null)</summary>
        IEnumerable<ResRefStamp> ResInRef(IEnumerable<int> resID);

        /// <summary>记本节点已处理了这些输入资源的当前版本</summary>
        void MarkLatest(IEnumerable<IResource> res);
    }
}
