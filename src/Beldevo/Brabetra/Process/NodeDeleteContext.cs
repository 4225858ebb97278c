using System.IO;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 一次节点删除: 每个节点经其解析器清理一次, 登记的动作在数据行删除之后执行
    /// </summary>
    internal class NodeDeleteContext : DeleteContext<Node>
    {
        public NodeDeleteContext(ElecrocDataContext data)
            : base(data)
        {
        }

        protected override void DeleteOnce(Node node)
        {
            var resolver = NodeResolverExtension.TryResolver(node.NodeType);
            if (resolver != null)
            {
                resolver.Delete(node, this);
            }
            _data.NodeResIns.DeleteAllOnSubmit(node.NodeResIns.ToList());
            _data.NodeChains.DeleteAllOnSubmit(node.NodeChain_Parents.Concat(node.NodeChain_Children).Distinct().ToList());
            _data.Nodes.DeleteOnSubmit(node);
        }

        public override void DeleteFile(string path)
        {
            RegisterDefered(() => File.Delete(path));
        }
    }
}
