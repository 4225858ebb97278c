/*
 * Resolves portal node types into resolvers whose services are borrowed from the resolver of a
 * "real" node type. PortalInstaller maps type IDs whose flag part is 0x10000000 to PortalResolver
 * and those with 0x20000000 to PortalConnectResolver; every other type's resolver is wrapped in
 * DeleteWatch. The base constructor builds each resolver's Services hub over the real type's
 * services, passing INodeService instances through generated builders cached per type. Each
 * resolver then overrides INodeChain so that chain edits throw. Wrap pairs the portal's database
 * row with the INode of its single child.
 */
using System;
using System.Linq;

using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process.Portal
{
    public abstract class PortalResolverBase
    {
        public PortalResolverBase(int nodeType)
        {
            NodeType = nodeType;
            // CreateHub calls the virtual RealType before the derived constructor runs; that works
            // only because NodeType is already assigned on the line above and RealType reads
            // nothing else.
            Services = CreateHub(RealType());
        }

        public int NodeType
        {
            get;
            private set;
        }

        public Collections.IKeyedPackager<Type, object> Services
        {
            get;
            protected set;
        }

        public abstract int RealType();

        /// <summary>
        /// Shared by every resolver instance and guarded by the lock in GenPortalType, so each
        /// service type gets one builder.
        /// </summary>
        static System.Collections.Generic.Dictionary<Type, Func<object, object>> Cache
                    = new System.Collections.Generic.Dictionary<Type, Func<object, object>>();
        private static Func<object, object> GenPortalType(Type svcType)
        {
            lock (Cache)
            {
                Func<object, object> genT;
                // The first request for a type builds the builder and stores it; later requests
                // return the stored one, and the lock stops concurrent first requests from
                // building twice.
                if (Cache.TryGetValue(svcType, out genT)) return genT;

                return Cache[svcType] = PortalServiceGen.GenBuilder(svcType);
            }

        }

        public static Collections.IKeyedPackager<Type, object> CreateHub(int realType)
        {
            var real = NodeResolverExtension.Resolver(realType).Services;

            var m = new Collections.KeyedDelegate<Type, object>()
            {
                Next = new Collections.KeyedPackager<Type, object>()
                ,
                FindCall = (next, svcType) =>
                {
                    // A service missing from the real hub is looked up in the local next packager
                    // instead.
                    var call = real.Find(svcType);
                    if (call == null) return next.Find(svcType);
                    if (typeof(INodeService).IsAssignableFrom(svcType))
                    {
                        var gen = GenPortalType(svcType);
                        // The real factory is invoked with this hub's next, not with the caller's
                        // hub, and the service it creates is passed through the generated portal
                        // builder.
                        return hub => gen(call(next));
                    }
                    return call;
                }
            };

            return new Collections.KeyedPackager<Type, object>(m.CachedFactory());
        }

        /// <summary>
        /// When the real node is an IJTPNode, it is kept with that type in PortalJTPNode; any other
        /// node gets the generic PortalNode, and both hold the portal row as DBRow.
        /// </summary>
        public static INode PortalWrap(Node node, INode real)
        {
            //基本替换真实节点中能够还原成门户状态的服务实例...
            if (real is IJTPNode)
            {
                return new PortalJTPNode { DBRow = node, Real = (IJTPNode)real, };
            }
            return new PortalNode<INode> { DBRow = node, Real = real, };
        } //PortalWrap()

    } //class PortalResolverBase


    public class PortalResolver : PortalResolverBase, INodeResolver
    {
        public override int RealType()
        {
            return NodeTypeID.TypePart(NodeType);
        }

        /// <summary>
        /// Services already exists from the base constructor; INodeChain is then wrapped at
        /// priority 0 so NodeChainPortal sits in front of the real chain service.
        /// </summary>
        public PortalResolver(int nodeType)
            : base(nodeType)
        {
            //参考nodechain服务

            Services.Wrap<INodeChain>(0, (o, next) =>
                new NodeChainPortal()
                {
                    Next = (INodeChain)next(o),
                }
            ); //wrap nodechain
        } //ctor

        public INode Wrap(Node node)
        {
            // Single throws unless the portal row has exactly one child link; that child's wrapped
            // node becomes the real node.
            var real = node.NodeChain_Children.Single().Node_Child.WrapNode();
            return PortalResolverBase.PortalWrap(node, real);
        } //Wrap()

        /// <summary>
        /// Deletes every parent of the portal through ctx and leaves cleanup of the links between
        /// them to the delete context.
        /// </summary>
        public void Delete(Node node, IDeleteContext<Node> ctx)
        {
            //删除上个节点的桥间关联，当桥间关联实例不被使用，则一并删除（桥间关联业务服务自动检查）。

            //常规节点链关系：node <- up-bridge -> up-node

            //选择桥接节点实例，然后删除连接往上的实例
            var parNodeList = node.NodeChain_Parents.Select(o => o.Node_Parent).ToList();
            // The parent list is copied with ToList first, so the loop walks a snapshot taken
            // before any deletion.
            foreach (var parNode in parNodeList)
            {  //通常情况下，列表中的节点数应该只有1个节点
                //按穿透原则，直接删除上游节点，桥间连接或分叉器会被自动删除
                ctx.Delete(parNode);
            }
        }

        #region bridge-nodechain portal

        /// <summary>
        /// Portal是在门户节点和其下游节点的关系上的打桥技术实现的
        /// 打桥技术，是指在使用桥接的情况下，对通过桥后的内容进行弯道拦截改写服务
        ///     NodeChainPortal是节点通过桥后，对父连改用门户上游来表现
        ///     child是读取门户节点下游，若有且只有一个节点，则是门户真实下游节点
        /// </summary>
        private class NodeChainPortal : NodeServiceWrap<INodeChain>, INodeChain
        {
            public System.Collections.Generic.IEnumerable<Node> Parents
            {
                get { return Next.Parents; }
            }

            public System.Collections.Generic.IEnumerable<Node> Children
            {
                get { return Next.Children; }
            }

            /// <summary>
            /// Both chain edits always throw InvalidOperationException, so links can't be added or
            /// broken through a portal's chain service.
            /// </summary>
            public void ChainNext(Node child)
            {
                //基本块的下连桥操作，真实是origin-nodechain
                //按理说，NodeChainPortal不会成为节点链的子连方，所以子连的行为是非法的
                throw new InvalidOperationException("invalid for portal");
            }

            public void BreakNext(Node child)
            {
                //真实是currPart-origin
                throw new InvalidOperationException("invalid for portal");
            }
        } //class NodeChainPortal
        #endregion

    } //class PortalResolver

    public class PortalConnectResolver : PortalResolverBase, INodeResolver
    {
        public override int RealType()
        {
            // The real type carries the 0x10000000 flag, which the installer maps to
            // PortalResolver, so a connect node's services sit on top of a portal resolver's hub.
            return 0x10000000 | NodeTypeID.TypePart(NodeType);
        }

        public PortalConnectResolver(int nodeType)
            : base(nodeType)
        {
            //仿照PortalResolver中的wrap代码
            Services.Wrap<INodeChain>(0, (o, next) =>
                new NodeChainPortalConnect()
                {
                    Next = (INodeChain)next(o),
                }
            ); //wrap nodechain
        } //ctor

        public INode Wrap(Node node)
        {
            var real = node.NodeChain_Children.Single().Node_Child.WrapNode();
            return PortalResolverBase.PortalWrap(node, real);
        } //Wrap()

        /// <summary>
        /// Deleting a connect node does nothing extra here.
        /// </summary>
        public void Delete(Node res, IDeleteContext<Node> ctx)
        {
        } //Delete()

        #region bridge-nodechain portal
        private class NodeChainPortalConnect : NodeServiceWrap<INodeChain>, INodeChain
        {
            public System.Collections.Generic.IEnumerable<Node> Parents
            {
                get
                {
                    // Parents come from DBRow's own parent links rather than from Next, so the
                    // connect node reports its own upstream nodes.
                    return DBRow.NodeChain_Parents.Select(o => o.Node_Parent);
                }
            }

            public System.Collections.Generic.IEnumerable<Node> Children
            {
                get { return Next.Children; }
            }

            public void ChainNext(Node child)
            {
                //基本块的下连桥操作，真实是origin-nodechain
                //按理说，NodeChainPortal不会成为节点链的子连方，所以子连的行为是非法的
                throw new InvalidOperationException("invalid for portal");
            }

            public void BreakNext(Node child)
            {
                //真实是currPart-origin
                throw new InvalidOperationException("invalid for portal");
            }
        } //class NodeChainPortalConnect
        #endregion
    } //class PortalConnectResolver

    [BrabetraExtension]
    class PortalInstaller
    {
        /// <summary>
        /// Two wraps on the resolver packager: one at -128 that routes portal type IDs, and one at
        /// 0 that adds delete watching to the other types.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub)
        {
            //安装型服务只能在第一个实例产生时，能在factor上操作
            hub.Wrap<Collections.IKeyedPackager<int, INodeResolver>>(-128, (o, call) =>
            {
                return new Collections.KeyedDelegate<int, INodeResolver>
                {
                    Next = (Collections.IKeyedPackager<int, INodeResolver>)call(o),
                    FindCall = (hub2, typeID) =>
                    {
                        // For example, a type ID whose flag part is 0x20000000 gets a new
                        // PortalConnectResolver on every lookup; any unmatched ID falls through to
                        // hub2.Find.
                        switch (NodeTypeID.FlagPart(typeID))
                        {
                            case 0x10000000:
                                return hub3 => new PortalResolver(typeID);
                            case 0x20000000:
                                return hub3 => new PortalConnectResolver(typeID);
                        } //switch
                        return hub2.Find(typeID);
                    },
                };
            }); //session安装型

            //第0层，添加删除侦听拦截
            hub.Wrap<Collections.IKeyedPackager<int, INodeResolver>>(0, (o, call) =>
            {
                var hub2 = (Collections.IKeyedPackager<int, INodeResolver>)call(o);
                // The callback is given each type ID; the portal flags are skipped because those
                // resolvers handle their own Delete.
                return hub2.FirstHit((hub3, typeID) =>
                {
                    switch (NodeTypeID.FlagPart(typeID))
                    {
                        case 0x10000000:
                        case 0x20000000:
                            //NodeResolver.Portal服务内置删除监听
                            break;

                        default:
                            hub3.Wrap(typeID, 0, (hub4, call2) => WrapDeleteWatch(hub4, call2));
                            break;
                    }
                    //不需要改变hub3标准服务集
                });
            }); //all type node services
        }

        static INodeResolver WrapDeleteWatch(Collections.IKeyedFactory<int, INodeResolver> hub,
            Func<Collections.IKeyedFactory<int, INodeResolver>, INodeResolver> call)
        {
            var svc2 = call(hub);
            // A null from the inner factory is returned as is, so types with no resolver stay
            // unresolved.
            if (svc2 == null) return svc2;

            return new DeleteWatch
            {
                Next = svc2,
            };
        } //WrapDeleteWatch()

        class DeleteWatch : INodeResolver
        {
            public INodeResolver Next { get; set; }

            public Collections.IKeyedPackager<Type, object> Services
            {
                get { return Next.Services; }
            }

            public INode Wrap(Node node)
            {
                return Next.Wrap(node);
            }

            public void Delete(Node node, IDeleteContext<Node> ctx)
            {
                const int flag = 0x10000000;
                const int mask = unchecked((int)0xF0000000);
                // A parent matches when its top four bits equal 0x10000000, e.g. 0x10000003.
                // SingleOrDefault gives null when no parent matches and throws when more than one
                // does.
                var parNode = node.NodeChain_Parents
                    .Select(o => o.Node_Parent)
                    .Where(o => (o.NodeType & mask) == flag)
                    .SingleOrDefault();
                if (parNode != null)
                {
                    ctx.Delete(parNode);
                }

                // The inner resolver's Delete runs only after the portal parent has been handed to
                // ctx.
                Next.Delete(node, ctx);
            } //Delete()
        } //class DeleteWatch
    } //class PortalInstaller
} //namespace Beldevo.Brabetra.Process.Portal
