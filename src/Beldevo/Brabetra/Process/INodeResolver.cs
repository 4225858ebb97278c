using System;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 一种节点类型(Nodes.NodeType)的解析器: 包装数据行, 提供节点的服务, 删除时清理;
    /// 按节点类型注册在 ExtPoint.Services 的 IKeyedPackager&lt;int, INodeResolver&gt; 上
    /// </summary>
    public interface INodeResolver
    {
        /// <summary>本类型节点的服务(INodeProcess、INodeChain ...), 以 NodeSvcMap 映射</summary>
        IKeyedPackager<Type, object> Services { get; }

        INode Wrap(Node node);

        /// <summary>节点 node 将被删除: 清理本类型节点自己的东西</summary>
        void Delete(Node node, IDeleteContext<Node> ctx);
    }
}
