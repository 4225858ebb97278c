/*
 * Holds work items in a list guarded by the list's SyncRoot and, while initiated, periodically
 * removes completed items that have expired. Initiate clears the inactive flag and queues TimedGC;
 * TimedGC runs Cleanup through the proxy and then reschedules itself after GCInterval
 * milliseconds. Shutdown sets the flag, so the next TimedGC runs one last cleanup and stops
 * rescheduling. The inactive flag is guarded by lock(this), separate from the list lock. The
 * default constructor uses 20 minutes for both the interval and the expiration.
 */
using System;

using System.Collections.Generic;

using System.Threading;

using Beldevo.Workflow;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.Threading;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// A class to store IWorkItem user traffic
    /// </summary>
    [Serializable]
    [Persist]
    [MethodProxy]
    [MasterInterface(typeof(IInputQueue))]
    public class InputQueue : Platformed<IInputQueue>,
        IInputQueue, IPlugin, IPluginInit
    {
        #region Fields

        private double _interval;
        private TimeSpan _expire;
        private List<IWorkItem> _list = new List<IWorkItem>(16);
        /// <summary>
        /// 不序列化这个域
        /// </summary>
        [NonSerialized]
        bool _inactive = true;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the interval of collecting garbage
        /// </summary>
        public double GCInterval
        {
            get { return _interval; }
        }

        /// <summary>
        /// Gets the expiration interval for completed item
        /// </summary>
        public TimeSpan Expiration
        {
            get { return _expire; }
        }

        public IList<IWorkItem> Items
        {
            // A read-only view over the live list, not a copy; use Snapshot for a stable array.
            get { return _list.AsReadOnly(); }
        }

        public object SyncRoot
        {
            get { return ((System.Collections.ICollection)_list).SyncRoot; }
        }

        #endregion

        #region Methods

        public IWorkItem[] Snapshot()
        {
            lock (SyncRoot)
            {
                return _list.ToArray();
            }
        }

        [Updating]
        public void Enqueue(IWorkItem item)
        {
            lock (SyncRoot)
            {
                _list.Add(item);
            }
        }

        private void Cleanup(Object state)
        {
            DateTime now = DateTime.Now;
            IWorkItem item;
            TimeSpan expire;
            lock (SyncRoot)
            {
                // The index advances only when an item is kept, because RemoveAt shifts the
                // following items down.
                for (int i = 0; i < _list.Count; )
                {
                    item = _list[i];
                    if ((item.Status & ItemStatus.Complete) != 0)
                    {
                        expire = now - item.CompleteTime;
                        // Strict comparison: with a 20-minute expiration, an item completed 25
                        // minutes ago is removed, but one completed exactly 20 minutes ago stays.
                        if (expire > Expiration)
                        {
                            _list.RemoveAt(i);
                            // Update is called once for each removed item, while the list lock is
                            // still held.
                            Update();
                            continue;
                        }
                    }
                    i++;
                }
            }
        }

        private void TimedGC(Object state)
        {
            WaitCallback wait = new WaitCallback(Cleanup);
            Proxy.WaitProxy(wait, state);
            lock (this)
            {
                if (_inactive)
                {
                    return;
                }
            }
            // Reschedules only while active, so each run queues at most one follow-up.
            TimerHelper.CallOnce(PlatformHelper.WrapCall(TimedGC), GCInterval);
        }
        #endregion

        /// <summary>
        /// Initialize the service (during construction).
        /// 初始化
        /// </summary>
        /// <param name="cleanupInterval">The interval to perform garbage collection on the in-memory ready queue; an expired workItem is removed.</param>
        /// <param name="expire">The amount of time a workItem will remain ready after the item completes; an expired workItem is removed. </param>
        [BornSave]
        public InputQueue(TimeSpan cleanupInterval, TimeSpan expire)
        {
            _expire = expire;
            // Stored as milliseconds, so 20 minutes becomes 1,200,000.
            _interval = cleanupInterval.TotalMilliseconds;
        }

        public InputQueue()
            : this(TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(20))
        {
        }

        #region IPlugin Members

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Plugins.Feature(typeof(IInputQueue), This);
        }

        #endregion

        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            lock (this)
            {
                _inactive = false;
            }
            PlatformHelper.QueueWorkItem(TimedGC);
        }

        public void Shutdown(IProcessHost host)
        {
            lock (this)
            {
                _inactive = true;
            }
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
