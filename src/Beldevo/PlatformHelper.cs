/*
 * Provides static shortcuts to the process-wide Platform.Host and its entry and persistence
 * services, and runs work under the platform's context. Callbacks for threads, the thread pool and
 * events are wrapped so that each invocation calls the EnterPlatform's Enter, runs the callback,
 * and hands the returned snapshot back to Leave in a finally block. That restores the previous
 * context even when the callback throws. The NoPersistRun overloads use the same bracket in
 * reverse: they leave the persistence lock for the duration of the call and re-enter it afterwards
 * with the saved state.
 */
using System;
using System.Threading;
using Beldevo.PlatformServices;


namespace Beldevo
{
    /// <summary>
    ///     访问当前进程的（全局）唯一平台对象的属性。
    /// </summary>

    public static class PlatformHelper
    {
        /// <summary>
        ///     获取平台对象。
        /// </summary>
        public static Platform Host
        {
            get
            {
                // Read on every access, so members that take no explicit platform use whichever
                // platform is current at the time of the call.
                return Platform.Host;
            }
        }           
        
        /// <summary>
        ///     <see cref="Platform.Entry"/>
        /// </summary>
        public static EnterPlatform Entry
        {
            get
            {
                return Host.Entry;
            }
        }
        
        
        /// <summary>
        ///     <see cref="Platform.Persist"/>
        /// </summary>
        public static IPersistLock Persist
        {
            get
            {
                // Each access re-reads Host.Persist, so the NoPersistRun methods read it once for
                // Leave and again for Enter.
                return Host.Persist;
            }
        }


        #region wrap call-back
        
            /// <summary>
            ///     包装线程回调函数，以携带本次进程的上下文。
            /// </summary>
            /// <param name="host"></param>
            /// <param name="call"></param>
            /// <returns></returns>
            public static WaitCallback WrapCall(Platform host, WaitCallback call)
            {
                return WaitCallWrapper.Wrap(host, call);
            }

            /// <summary>
            ///     包装线程回调函数，以携带本次进程的上下文。
            /// </summary>
            /// <param name="call"></param>
            /// <returns></returns>
            public static WaitCallback WrapCall(WaitCallback call)
            {
                // Host is read when wrapping, so the wrapper keeps that platform's context even if
                // it runs after Host has changed.
                return WrapCall(Host, call);
            }
                        
            /// <summary>
            ///     <see cref="WaitCallWrapper"/>
            /// </summary>
            private sealed class WaitCallWrapper
            {
                /// <summary>
                ///     进程的上下文。
                /// </summary>
                private EnterPlatform _ctx;
                

                /// <summary>
                ///     原始的线程回调函数。
                /// </summary>
                private WaitCallback _call;

                /// <summary>
                ///     线程回调函数委托。
                /// </summary>
                /// <param name="state"></param>
                private void Callback(object state)
                {
                    // Enter returns a snapshot of the context it replaced. The snapshot must go
                    // back to the same EnterPlatform's Leave, which the finally block does even if
                    // _call throws.
                    object[] snap = _ctx.Enter();                    
                    try
                    {
                        _call(state);
                    }
                    finally
                    {
                        _ctx.Leave(snap);
                    }
                }

                /// <summary>
                ///     转化为线程回调函数。
                /// </summary>
                /// <param name="call"></param>
                /// <returns></returns>
                public static WaitCallback Wrap(Platform host, WaitCallback call)
                {
                    WaitCallWrapper wrap = new WaitCallWrapper();

                    // Entry is captured when Wrap runs, not when the callback fires, so every
                    // invocation enters the same context object.
                    wrap._ctx = host.Entry;
                    wrap._call = call;

                    // Each wrapper holds its own context and callback, so wrapping the same
                    // callback twice yields two independent delegates.
                    return new WaitCallback(wrap.Callback);
                }
            }


            /// <summary>
            ///     包装事件的回调函数，以携带本次进程的上下文。
            /// </summary>
            /// <param name="host"></param>
            /// <param name="del"></param>
            /// <returns></returns>
            public static EventHandler<T> WrapCall<T>(EventHandler<T> del) where T: EventArgs
            {
                return WrapCall<T>(Host, del);
            }
            /// <summary>
            ///     <see cref="WrapCall"/>
            /// </summary>
            /// <param name="host"></param>
            /// <param name="del"></param>
            /// <returns></returns>
            public static EventHandler<T> WrapCall<T>(Platform host, EventHandler<T> del) where T: EventArgs
            {
                // The entry context is captured once here and reused by every invocation of the
                // returned handler, the same way WaitCallWrapper does it.
                var ctx = host.Entry;

                // The returned handler is a new delegate, so passing del to an event's remove
                // accessor will not detach it. The wrapped instance must be kept and used for
                // removal.
                return (sender, args) =>
                {
                    object[] snap = ctx.Enter();

                    try
                    {
                        del(sender, args);
                    }
                    finally
                    {
                        ctx.Leave(snap);
                    }
                };
            }

        #endregion


        #region thread operation


            /// <summary>
            ///     以携带本次进程的上下文的方式立即启动一个线程执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static Thread StartThreadEx
            (
                Platform host, 
                WaitCallback call, 
                params object[] state
            )
            {
                // The params array is passed as a single state object, so the callback receives
                // the object[] itself. Example: StartThreadEx(cb, 1, "a") calls cb with new
                // object[] { 1, "a" }, and with no extra arguments cb receives an empty array.
                return StartThread(host, call, state);
            }
            /// <summary>
            ///     <see cref="StartThreadEx"/>
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static Thread StartThreadEx
            (
                WaitCallback call, 
                params object[] state
            )
            {
                return StartThreadEx(Host, call, state);
            }

            /// <summary>
            ///     以携带本次进程的上下文的方式立即启动一个线程执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static Thread StartThread(Platform host, WaitCallback call, object state)
            {
                // Creates and starts the thread in one step; CreateThread on its own returns the
                // thread unstarted.
                Thread thread = CreateThread(host, call);

                // Thread.Start(object) passes state to the parameterized delegate that
                // CreateThread built.
                thread.Start(state);

                return thread;
            }
            /// <summary>
            ///     以携带本次进程的上下文的方式立即启动一个线程执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static Thread StartThread(WaitCallback call, object state)
            {
                return StartThread(Host, call, state);
            }

            /// <summary>
            ///     创建一个线程。线程在调用<c>Start(object)</c>开始执行回调函数。
            ///     线程执行回调函数时，将携带当前进程的上下文。
            /// </summary>
            /// <param name="call"></param>
            /// <returns></returns>
            public static Thread CreateThread(WaitCallback call)
            {
                return CreateThread(Host, call);
            }
            /// <summary>
            ///     <see cref="CreateThread(WaitCallback)"/>
            ///     <seealso cref="Thread.Start(object)"/>
            /// </summary>
            /// <param name="call"></param>
            /// <returns></returns>
            public static Thread CreateThread(Platform host, WaitCallback call)
            {
                // Unlike WrapCall, the wrapper is built inside the lambda, so host.Entry is read
                // on the new thread when it starts, not when the Thread object is created. The
                // thread keeps default settings, which makes it a foreground thread that keeps the
                // process alive until the callback returns.
                return new Thread
                (
                    // lambda expression
                    state =>
                    {
                        WrapCall(host, call)(state);
                    }
                );
            }

        #endregion


        #region pool operation        

            /// <summary>
            ///     将一个携带本进程上下文的线程回调函数推送到线程池，
            ///     由线程池适时的执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <returns></returns>
            public static bool QueueWorkItem(WaitCallback call)
            {
                // The one-argument QueueUserWorkItem passes null as state, so call receives null.
                // The returned bool is the pool's answer on whether the item was queued.
                return ThreadPool.QueueUserWorkItem(WrapCall(call));
            }

            /// <summary>
            ///     将一个携带本进程上下文的线程回调函数推送到线程池，
            ///     由线程池适时的执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static bool QueueWorkItem(WaitCallback call, object state)
            {
                // Platform.Host is read here at queuing time, not when the pool runs the item.
                return ThreadPool.QueueUserWorkItem(WrapCall(call), state);
            }




            /// <summary>
            ///     将一个携带本进程上下文的线程回调函数推送到线程池，
            ///     由线程池适时的执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <returns></returns>
            public static bool QueueWorkItem(Platform host, WaitCallback call)
            {
                // Works like the Host overloads but takes an explicit platform, whose Entry is
                // captured at queuing time.
                return ThreadPool.QueueUserWorkItem(WrapCall(host, call));
            }

            /// <summary>
            ///     将一个携带本进程上下文的线程回调函数推送到线程池，
            ///     由线程池适时的执行回调函数。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="state"></param>
            /// <returns></returns>
            public static bool QueueWorkItem(Platform host, WaitCallback call, object state)
            {
                return ThreadPool.QueueUserWorkItem(WrapCall(host, call), state);
            }
            

            /// <summary>
            ///     以没有持久化的方式运行<c>WaitCallback</c>。
            /// </summary>
            /// <param name="call"></param>
            /// <param name="param"></param>
            public static void NoPersistRun(WaitCallback call, object param)
            {
                // Leave returns the state needed to resume. Keeping it in a local lets the finally
                // block hand exactly that value back to Enter, even if call throws.
                object state = Persist.Leave();

                try
                {
                    call(param);
                }
                finally
                {
                    Persist.Enter(state);
                }
            }

            /// <summary>
            ///     以没有持久化的方式运行<c>Func</c>。
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="call"></param>
            /// <returns></returns>
            public static T NoPersistRun<T>(Func<T> call)
            {
                object state = Persist.Leave();

                try
                {
                    // The result reaches the caller only after the finally block has re-entered
                    // the persistence lock.
                    return call();
                }
                finally
                {
                    Persist.Enter(state);
                }
            }

            /// <summary>
            ///     以没有持久化的方式运行<c>Func&lt;P, T&gt;</c>。
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="call"></param>
            /// <returns></returns>
            public static T NoPersistRun<P, T>(Func<P, T> call, P p)
            {
                object state = Persist.Leave();

                try
                {
                    // p is passed straight through, which lets callers avoid allocating a closure.
                    return call(p);
                }
                finally
                {
                    Persist.Enter(state);
                }
            }
        
        #endregion


        #region persist cross platform
        
            public static object LeavePersist()
            {
                // Forwards to the static Platform.LeavePersist. The object it returns is the value
                // to pass to EnterPersist, following the same Leave/Enter pairing as NoPersistRun.
                return Platform.LeavePersist();
            }

            public static void EnterPersist(object state)
            {
                Platform.EnterPersist(state);
            }

        #endregion
    }
}
