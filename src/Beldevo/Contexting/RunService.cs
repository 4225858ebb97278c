/*
 * Wraps a callback and its fixed arguments as an interceptor with a level, so it can sit in an
 * interceptor chain walked through IProcChain. Three callback shapes are accepted. A pure callback
 * gets the chain and decides itself whether to call the next link. A service callback runs before
 * the rest of the chain. A post callback receives the reply from the rest of the chain. The last
 * two are adapted into the pure shape by small serializable wrapper objects, so Process has a
 * single call path.
 */
using System;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting.Messaging;

namespace Beldevo.Contexting
{
    [Serializable]
    public sealed class RunService: IInterceptor
    {
        private InterceptLevel _level;
        private PureSvcCallback _call;
        private object[] _param;
        public InterceptLevel Level
        {
            get { return _level; }
        }

        /// <summary>
        /// Passes this instance, the stored arguments, the message and the chain; whatever the
        /// callback returns becomes the reply for the link further up the chain.
        /// </summary>
        public IMessage Process(IMessage msg, IProcChain chain)
        {
            return _call.Invoke(this, _param, msg, chain);
        }
                
        public RunService(ServiceCallback call, InterceptLevel level, params object[] param)
            : this(ServiceDelegate.Instance(call), level, param)
        {
        }

        /// <summary>
        /// Overloads without a level default to InterceptLevel.Interceptor.
        /// </summary>
        public RunService(ServiceCallback call, params object[] param)
            : this(call, InterceptLevel.Interceptor, param)
        {
        }

        public RunService(PostSvcCallback call, InterceptLevel level, params object[] param)
            : this(PostSvcDelegate.Instance(call), level, param)
        {
        }

        public RunService(PostSvcCallback call, params object[] param)
            : this(call, InterceptLevel.Interceptor, param)
        {
        }

        public RunService(PureSvcCallback call, InterceptLevel level, params object[] param)
        {
            _call     = call;
            _level    = level;
            _param    = param;
        }

        public RunService(PureSvcCallback call, params object[] param)
            : this(call, InterceptLevel.Interceptor, param)
        {
        }
    }

    [Serializable]
    internal sealed class PostSvcDelegate
    {
        private PostSvcCallback _call;

        /// <summary>
        /// Runs the rest of the chain first and hands its reply to the stored callback; the
        /// callback's return value replaces that reply.
        /// </summary>
        private IMessage DelegateCallback(IInterceptor service, object[] param, IMessage msg, IProcChain chain)
        {
            return _call.Invoke(service, param, msg, chain.CallNext(msg));
        }

        private PostSvcDelegate(PostSvcCallback call)
        {
            _call = call;
        }

        /// <summary>
        /// The wrapper object stays alive as the target of the delegate returned here.
        /// </summary>
        internal static PureSvcCallback Instance(PostSvcCallback call)
        {
            return new PureSvcCallback(new PostSvcDelegate(call).DelegateCallback);
        }
    }

    [Serializable]
    internal sealed class ServiceDelegate
    {
        private ServiceCallback _call;

        /// <summary>
        /// The stored callback sees only the incoming message; nothing it returns is used, and the
        /// reply always comes from the rest of the chain.
        /// </summary>
        private IMessage DelegateCallback(IInterceptor service, object[] param, IMessage msg, IProcChain chain)
        {

            _call.Invoke(service, param, msg);
            return chain.CallNext(msg);
        }

        private ServiceDelegate(ServiceCallback call)
        {
            _call     = call;
        }

        internal static PureSvcCallback Instance(ServiceCallback call)
        {
            return new PureSvcCallback(new ServiceDelegate(call).DelegateCallback);
        }
    }
}
