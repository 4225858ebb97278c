using System;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 以委托组成的节点解析器: Creator 包装数据行, Cleaner 在删除时清理
    /// </summary>
    public class NodeResolver : INodeResolver
    {
        public NodeResolver()
        {
            Services = new KeyedPackager<Type, object>();
            Services.Register<IEventHub>(new EventHub());
        }

        public Func<Node, INode> Creator { get; set; }

        public Action<Node, IDeleteContext<Node>> Cleaner { get; set; }

        public IKeyedPackager<Type, object> Services { get; private set; }

        public INode Wrap(Node node)
        {
            return Creator(node);
        }

        public void Delete(Node node, IDeleteContext<Node> ctx)
        {
            if (Cleaner != null)
            {
                Cleaner(node, ctx);
            }
        }
    }
}
