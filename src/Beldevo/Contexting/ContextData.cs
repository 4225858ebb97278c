/*
 * Publishes a context's ServicePool in the logical call context while a call runs inside that
 * context. Install hooks the object itself as an entry interceptor and a LeaveCall as an exit
 * interceptor. Entering sets the named slot to the pool and frees it afterwards. A call leaving
 * the context frees the slot for its duration and sets it again on return, so code reached through
 * that outgoing call does not see this pool through Instance.
 */
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;


namespace Beldevo.Contexting
{
    public class ContextData : IInterceptor
    {
        public const string SlotName = "ContextData.ServicePool";

        private ServicePool _pool;

        public ServicePool Pool 
        { 
            get{ return _pool; }
        }

        /// <summary>
        /// Pool is null until Install assigns it, so Install must run before any call is
        /// intercepted.
        /// </summary>
        public void Install(ServicePool pool)
        {
            _pool = pool;
            pool.HookEnter(this);
            pool.HookLeave(new LeaveCall(this));
        }

        InterceptLevel IInterceptor.Level
        {
            get { return InterceptLevel.Primitive; }
        }

        IMessage IInterceptor.Process(IMessage msg, IProcChain chain)
        {
            return EnterContext(msg, chain);
        }

        internal IMessage EnterContext(IMessage msg, IProcChain chain)
        {
            CallContext.SetData(SlotName, Pool);
            try
            {
                return chain.CallNext(msg);
            }
            finally
            {
                // Done in finally so the slot is cleared even when the call throws.
                CallContext.FreeNamedDataSlot(SlotName);
            }
        }

        internal IMessage LeaveContext(IMessage msg, IProcChain chain)
        {
            CallContext.FreeNamedDataSlot(SlotName);
            try
            {
                return chain.CallNext(msg);
            }
            finally
            {
                // Done in finally, so the pool is visible again once control returns into the
                // context, even after an exception.
                CallContext.SetData(SlotName, Pool);
            }
        }

        public static ServicePool Instance 
        { 
            get 
            {
                // CallContext.GetData returns null when nothing has set the slot on this logical
                // call.
                return (ServicePool)CallContext.GetData(SlotName); 
            } 
        }

        /// <summary>
        /// A separate object lets the pool hold distinct enter and leave interceptors that share
        /// one ContextData.
        /// </summary>
        sealed class LeaveCall : IInterceptor
        {
            ContextData _outer;
            public LeaveCall(ContextData outer)
            {
                _outer = outer;
            }

            #region IInterceptor 成员

            public InterceptLevel Level
            {
                get { return InterceptLevel.Primitive; }
            }

            public IMessage Process(IMessage msg, IProcChain chain)
            {
                return _outer.LeaveContext(msg, chain);
            }
            #endregion
        }
    }
}
