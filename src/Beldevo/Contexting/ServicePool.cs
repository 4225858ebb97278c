/*
 * Per-context service hub for .NET Remoting. It holds three ordered lists of interceptors (enter,
 * message and leave) and runs messages through them with ProcChain. A construction call that
 * arrives before any host exists runs the activator attributes of the activation type. The first
 * object passed to ChainObjectSink becomes the host; it is initialised, its activator attributes
 * install their services, and the Activated handlers fire once. Exclusive starts true and turns
 * false when either set-up step ends. While it is true, hooks change the current list in place;
 * after that, the list SinkChain returns is swapped in under a lock.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Activation;

namespace Beldevo.Contexting
{
    public class ServicePool
    {
        [NonSerialized]
        bool _exlusive = true;
        /// <summary>
        /// True from construction until the first construction call or host set-up finishes; it
        /// decides whether hooks change the lists in place.
        /// </summary>
        public bool Exclusive { get { return _exlusive; } }
        [NonSerialized]
        object _host;
        public object Host
        {
            get
            {
                return _host;
            }
        }
        /// <summary>
        /// Only the first object sets up the host, but every call, including later ones, wraps next
        /// in a new ObjectSink bound to this pool and obj.
        /// </summary>
        public virtual IMessageSink ChainObjectSink(System.MarshalByRefObject obj, IMessageSink next)
        {
            if (_host == null)
            {
                // Exclusive is forced back on while HostReady runs, so the host and its activators
                // insert hooks directly.
                _exlusive = true;
                _host = obj;
                HostReady(obj);
                _exlusive = false;
            }
            return new ObjectSink(next, this, obj);
        }
        System.EventHandler _activated;
        /// <summary>
        /// Order of steps: the host's Initial, then activator attributes install services, then the
        /// Activated handlers, then the host's Activated.
        /// </summary>
        protected virtual void HostReady(object host)
        {
            if (host is IContextHost)
                ((IContextHost)host).Initial(this);
            // Because inherit is true, attributes implementing IContextActivator that are declared
            // on base classes are included.
            object[] objs = host.GetType().GetCustomAttributes(typeof(IContextActivator), true);
            foreach (IContextActivator i in objs)
                i.InstallService(this);
            if (_activated != null)
            {
                _activated(host, null);
                // The handlers run once: the field is cleared after this single invocation, so
                // handlers added later are not called for this host.
                _activated = null;
            }
            if (host is IContextHost)
                ((IContextHost)host).Activated();
        }
        public event System.EventHandler Activated
        {
            // Lock-free add: it repeats the CompareExchange until no other thread has changed
            // _activated between the read and the write of the combined delegate.
            add
            {
                System.EventHandler x = _activated;
                System.EventHandler y, z;
                do
                {
                    y = x;
                    z = (System.EventHandler)System.Delegate.Combine(y, value);
                    x = System.Threading.Interlocked.CompareExchange<System.EventHandler>(
                        ref _activated, z, y);
                } while (x != y);
            }
            remove
            {
                System.EventHandler x = _activated;
                System.EventHandler y, z;
                do
                {
                    y = x;
                    z = (System.EventHandler)System.Delegate.Remove(y, value);
                    x = System.Threading.Interlocked.CompareExchange<System.EventHandler>(
                        ref _activated, z, y);
                } while (x != y);
            }
        }

        protected virtual void ConstructCall(IConstructionCallMessage msg)
        {
            // Runs before the object exists, so each activator attribute on the activation type
            // can act on the construction message.
            object[] objs = msg.ActivationType.GetCustomAttributes(typeof(IContextActivator), true);
            foreach (IContextActivator i in objs)
                i.Activate(msg, this);    
        }
        protected virtual IMessage ProcessMessage(IMessage msg, IMessageSink next)
        {
            var chain = new ProcChain(EnterSinks(), next);
            return chain.CallNext(msg);
        }
        protected virtual IMessage ProcessMessage(IMessage msg, IMessageSink next, System.ContextBoundObject target)
        {
            var chain = new ProcChain(MessageSinks(), next);
            chain.Target = target;
            return chain.CallNext(msg);
        }

        protected virtual IMessage ProcessLeaveMsg(IMessage msg, IMessageSink next)
        {
            var chain = new ProcChain(LeaveSinks(), next);
            return chain.CallNext(msg);
        }

        internal IMessage SyncProcessMsg(IMessage msg, IMessageSink next)
        {
            // Each construction message that arrives while no host is set runs ConstructCall and
            // then ends the exclusive phase.
            if (_host == null)
            {
                var ctor = msg as IConstructionCallMessage;
                if (ctor != null)
                {
                    ConstructCall(ctor);
                    _exlusive = false;
                }
            }
            return ProcessMessage(msg, next);
        }
        internal IMessage SyncProcessMsg(IMessage msg, IMessageSink next, System.ContextBoundObject target)
        {
            return ProcessMessage(msg, next, target);
        }
        internal IMessage SyncProcLeaveMsg(IMessage msg, IMessageSink next)
        {
            return ProcessLeaveMsg(msg, next);
        }
       
        /// <summary>
        /// Thin wrappers that give subclasses access to SinkChain's ordering helpers and comparers.
        /// </summary>
        protected static List<IInterceptor> InsertSink(IInterceptor instance, List<IInterceptor> list, SinkChain.CompareLevel compare)
        {
            return SinkChain.InsertSink(instance, list, compare);
        }
        protected static bool DirectInsertSink(IInterceptor instance, List<IInterceptor> list, SinkChain.CompareLevel compare)
        {
            return SinkChain.DirectInsertSink(instance, list, compare);
        }
        protected static List<IInterceptor> RemoveSink(IInterceptor instance, List<IInterceptor> list)
        {
            return SinkChain.RemoveSink(instance, list);
        }

        protected static SinkChain.CompareLevel EnterComparer { get { return SinkChain.EnterComparer; } }

        protected static SinkChain.CompareLevel LeaveComparer { get { return SinkChain.LeaveComparer; } }

        [NonSerialized]
        List<IInterceptor> _enterSink = new List<IInterceptor>();
        protected List<IInterceptor> EnterSinks()
        {
            // The field is read under the lock because the non-exclusive Hook and Unhook methods
            // swap it under the same lock.
            lock (this)
                return _enterSink;
        }
        public bool HookEnter(IInterceptor instance)
        {
            // During the exclusive phase the list is changed in place without locking.
            if (Exclusive)
                return DirectInsertSink(instance, _enterSink, EnterComparer);
            lock (this)
            {
                // A non-null result replaces the field. Null means the interceptor was not
                // inserted, and the method returns false.
                var list = InsertSink(instance, _enterSink, EnterComparer);
                if (list != null)
                {
                    _enterSink = list;
                    return true;
                }
                return false;
            }
        }
        public void UnhookEnter(IInterceptor instance)
        {
            if (Exclusive)
            {
                // In the exclusive phase List.Remove works in place. Otherwise RemoveSink's result
                // replaces the field when it is not null.
                _enterSink.Remove(instance);
                return;
            }
            lock (this)
            {
                var list = RemoveSink(instance, _enterSink);
                if (list != null)
                {
                    _enterSink = list;
                }
            }
        }
        [NonSerialized]
        List<IInterceptor> _msgSink = new List<IInterceptor>();
        protected List<IInterceptor> MessageSinks()
        {
            lock (this)
                return _msgSink;
        }
        public bool HookMessage(IInterceptor instance)
        {
            // Message interceptors are ordered with the enter comparer.
            if (Exclusive)
                return DirectInsertSink(instance, _msgSink, EnterComparer);
            lock (this)
            {
                var list = InsertSink(instance, _msgSink, EnterComparer);
                if (list != null)
                {
                    _msgSink = list;
                    return true;
                }
                return false;
            }
        }
        public void UnhookMessage(IInterceptor instance)
        {
            // Unlike UnhookEnter, this always takes the lock and uses RemoveSink, even in the
            // exclusive phase.
            lock (this)
            {
                var list = RemoveSink(instance, _msgSink);
                if (list != null)
                {
                    _msgSink = list;
                }
            }
        }
        [NonSerialized]
        List<IInterceptor> _leaveSink = new List<IInterceptor>();
        protected List<IInterceptor> LeaveSinks()
        {
            lock (this)
                return _leaveSink;
        }
        public bool HookLeave(IInterceptor instance)
        {
            if (Exclusive)
                return DirectInsertSink(instance, _leaveSink, LeaveComparer);
            lock (this)
            {
                var list = InsertSink(instance, _leaveSink, LeaveComparer);
                if (list != null)
                {
                    _leaveSink = list;
                    return true;
                }
                return false;
            }
        }
        public void UnhookLeave(IInterceptor instance)
        {
            lock (this)
            {
                var list = RemoveSink(instance, _leaveSink);
                if (list != null)
                {
                    _leaveSink = list;
                }
            }
        }
    }
}
