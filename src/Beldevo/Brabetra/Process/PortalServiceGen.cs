using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 门户节点的服务: 包装真实节点的同一服务(INodeService), 所服务的节点设为门户时,
    /// 真实服务所服务的是门户(逐层经门户连接、门户)的真实节点; 其余调用都交给真实服务
    /// </summary>
    public static class PortalServiceGen
    {
        /// <summary>
        /// svcType 服务的门户包装: 由真实服务实例生成门户服务实例
        /// </summary>
        public static Func<object, object> GenBuilder(Type svcType)
        {
            return real => new PortalServiceProxy(svcType, real).GetTransparentProxy();
        }

        /// <summary>
        /// 门户(或门户连接)节点的真实节点: 沿唯一的下游直到没有标志的节点
        /// </summary>
        public static Node RealRow(Node row)
        {
            while (NodeTypeID.FlagPart(row.NodeType) != NodeFlag.None)
            {
                row = row.NodeChain_Children.Single().Node_Child;
            }
            return row;
        }

        private class PortalServiceProxy : RealProxy, IRemotingTypeInfo
        {
            private static readonly MethodInfo _getRow = typeof(INodeService).GetProperty("DBRow").GetGetMethod();
            private static readonly MethodInfo _setRow = typeof(INodeService).GetProperty("DBRow").GetSetMethod();

            private readonly object _real;
            private Node _row;

            public PortalServiceProxy(Type svcType, object real)
                : base(svcType)
            {
                _real = real;
                TypeName = svcType.FullName;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInstanceOfType(_real);
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                if (method == _getRow)
                {
                    return new ReturnMessage(_row, null, 0, call.LogicalCallContext, call);
                }
                if (method == _setRow)
                {
                    _row = (Node)call.Args[0];
                    ((INodeService)_real).DBRow = _row == null ? null : RealRow(_row);
                    return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                }
                var args = call.Args;
                try
                {
                    var ret = method.Invoke(_real, args);
                    return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }
    }
}
