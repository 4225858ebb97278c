/*
 * Wraps event handlers so they can remove themselves. The Auto overloads put the handler in a
 * small closure object, and its OnEvent is what gets subscribed. On each event, that OnEvent is
 * passed to a callback, which can use it to unsubscribe the wrapper. The Weak overloads hold the
 * handler's target only through a WeakReference and rebuild the delegate on every event. Once the
 * target has been collected, the wrapper stops calling it and hands itself to the defuse callback
 * instead.
 */
using System;
using System.Reflection;

namespace Beldevo.Reflection
{
    public static class AutoEvent
    {
        /// <summary>
        /// Runs the handler first, then gives defuse the event args and this wrapper so defuse can
        /// decide whether to detach.
        /// </summary>
        private class DefuseWrapper<T>
            where T : EventArgs
        {
            public EventHandler<T> _call;
            public Action<T, EventHandler<T>> _defuse;

            public void OnEvent(object src, T args)
            {
                _call(src, args);
                // OnEvent here is a new delegate over the same target and method as the one Auto
                // returned. Delegates with equal target and method compare equal, so passing this
                // to -= removes the subscribed wrapper.
                _defuse(args, OnEvent);
            }
        }

        private class DefuseWrapper
        {
            public EventHandler _call;
            public Action<EventArgs, EventHandler> _defuse;

            public void OnEvent(object src, EventArgs args)
            {
                _call(src, args);
                _defuse(args, OnEvent);
            }
        }

        /// <summary>
        /// Here the call itself receives the wrapper as its third argument, so one callback can
        /// both handle the event and unsubscribe.
        /// </summary>
        private class DefuseWrapper2<T>
            where T : EventArgs
        {
            public Action<object, T, EventHandler<T>> _call;

            public void OnEvent(object src, T args)
            {
                _call(src, args, OnEvent);
            }
        }

        private class DefuseWrapper2
        {
            public Action<object, EventArgs, EventHandler> _call;

            public void OnEvent(object src, EventArgs args)
            {
                _call(src, args, OnEvent);
            }
        }

        public static EventHandler<T> Auto<T>(this EventHandler<T> handler, Action<T, EventHandler<T>> defuse)
            where T : EventArgs
        {
            DefuseWrapper<T> closure = new DefuseWrapper<T>();
            closure._call = handler;
            closure._defuse = defuse;
            return closure.OnEvent;
        }

        public static EventHandler Auto(this EventHandler handler, Action<EventArgs, EventHandler> defuse)
        {
            DefuseWrapper closure = new DefuseWrapper();
            closure._call = handler;
            closure._defuse = defuse;
            return closure.OnEvent;
        }

        public static EventHandler<T> Auto<T>(Action<object, T, EventHandler<T>> call)
            where T : EventArgs
        {
            DefuseWrapper2<T> closure = new DefuseWrapper2<T>();
            closure._call = call;
            return closure.OnEvent;
        }

        public static EventHandler Auto(Action<object, EventArgs, EventHandler> call)
        {
            DefuseWrapper2 closure = new DefuseWrapper2();
            closure._call = call;
            return closure.OnEvent;
        }

        private class WeakEvent<T>
            where T : EventArgs
        {
            /// <summary>
            /// Null when the wrapped handler is static; the delegate is then rebuilt with a null
            /// target on every call.
            /// </summary>
            public WeakReference _call;
            public MethodInfo _method;
            public Action<EventHandler<T>> _defuse;

            public void OnEvent(object src, T args)
            {
                // Reading Target once into a local keeps the object alive between the null check
                // and the call. Reading it twice could see the object collected in between.
                object target = _call == null ? null : _call.Target;

                if (_call != null && target == null)
                {
                    if (_defuse != null)
                    {
                        _defuse(OnEvent);
                    }
                    return;
                }
                // Building the delegate per call means no strong reference to the target is held
                // between events.
                EventHandler<T> call = (EventHandler<T>)Delegate.CreateDelegate(typeof(EventHandler<T>), target, _method);
                call(src, args);
            }
        }

        private class WeakEvent
        {
            public WeakReference _call;
            public MethodInfo _method;
            public Action<EventHandler> _defuse;

            public void OnEvent(object src, EventArgs args)
            {
                object target = _call == null ? null : _call.Target;

                if (_call != null && target == null)
                {
                    if (_defuse != null)
                    {
                        _defuse(OnEvent);
                    }
                    return;
                }

                EventHandler call = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), target, _method);
                call(src, args);
            }
        }

        public static EventHandler<T> Weak<T>(this EventHandler<T> handler, Action<EventHandler<T>> defuse)
            where T : EventArgs
        {
            WeakEvent<T> closure = new WeakEvent<T>();
            // Only the target is held weakly. The returned wrapper is held strongly by whatever
            // event it is subscribed to.
            closure._call = handler.Target == null ? null : new WeakReference(handler.Target);
            closure._method = handler.Method;
            closure._defuse = defuse;
            return closure.OnEvent;
        }

        public static EventHandler Weak(this EventHandler handler, Action<EventHandler> defuse)
        {
            WeakEvent closure = new WeakEvent();
            closure._call = handler.Target == null ? null : new WeakReference(handler.Target);
            closure._method = handler.Method;
            closure._defuse = defuse;
            return closure.OnEvent;
        }
    }
}
