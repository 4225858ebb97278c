/*
 * Persisted queue that a process host uses as both its IEnqueue and its IProcessQueue. Enqueue
 * binds an item to the queue, adds it to a list that also serves as the lock, watches the item and
 * subscribes to its status changes. Once a change reaches a completed status, the item is removed
 * and the queue updated. NextWork and Snapshot order items by WorkItemComparer.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Persist]
    [MasterInterface(typeof(IProcessQueue))]
    [MethodProxy]
    public class ProcessQueue : Platformed<IProcessQueue>,
        IProcessQueue, IEnqueue, ILoadFixup, IPluginInit, ILoadNotify<IWorkItem>
    {
        private List<IWorkItem> _list;

        private IProcessHost _host;

        /// <summary>
        /// After loading, a missing list is rebuilt through Creating, so SyncRoot and every lock
        /// have an object.
        /// </summary>
        public object Fixup(IProxy skin, PersistCloak persist)
        {
            object p = base.Fixup(skin, persist);
            if (_list == null)
            {
                Creating();
            }
            return p;
        }

        protected virtual void Creating()
        {
            // Six is only the starting capacity; the list grows as needed.
            _list = new List<IWorkItem>(6);
        }

        public bool IsEmpty()
        {
            lock (SyncRoot)
            {
                return _list.Count == 0;
            }
        }

        #region IProcessQueue Members

        public IProcessHost Host
        {
            get
            {
                return _host;
            }
        }

        public object SyncRoot
        {
            get
            {
                return _list;
            }
        }

        public IList<IWorkItem> Items
        {
            // This is the live list, not a copy; enumerate it under SyncRoot, as the queue's own
            // methods do.
            get { return _list; }
        }

        public virtual IWorkItem NextWork()
        {
            lock (SyncRoot)
            {
                if (_list.Count == 0)
                {
                    return null;
                }
                IWorkItem ret = null;
                // Only items with the Waiting flag qualify. The strict < 0 keeps the earlier list
                // entry on a full tie, so of two priority-5 items with equal enqueue time, the one
                // added first wins. The result is null when no item is waiting.
                foreach (IWorkItem wrk in _list)
                {
                    if ((wrk.Status & ItemStatus.Waiting) == 0)
                    {
                        continue;
                    }
                    if (ret == null || WorkItemComparer.Compare(wrk, ret) < 0)
                    {
                        ret = wrk;
                    }
                }
                return ret;
            }
        }

        public IWorkItem[] Snapshot()
        {
            IWorkItem[] ret;
            lock (SyncRoot)
            {
                // Copied under the lock; the sort then runs on the copy outside it.
                ret = _list.ToArray();
            }
            return WorkItemComparer.Sort(ret);
        }

        [WatchUpdate]
        public void Delete(IWorkItem item)
        {
            // Only asks the item to abort; the item leaves the list when its status change reaches
            // item_StatusChanged as completed.
            item.Abort();
        }

        #endregion

        [Updating]
        public void Enqueue(IWorkItem item)
        {
            // Install must have set Host. The item learns its queue first and the signal fires
            // last, so listeners find it already listed and subscribed.
            item.Enqueued(Skin);
            lock (SyncRoot)
            {
                _list.Add(item);
            }
            WatchLoad<IWorkItem>.Watch(item, This);
            item.StatusChanged += StatusCall;
            Host.Signal.Fire(new ItemEnqueuedArgs(item));
        }

        private void StatusCall(IWorkItem item, ItemStatusChangedArgs e)
        {
            Proxy.EventProxy<ItemStatusChangedArgs>(
                delegate(object src, ItemStatusChangedArgs args)
                {
                    item_StatusChanged((IWorkItem)src, args);
                }, item, e);
        }

        protected virtual void item_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
        {
            if (WorkItem.IsCompleted(args.Changed))
            {
                lock (SyncRoot)
                {
                    _list.Remove(item);
                }
                Update();
                WatchLoad<IWorkItem>.Ignore(item, This);
            }
        }

        protected void Sort()
        {
            lock (SyncRoot)
            {
                _list.Sort(WorkItemComparer.Comparer);
            }
        }

        #region IPluginInit Members

        [Updating]
        public void Install(IPlugSite site)
        {
            _host = site;
            site.Plugins.Feature(typeof(IEnqueue), Skin);
            site.Plugins.Feature(typeof(IProcessQueue), Skin);
        }

        public void Uninstall(IPlugSite site)
        {

        }

        #endregion

        [WatchUpdate]
        public void Loaded(IWorkItem e)
        {
            // Reattaches the status handler to a loaded item, as Enqueue does for a new one.
            e.StatusChanged += StatusCall;
        }
    }
}
