using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的读取、创建与服务: 一行 Nodes 经其节点类型的 INodeResolver(ExtPoint.Services 的
    /// IKeyedPackager&lt;int, INodeResolver&gt;)包装成 INode, 节点的服务由该解析器的 Services 新建
    /// </summary>
    public static class NodeResolverExtension
    {
        internal static INodeResolver TryResolver(int nodeType)
        {
            var resolvers = ExtPoint.Services.Find<IKeyedPackager<int, INodeResolver>>();
            return resolvers == null ? null : resolvers.MakeTry(nodeType);
        }

        #region 解析器与服务
        public static INodeResolver NodeResolver(this Node row)
        {
            return Resolver(row.NodeType);
        }

        /// <summary>节点类型 nodeType 的解析器</summary>
        public static INodeResolver Resolver(int nodeType)
        {
            var resolver = TryResolver(nodeType);
            if (resolver == null)
            {
                throw new KeyNotFoundException(string.Format("No INodeResolver for node type {0}", nodeType));
            }
            return resolver;
        }

        public static INodeResolver Resolver(this INode node)
        {
            return node.DBRow.NodeResolver();
        }

        /// <summary>
        /// 节点的服务 T(每次新建, 设定其 DBRow); 节点类型没有这个服务则为 null
        /// </summary>
        public static T Service<T>(this INode node)
        {
            var svc = node.Resolver().Services.Find<T>();
            var nodeSvc = svc as INodeService;
            if (nodeSvc != null)
            {
                nodeSvc.DBRow = node.DBRow;
            }
            return svc;
        }

        /// <summary>
        /// 节点数据行的服务 T(设定其 DBRow); 节点类型没有这个服务则为 null
        /// </summary>
        public static T FindService<T>(this Node row)
        {
            return row.BoxWrap().Service<T>();
        }

        /// <summary>
        /// 在解析器的服务上映射节点服务接口 I 到实现 Impl
        /// </summary>
        public static void NodeSvcMap<I, Impl>(this INodeResolver r)
            where Impl : I, INodeService, new()
        {
            r.Services.NodeSvcMap<I, Impl>();
        }

        /// <summary>
        /// 包装节点解析器的集合(IKeyedPackager&lt;int, INodeResolver&gt;), 次序 order
        /// </summary>
        public static void Wrap(this IKeyedFactory<Type, object> hub, int order,
            Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, IKeyedPackager<int, INodeResolver>>, IKeyedPackager<int, INodeResolver>> func)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(order, (o, next) => func(o, x => (IKeyedPackager<int, INodeResolver>)next(x)));
        }

        /// <summary>
        /// 把节点服务接口 I 映射到实现 Impl: 每次取服务时新建一个
        /// </summary>
        public static void NodeSvcMap<I, Impl>(this IKeyedFactory<Type, object> svc)
            where Impl : I, INodeService, new()
        {
            svc.Register<I>(hub => new Impl());
        }
        #endregion

        #region 读取与创建
        public static INode BoxWrap(this Node row)
        {
            return row.NodeResolver().Wrap(row);
        }

        /// <summary>
        /// 同 BoxWrap
        /// </summary>
        public static INode WrapNode(this Node row)
        {
            return row.BoxWrap();
        }

        public static IQueryable<Node> Nodes(this DBContext db)
        {
            return db.Context.Nodes;
        }

        public static INode LoadNode(this DBContext db, int nodeID)
        {
            var node = TryLoadNode(db, nodeID);
            if (node == null)
            {
                throw new KeyNotFoundException(string.Format("Node {0} not found", nodeID));
            }
            return node;
        }

        public static INode TryLoadNode(this DBContext db, int nodeID)
        {
            var row = db.NodeFromID(nodeID);
            return row == null ? null : row.BoxWrap();
        }

        public static IEnumerable<INode> LoadNodeByType(this DBContext db, int nodeType)
        {
            return db.Context.Nodes.Where(o => o.NodeType == nodeType).AsEnumerable().Select(o => o.BoxWrap());
        }

        /// <summary>
        /// 新建 nodeType 类型的节点(提交时插入); 作业与作业内编号由调用者设定
        /// </summary>
        public static INode CreateNode(this DBContext db, int nodeType, string name)
        {
            var row = new Node { NodeType = nodeType, Alias = name, BBox = "0 0 0 0" };
            var node = row.BoxWrap();
            db.Context.Nodes.InsertOnSubmit(row);
            return node;
        }

        public static Job NodeJob(this INode node)
        {
            return node.DBRow.Job;
        }
        #endregion

        /// <summary>
        /// 经节点类型的解析器删除节点(在当前的 DBTrans 之中), 连同其输入与连接, 然后执行登记的清理
        /// </summary>
        public static void DeleteRow(this Node node)
        {
            var ctx = new NodeDeleteContext(NodeDeleteContext.UnitData());
            ctx.Delete(node);
            ctx.Finish();
        }
    }
}
