/*
 * Context attribute that places a class in its own context carrying a ServicePool and hooks that
 * pool into the remoting sink chains. When the server context sink is requested, a pool of
 * PoolType is created and stored. The object sink and the client context sink then reuse that same
 * pool, so they rely on the server sink having been built first.
 */
using System;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;


namespace Beldevo.Contexting
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceContextAttribute: ContextAttribute, IContributeClientContextSink, IContributeObjectSink, IContributeServerContextSink
    {
        public const string  KeyName = "ServiceContext";

        // IContextProperty
        public override bool
        IsNewContextOK(Context ctx)
        {
            // A new context is accepted only if it carries a property under KeyName.
            return ctx.GetProperty(KeyName) != null;
        }

        public override bool
        IsContextOK(Context ctx, IConstructionCallMessage msg)
        {
            // Always false, so each activation asks for a new context instead of joining the
            // caller's context.
            return false;
        }

        // attribute filed
        public Type
        PoolType {
            get {
                return _poolType;
            }
            set {
                _poolType = value;
            }
        }


        public ServiceContextAttribute()
            : base(KeyName)
        {
        }

        public ServiceContextAttribute(Type poolType)
            : this()
        {
            _poolType = poolType;
        }
        
        public ServicePool Pool
        {
            get { return _pool; }
        }

        public IMessageSink GetObjectSink(MarshalByRefObject obj, IMessageSink nextSink)
        {
            return Pool.ChainObjectSink(obj, nextSink);
        }

        public IMessageSink GetServerContextSink(IMessageSink nextSink)
        {
            // Activator.CreateInstance needs PoolType to have a public parameterless constructor
            // and to be a ServicePool, or the cast throws; each call replaces the stored pool.
            _pool = (ServicePool)Activator.CreateInstance(PoolType);
            return new ServerSink(nextSink, _pool);
        }

        public IMessageSink GetClientContextSink(IMessageSink nextSink)
        {
            return new LeaveSink(nextSink, Pool);
        }
                
        private ServicePool _pool;
        private Type        _poolType = typeof(ServicePool);
    }
}
