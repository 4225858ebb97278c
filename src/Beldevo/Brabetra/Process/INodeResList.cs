using System.Collections.Generic;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的输出资源(NodeID 为本节点的 Resources)
    /// </summary>
    public interface INodeResList : INodeService
    {
        IEnumerable<IResource> Output { get; }

        /// <summary>把资源并入本节点的输出</summary>
        void Merge(IEnumerable<IResource> res);
    }
}
