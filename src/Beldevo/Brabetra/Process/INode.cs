using System;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 作业中的一个节点(一行 Nodes)
    /// </summary>
    public interface INode
    {
        /// <summary>节点在作业内的编号(Nodes.NodeID)</summary>
        int JobNodeID { get; }

        /// <summary>把资源记为本节点的输出</summary>
        void UpdateOutput(params IResource[] res);

        /// <summary>记录本节点用了资源 resID 的 stamp 版本作输入</summary>
        void MarkResIn(int resID, DateTime stamp);
    }
}
