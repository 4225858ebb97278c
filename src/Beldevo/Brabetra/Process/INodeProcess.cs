using System.Collections.Generic;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的处理: 输入资源(NodeResIn)、暂停, 以及把输入提交处理
    /// </summary>
    public interface INodeProcess : INodeService
    {
        /// <summary>暂停: 流入的资源只记为输入, 不提交</summary>
        bool Hold { get; set; }

        /// <summary>节点的输入资源, 设定时替换全部输入</summary>
        IEnumerable<IResource> Input { get; set; }

        /// <summary>把资源并入输入(尚未处理的版本)</summary>
        void Merge(IEnumerable<IResource> res);

        /// <summary>上游节点的输出流入本节点: 并入输入, 不暂停则提交; 返回工艺 ID, 没有提交为 -1</summary>
        int FlowIn(IEnumerable<IResource> res, int prior);

        /// <summary>以资源 res 提交节点(extensions 交给 JTP); 返回工艺 ID</summary>
        int Commit(IEnumerable<IResource> res, int prior, params string[] extensions);
    }
}
