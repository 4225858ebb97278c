/*
 * Turns the callback-based resource Register into a blocking Acquire. Each call creates a new
 * SyncAcquire with a fixed priority, registers it, and waits on its own monitor until Acquired
 * stores a hold or the time runs out. It then marks itself dismissed and unregisters, so a hold
 * delivered after that point is released instead of returned. The WaitCallback overloads run the
 * callback with the acquired resource and always release the hold afterwards.
 */
using System.Threading;

namespace Beldevo.Workflow.Resource
{
    /// <summary>
    /// 为控制线程同步提供的辅助
    /// 将异步的Register转化为同步的Acquire
    /// </summary>
    public sealed class SyncAcquire : IAcquire
    {
        private int _prior;
        private bool _dismissed = false;
        private IResHold _hold = null;

        void IAcquire.Compete(ICompeting c)
        {
            c.Compete(this, this._prior, null);
        }

        void IAcquire.Superseded(int priority, object state)
        {
        }

        void IAcquire.Acquired(IResHold res, int priority, object state)
        {
            lock (this) {
                if (!_dismissed) {
                    // Pulsing before the store is fine, because the waiter cannot resume until
                    // this lock is released, and by then _hold is set.
                    Monitor.Pulse(this);
                    this._hold = res;
                    return;
                }
            }

            // An acquisition that arrives after the waiter gave up is released at once.
            res.Release();
        }

        private IResHold Run(IResource res, int t)
        {
            res.Register(this); // Register必须在锁之前，以调整顺序，不然可能死锁，PulseAll可以避免supressed/acquired中的一种

            lock (this) {
                // With t = -1 this waits without limit, and on timeout _hold stays null.
                if (_hold == null) Monitor.Wait(this, t);
                _dismissed = true;
            }

            res.Unregister(this);
            // Returns null when the wait timed out.
            return _hold;
        }

        /// <summary>
        /// Construction is private, so each instance serves exactly one Run.
        /// </summary>
        private SyncAcquire(int prior) { _prior = prior; }

        public static IResHold Acquire(IResource res, int priority, int time)
        {
            var rb = new SyncAcquire(priority);
            return rb.Run(res, time);
        }

        public static IResHold Acquire(IResource res, int time)
        {
            return Acquire(res, int.MaxValue - 64, time);
        }

        public static IResHold Acquire(IResource res)
        {
            return Acquire(res, -1);
        }

        public static bool Acquire(WaitCallback call, IResource res, int priority, int time)
        {
            var inst = Acquire(res, priority, time);
            if (inst == null) return false;
            // call receives inst.Hold, the IResource, not the hold itself. finally releases the
            // hold even if call throws. When acquisition times out, the method returns false and
            // call never runs.
            try { call(inst.Hold); return true; }
            finally { inst.Release(); }
        }

        public static bool Acquire(WaitCallback call, IResource res)
        {
            return Acquire(call, res, -1);
        }

        public static bool Acquire(WaitCallback call, IResource res, int time)
        {
            return Acquire(call, res, int.MaxValue - 64, time);
        }
    }
}
