/*
 * Defines message interception: each interceptor reports a level and processes a remoting message,
 * continuing through an IProcChain. The chain exposes the target object and type, the call to the
 * next step, and the method a message binds to. The serializable callback delegates carry an
 * interceptor, parameters and messages.
 */
#region Using directives

using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

#endregion

namespace Beldevo.Contexting
{
    // 拦截器类型, 绑定到一个 Stack. 该值要求有良好的顺序，Service 层的花费是比拦
    // 截器低一些的, 但 Service 的功能却比拦截器强很多.
    [Serializable]
    public enum InterceptLevel
    {
        Primitive           = 00,
        Service             = 16,
        Persist             = 32,
        Interceptor         = 120
    }

    // Cross domain behavior
    [Serializable]
    public delegate void ServiceCallback(IInterceptor service, object[] param, object msg);

    // Cross domain behavior
    [Serializable]
    public delegate IMessage PostSvcCallback(IInterceptor service, object[] param,
        IMessage msg, IMessage ret);

    // Cross domain behavior
    [Serializable]
    public delegate IMessage PureSvcCallback(IInterceptor service, object[] param,
        IMessage msg, IProcChain chain);

    public interface IInterceptor
    {
        /// <summary>
        /// LoadingService reports Service here and uses BindMethod to test the called method for
        /// PersistIrrelevant before it calls CallNext.
        /// </summary>
        InterceptLevel Level { get; }

        // 必须要调用 chain.CallNext() 才会继续调用下一个, 跳过该方法的调用者不受支持
        IMessage Process(IMessage msg, IProcChain chain);
    }

    public interface IProcChain
    {
        ContextBoundObject  Target { get; }
        Type TargetType { get; }

        // 继续调用 IMessage
        IMessage CallNext (IMessage msg);

        // 绑定方法
        MethodInfo BindMethod(IMessage msg);
    }
}
