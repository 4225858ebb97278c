using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 一次节点删除: 每个节点经其解析器清理一次, 登记的动作在数据行删除之后执行
    /// </summary>
    internal class NodeDeleteContext : IDeleteContext<Node>
    {
        private readonly ElecrocDataContext _data;
        private readonly HashSet<Node> _deleted = new HashSet<Node>();
        private readonly List<Action> _after = new List<Action>();

        public NodeDeleteContext(ElecrocDataContext data)
        {
            _data = data;
        }

        public void Delete(Node node)
        {
            if (node == null || !_deleted.Add(node))
            {
                return;
            }
            var resolver = NodeResolverExtension.TryResolver(node.NodeType);
            if (resolver != null)
            {
                resolver.Delete(node, this);
            }
            _data.NodeResIns.DeleteAllOnSubmit(node.NodeResIns.ToList());
            _data.NodeChains.DeleteAllOnSubmit(node.NodeChain_Parents.Concat(node.NodeChain_Children).Distinct().ToList());
            _data.Nodes.DeleteOnSubmit(node);
        }

        public void DeleteFile(string path)
        {
            RegisterDefered(() => File.Delete(path));
        }

        public void RegisterFlawAware(Action action)
        {
            _after.Add(action);
        }

        public void RegisterDefered(Action action)
        {
            _after.Add(action);
        }

        /// <summary>
        /// 执行登记的动作, 失败的不影响其他的
        /// </summary>
        public void Finish()
        {
            foreach (var action in _after)
            {
                try
                {
                    action();
                }
                catch (Exception)
                {
                }
            }
            _after.Clear();
        }
    }
}
