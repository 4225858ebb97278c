using System.Collections.Generic;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点在流程图上的连接(NodeChain)
    /// </summary>
    public interface INodeChain
    {
        /// <summary>下游节点: 本节点的输出流向它们</summary>
        IEnumerable<Node> Children { get; }
    }
}
