/*
 * Sits in a .NET Remoting sink chain for one context-bound target and passes every synchronous
 * call to the ServicePool along with the next sink and that target. Asynchronous calls throw.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace Beldevo.Contexting
{
    internal class ObjectSink : IMessageSink
    {
        ServicePool _pool;
        ContextBoundObject _target;
        IMessageSink _next;

        public ObjectSink(IMessageSink next, ServicePool pool, object target)
        {
            _pool = pool;	
            _next = next;
            // The cast throws InvalidCastException if target is not a ContextBoundObject, so
            // construction fails at once.
            _target = (ContextBoundObject)target;
        }

        public ServicePool Pool
        {
            get { return _pool; }
        }

        public IMessage SyncProcessMessage(IMessage msg)
        {
            return _pool.SyncProcessMsg(msg, _next, _target);
        }

        public IMessageSink NextSink
        {
            get { return _next; }
        }
     
        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            throw new Exception("Async service not implemented yet!");
        }
    }

}
