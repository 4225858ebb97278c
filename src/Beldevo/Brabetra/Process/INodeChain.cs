using System.Collections.Generic;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点在流程图上的连接(NodeChain)
    /// </summary>
    public interface INodeChain
    {
        /// <summary>上游节点: 它们的输出流向本节点</summary>
        IEnumerable<Node> Parents { get; }

        /// <summary>下游节点: 本节点的输出流向它们</summary>
        IEnumerable<Node> Children { get; }

        /// <summary>连上下游节点 child(已连着则不变)</summary>
        void ChainNext(Node child);

        /// <summary>断开与下游节点 child 的连接</summary>
        void BreakNext(Node child);
    }
}
