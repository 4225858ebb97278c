/*
 * Runs a callback once after a delay, using a non-repeating System.Timers.Timer. Each CallOnce
 * overload converts its delay to milliseconds as a double and reaches CallOnceEx. CallOnceEx
 * builds a OnceTimer, starts it, and returns it as an IDisposable that stops the pending call. A
 * GCHandle keeps the OnceTimer reachable until it fires or is disposed, and firing disposes it
 * before the callback runs.
 */
using System;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;


namespace Beldevo.Threading
{
    public sealed class TimerHelper
    {
        public TimerHelper()
        {
            // nothing
        }


        public static IDisposable CallOnce(WaitCallback call, int dueTime)
        {
            return CallOnce(call, null, dueTime);
        }
        public static IDisposable CallOnce(WaitCallback call, TimeSpan dueTime)
        {
            return CallOnce(call, null, dueTime);
        }
        public static IDisposable CallOnce(WaitCallback call, double dueTime)
        {
            return CallOnce(call, null, dueTime);
        }

        public static IDisposable CallOnce(WaitCallback call, object state, int dueTime)
        {
            // The int is widened to double milliseconds; for example, 500 becomes 500.0.
            return CallOnce(call, state, (double)dueTime);
        }        
        public static IDisposable CallOnce
        (        
            WaitCallback call,        
            object state,        
            double dueTime)
        {
            return CallOnceEx(call, state, dueTime);
        }        
        public static IDisposable CallOnce(WaitCallback call, object state, TimeSpan dueTime)
        {
            // TotalMilliseconds keeps fractions, so TimeSpan.FromSeconds(1.5) becomes 1500.0.
            return CallOnceEx(call, state, dueTime.TotalMilliseconds);
        }

        public static IDisposable CallOnceEx(WaitCallback call, object state, double dueTime)
        {
            OnceTimer wrap = new OnceTimer(call, state);

            wrap.Setup(dueTime);

            return wrap;
        }


        private class OnceTimer : IDisposable
        {
            public OnceTimer(WaitCallback call, object state)
            {                
                _call = call;
                _state = state;                
            }

            private WaitCallback _call;
            private object _state;

            /// <summary>
            /// Set to null on disposal; Dispose uses that null to tell it has already run.
            /// </summary>
            private System.Timers.Timer _timer;

            /// <summary>
            /// Allocated in Setup so the OnceTimer, and through it the timer, stay reachable while
            /// nothing else references them. Dispose frees the handle once, alongside closing the
            /// timer.
            /// </summary>
            private GCHandle _handle;
            

            public System.Timers.Timer Timer
            {
                get
                {
                    return _timer;
                }
            }


            /// <summary>
            ///     Timer_Elapsed 的委托实现。
            /// </summary>
            private void Timer_Elapsed(object sender, ElapsedEventArgs e)
            {
                // Disposing first releases the timer and handle before the callback runs. Even a
                // callback that throws or runs long leaves nothing allocated, and a later Dispose
                // from the caller does nothing. Elapsed runs on a thread-pool thread.
                this.Dispose();

                _call(_state);
            }
            

            public void Setup(double dueTime)
            {
                // System.Timers.Timer throws ArgumentException for an interval that is not greater
                // than zero or that exceeds Int32.MaxValue, so a dueTime of 0 fails here.
                _timer = new System.Timers.Timer(dueTime);
                // With AutoReset set to false, Elapsed fires only once.
                _timer.AutoReset = false;
                _timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                _timer.Start();
                _handle = GCHandle.Alloc(this);
            }


            /// <summary>
            ///     释放当前对象的状态和方法。
            /// </summary>
            public void Dispose()
            {
                // The lock and the null check make Dispose idempotent, so an Elapsed call racing a
                // caller's Dispose cannot close the timer or free the handle twice.
                lock(this)
                {
                    if (_timer != null)
                    {
                        _timer.Close();
                        _timer = null;
                        _handle.Free();
                    }
                }
            }
        }
    }

}
