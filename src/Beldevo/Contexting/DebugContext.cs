/*
 * Debug hooks for context calls. DebugContextAttribute leaves both activation callbacks empty, so
 * marking a class with it adds no interceptors. ContextWatcher, once installed into a pool,
 * registers pass-through enter and leave handlers that forward each call unchanged.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;

using Beldevo.Ghost;
using Beldevo.Reflection;

namespace Beldevo.Contexting
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DebugContextAttribute : Attribute, IContextActivator
    {
        public void InstallService(ServicePool pool)
        {
        }

        public void Activate(IConstructionCallMessage call, ServicePool pool)
        {
        }
    }


    sealed class ContextWatcher
    {
        public void Install(ServicePool Pool)
        {
            // Both handlers get an empty argument array; the methods ignore service and param.
            Pool.HookEnter(new RunService(this.EnterContext, InterceptLevel.Primitive, new object[0]));
            Pool.HookLeave(new RunService(this.LeaveContext, InterceptLevel.Primitive, new object[0]));
        }

        IMessage EnterContext(object service, object[] param, IMessage msg, IProcChain chain)
        {
            // The catch rethrows with a bare throw, which keeps the original stack trace, so
            // callers see the exception exactly as raised further down.
            try
            {
                return chain.CallNext(msg);
            }
            catch (Exception)
            {
                throw;//由于不知道父级的框架的情况，这里不做任何的处理。
            }

        }


        IMessage LeaveContext(object service, object[] param, IMessage msg, IProcChain chain)
        {
            try
            {
                return chain.CallNext(msg);
            }
            catch (Exception)
            {
                throw;//由于不知道父级的框架的情况，这里不做任何的处理。
            }
        }

    }

}
