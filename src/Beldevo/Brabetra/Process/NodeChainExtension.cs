using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的连接, 经节点类型的 INodeChain 服务
    /// </summary>
    public static class NodeChainExtension
    {
        /// <summary>连上下游节点 child</summary>
        public static void ChainNext(this INode node, INode child)
        {
            node.Service<INodeChain>().ChainNext(child.DBRow);
        }

        /// <summary>断开与下游节点 child 的连接</summary>
        public static void BreakNext(this INode node, INode child)
        {
            node.Service<INodeChain>().BreakNext(child.DBRow);
        }

        /// <summary>上游节点</summary>
        public static IEnumerable<Node> ParentNodes(this INode node)
        {
            return node.Service<INodeChain>().Parents;
        }

        /// <summary>作业的全部节点</summary>
        public static IEnumerable<INode> JobNodes(this DBContext db, int jobID)
        {
            return db.NodesFromJob(jobID).AsEnumerable().Select(o => o.BoxWrap()).ToList();
        }
    }

    /// <summary>
    /// 节点类型在其解析器的 Services 上登记的客户端调用
    /// </summary>
    public static class NodeCall
    {
        /// <summary>节点有尚未结束的处理</summary>
        public delegate bool IsRunning(INode node);

        /// <summary>节点的参数(INI 文本)</summary>
        public delegate string GetNodeParam(INode node);

        /// <summary>以 INI 文本设定节点的参数</summary>
        public delegate void SetNodeParam(INode node, string param);
    }
}
