/*
 * Gives the resource interfaces convenience entry points: typed views of instances, blocking
 * acquisition through SyncAcquire, one-shot callback registration and waiting on a shared
 * resource. The blocking overloads default to priority int.MaxValue - 64 and time -1, and
 * Monitor.Wait treats -1 as no timeout. WaitFor turns the callback form of IResShared.Register
 * into a blocking call with a timeout. It uses a lock object and a Dismissed flag, so a hold that
 * arrives after the waiter has given up is released instead of lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Beldevo.Workflow.Resource
{
    public static class ResourceExtension
    {
        public static IEnumerable<T> InstAs<T>(this IResCluster obj)
        {
            return obj.Items.Cast<T>();
        }

        public static bool Reload(this IResInst res)
        {
            res.Unload();
            // Unload always runs first, and the result is whatever Load reports.
            return res.Load();
        }

        public static T InstAs<T>(this IResHold res)
        {
            return (T)res.Instance;
        }

        public static T InstAs<T>(this IResource res)
        {
            return (T)res.Instance;
        }

        public static T InstAs<T>(this IResInst inst)
        {
            return inst.Resource.InstAs<T>();
        }

        public static IResHold FakeHold(this IResource res)
        {
            return ResHold.Fake(res);
        }

        public static IResHold Acquire(this IResource res, int priority, int time)
        {
            return SyncAcquire.Acquire(res, priority, time);
        }

        public static IResHold Acquire(this IResource res, int time)
        {
            return Acquire(res, int.MaxValue - 64, time);
        }

        public static IResHold Acquire(this IResource res)
        {
            // A time of -1 waits without limit.
            return Acquire(res, -1);
        }

        public static bool Acquire(this IResource res, int priority, WaitCallback call, int time)
        {
            return SyncAcquire.Acquire(call, res, priority, time);
        }

        public static bool Acquire(this IResource res, WaitCallback call)
        {
            return Acquire(res, call, -1);
        }

        public static bool Acquire(this IResource res, WaitCallback call, int time)
        {
            return SyncAcquire.Acquire(call, res, time);
        }

        /// <summary>
        /// A one-shot acquirer that bids with Priority until it wins, then unregisters itself and
        /// runs Call once.
        /// </summary>
        class AcquireCall : IAcquire
        {
            public Action<IResHold> Call { get; set; }
            public int Priority { get; set; }
            void CallOnce(IResHold res)
            {
                var call = Call;
                if (call != null) {
                    Call = null;
                    // Clearing Call makes any later CallOnce do nothing, and int.MinValue makes
                    // any later Compete bid as low as possible.
                    Priority = int.MinValue;
                    call(res);
                }
            }

            public void Compete(ICompeting c)
            {
                c.Compete(this, Priority, null);
            }

            public void Superseded(int priority, object state) { }

            public void Acquired(IResHold res, int priority, object state)
            {
                // Unregisters from the resource the hold came from before running the callback.
                res.Hold.Unregister(this);
                CallOnce(res);
            }
        }

        public static void Register(this IResource res, int priority, Action<IResHold> call)
        {
            res.Register(new AcquireCall { Call = call, Priority = priority });
        }

        public static void RegAsync(this IResShared obj, Action<IResHold> call)
        {
            // Adapts the typed callback to WaitCallback by casting the state back to IResHold.
            RegAsync(obj, (object state) => call((IResHold)state));
        }

        public static void RegAsync(this IResShared obj, WaitCallback call)
        {
            // The callback runs on a thread-pool thread with the hold as its state, so the
            // resource's own callback returns at once.
            obj.Register((res) => ThreadPool.QueueUserWorkItem(call, res));
        }

        class Sync
        {
            public IResHold Hold { get; set; }
            public bool Dismissed { get; set; }
        }

        /// <summary>
        /// Returns null when the timeout passes before a hold arrives.
        /// </summary>
        public static IResHold WaitFor(this IResShared obj, int timeout)
        {
            var sync = new Sync();
            obj.Register((res) =>
            {
                // If the waiter has already given up, Dismissed is set, and the hold is released
                // outside the lock instead of being stored.
                lock (sync) {
                    if (!sync.Dismissed) {
                        sync.Hold = res;
                        Monitor.Pulse(sync);
                        return;
                    }
                }
                res.Release();
            });

            lock (sync) {
                // The check runs under the lock, so a hold delivered before the wait began is not
                // missed. Dismissed is set before the lock is left, so a later delivery sees it.
                if (sync.Hold == null) Monitor.Wait(sync, timeout);
                sync.Dismissed = true;
            }
            return sync.Hold;
        }

        public static IResHold WaitFor(this IResShared obj)
        {
            return WaitFor(obj, -1);
        }
    }
}
