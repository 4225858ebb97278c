/*
 * Keeps a locked list of work items and adds to it on Enqueue. NextWork picks the waiting item
 * that WorkItemComparer ranks first, and items drop out of the list by themselves once their
 * status is no longer waiting. ProcessQueue2 installs the queue in a v2 host behind a wrapper that
 * fires ItemEnqueuedArgs after each enqueue, and it aborts every item on a thread-pool thread when
 * the host signals pre-stop. ProcessQueueV does the same for the older plugin model: it creates
 * the inner queue in Initiate and aborts its items in Shutdown.
 */
using Beldevo.Collections;
using System;
using System.Collections.Generic;
using System.Threading;
namespace Beldevo.Workflow.Process
{
    internal class ProcessQueueImp : IProcessQueue, IEnqueue
    {
        private readonly List<IWorkItem> _items = new List<IWorkItem>();
        public void AbortAll()
        {
            // Snapshot copies the list under the lock, so Abort runs without holding the lock and
            // without iterating the live list. Abort can raise StatusChanged and reach
            // OnItemStatus, which removes the item from that list.
            foreach (IWorkItem wk in Snapshot())
                wk.Abort();
        }

        #region IProcessQueue

        /// <summary>
        /// Callers walking Items must lock this same object, since it is the list itself.
        /// </summary>
        public object SyncRoot { get { return _items; } }
        public IList<IWorkItem> Items { get { return _items; } }

        public IWorkItem NextWork()
        {
            lock (_items)
            {
                if (_items.Count == 0)
                    return null;
                IWorkItem best = null;
                foreach (var it in _items)
                {
                    // Only waiting items are candidates, so the result is null when none is
                    // waiting, even if the list is non-empty. On a tie the earlier item wins,
                    // because only a strictly smaller comparison replaces best.
                    if (it.IsWaiting())
                    {
                        if (best == null) best = it;
                        else if (WorkItemComparer.Compare(it, best) < 0) best = it;
                    }
                }
                return best;
            }
        }

        public IWorkItem[] Snapshot()
        {
            lock (_items)
                return _items.ToArray();
        }

        public void Delete(IWorkItem item) { throw new NotImplementedException(); }
        #endregion
        #region IEnqueue

        public void Enqueue(IWorkItem item)
        {
            // Enqueued marks the item as waiting before it becomes visible in the list, so
            // NextWork can select it at once.
            item.Enqueued(this);
            lock (_items) _items.Add(item);
            // For WorkItemV, a handler added after completion is invoked immediately, so an item
            // that is already finished is removed again straight away.
            item.StatusChanged += OnItemStatus;
        }

        #endregion

        private void OnItemStatus(IWorkItem item, ItemStatusChangedArgs args)
        {
            // Changes that leave the item waiting keep it queued; any status for which IsWaiting
            // is false removes it and unsubscribes the handler.
            if (item.IsWaiting())
                return;
            lock (_items) _items.Remove(item);
            item.StatusChanged -= OnItemStatus;
        }
    }

    public class ProcessQueue2 : IPluginInit2
    {
        public void Install(IProcessHost2 host)
        {
            var queue = new ProcessQueueImp();
            host.Services.Register<IProcessQueue>(queue);
            var wrapper = new Wrapper { Next = queue, Signal = host.Signal };
            host.Services.Register<IEnqueue>(wrapper);
            // The abort runs on a thread-pool thread, so the pre-stop handler returns without
            // waiting on item status handlers.
            host.Signal.Connect<Host2PreStopArgs>((o, a) =>
                ThreadPool.QueueUserWorkItem(state => queue.AbortAll())
                );
        }
        private class Wrapper : IEnqueue
        {
            public ProcessQueueImp Next { get; set; }
            public IEventHub Signal { get; set; }
            public void Enqueue(IWorkItem item)
            {
                Next.Enqueue(item);
                // The event is fired after the item is in the list, so listeners reacting to it
                // can already reach the item through NextWork.
                Signal.Fire(Next, new ItemEnqueuedArgs(item));
            }
        }
    }

    [Serializable]
    public class ProcessQueueV : IPlugin, IPluginInit, IProcessQueue, IEnqueue
    {
        /// <summary>
        /// Host and the inner queue are runtime state rebuilt by Initiate; they are not part of the
        /// serialized plugin.
        /// </summary>
        [NonSerialized]
        private IProcessHost Host;
        [NonSerialized]
        private ProcessQueueImp _inner;
        #region Not Serializable

        public object SyncRoot { get { return _inner.SyncRoot; } }
        public IList<IWorkItem> Items { get { return _inner.Items; } }

        public IWorkItem NextWork() { return _inner.NextWork(); }
        public IWorkItem[] Snapshot() { return _inner.Snapshot(); }
        public void Delete(IWorkItem item) { _inner.Delete(item); }
        public void Enqueue(IWorkItem item)
        {
            _inner.Enqueue(item);
            Host.Signal.Fire(new ItemEnqueuedArgs(item));
        }
        #endregion

        public void Initiate(IProcessHost host)
        {
            Host = host;
            _inner = new ProcessQueueImp();
        }
        public void Shutdown(IProcessHost host)
        {
            // The fields are cleared before aborting, so calls that arrive during shutdown no
            // longer reach the old queue.
            var inner = _inner;
            Host = null;
            _inner = null;
            inner.AbortAll();
        }
        public void Install(IPlugSite site)
        {
            site.Plugins.Feature(typeof(IEnqueue), this);
            site.Plugins.Feature(typeof(IProcessQueue), this);
            site.RegisterActSink(this);
        }
        public void Uninstall(IPlugSite site)
        {}
    }
}
