/*
 * Connects resource acquisition to the computation of work items. ComputeAcquire registers itself
 * as the host's IAcquire, and in each Compete round it bids with the priority of the next queued
 * work item. When it wins, Acquired wraps the hold in a ComputingHold, marks the item started and
 * fires AssignResourceArgs. It then queues a call that hands the item and hold to the registered
 * IComputing. ComputingHold ties the resource hold to the host's activity hold, so a single
 * Release returns both. ComputeAcquire2 adds a WorkMonitor for each item that cancels a
 * multi-resource acquisition if the item stops waiting, or the plugin shuts down, before the
 * acquisition has content.
 */
using System;
using System.Threading;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class AssignResourceArgs : System.EventArgs
    {
        public AssignResourceArgs(IWorkItem work, IResource res)
        {
            this.Resource = res;
            this.Assinged = work;
        }

        public IResource Resource { get; private set; }
        public IWorkItem Assinged { get; private set; }
    }

    /// <summary>
    /// Wraps a resource hold for one computation. Release should be called once, because it also
    /// gives back the activity hold taken in ComputeAcquire.Acquired.
    /// </summary>
    public class ComputingHold : IComputingHold, IResHold
    {
        IResHold _res;
        IResourceImp _imp;
        IProcessHost _host;
        public ComputingHold(IResHold res, IProcessHost host)
        {
            // Instance is captured here so it stays readable after Release clears _res.
            _host = host; _res = res; _imp = res.Instance;
        }

        public IResHold Resource { get { return _res; } }
        public IProcessHost Host { get { return _host; } }

        public void Release()
        {
            _res.Release();
            _res = null;
            // Balances the Activity.StartActive call made before this object was built.
            _host.Activity.ReleaseHold();
        }

        public IResource Hold { get { return _res.Hold; } }
        public IResourceImp Instance { get { return _imp; } }
    }

    [Serializable]
    public class ComputeAcquire : IPlugin, IPluginInit, IAcquire
    {
        IProcessHost _site;

        /// <summary>
        /// Returns false without firing anything when the host refuses to start the item. An item
        /// found aborted after AssignResourceArgs has fired is completed as Aborted and is also
        /// reported as not started.
        /// </summary>
        protected bool Start(IWorkItem item, IResource res)
        {
            if (!_site.Start(item)) return false;
            _site.Fire(new AssignResourceArgs(item, res));

            if (WorkItem.IsAbort(item)) {
                item.Complete(ItemStatus.Aborted);
                return false;
            }
            return true;
        }

        public void Install(IPlugSite site)
        {
            // The host is kept because Compete, Acquired and CallCompute all run later and need
            // it.
            _site = site;
            site.RegisterActSink(this);
            // Registered under IAcquire, so a lookup of IAcquire on these plugins yields this
            // instance.
            site.Plugins.Feature<IAcquire>(this);
        }

        public void Initiate(IProcessHost host) { }

        public void Shutdown(IProcessHost host)
        {
            // Clears the host signal slot for AssignResourceArgs.
            host.RemoveSignal<AssignResourceArgs>();
        }

        public void Uninstall(IPlugSite site) { }

        public IProcessHost Host { get { return _site; } }
        public IProcessing2 Owner { get { return (IProcessing2)_site; } }

        /// <summary>
        /// Carries the item and its hold across the queued call to CallCompute.
        /// </summary>
        class ComputeData
        {
            public readonly IWorkItem Item;
            public readonly IResHold Slave;
            public ComputeData(IWorkItem item, IResHold res) { Item = item; Slave = res; }
        }

        protected void Acquired(IResHold res, int priority, IWorkItem item)
        {
            // When the start is refused or the item is aborted, the hold is released here. Because
            // it is a ComputingHold, that also releases the activity hold.
            if (!Start(item, res.Hold)) { res.Release(); return; }
            PlatformHelper.QueueWorkItem(CallCompute, new ComputeData(item, res));
        }

        public void Compete(ICompeting c)
        {
            // No bid is made when c.Hold is set, when the queue is empty or when the host is
            // inactive. Otherwise the bid uses the priority of the next queued item and passes
            // that item as state, so Acquired receives the exact item that won.
            if (c.Hold) return;
            var next = Owner.Queue.NextWork();
            if (next == null) return;
            if (Host.IsActive) c.Compete(this, next.Priority, next);
        }

        public void Superseded(int priority, object state)
        {
        }

        private void CallCompute(object state)
        {
            // IComputing is looked up when the call runs, not at install.
            var cops = (IComputing)_site.Plugins.Find(typeof(IComputing));
            var data = (ComputeData)state;
            cops.Start(data.Slave, data.Item);
        }

        public void Acquired(IResHold res, int priority, object state)
        {
            // If the host will not take an activity hold, the resource is released at once and the
            // item is not started.
            if (Host.Activity.StartActive()) {
                var item = (IWorkItem)state;
                // The wrapper replaces res, so every later Release also gives back the activity
                // hold taken just above.
                res = new ComputingHold(res, Host);
                Acquired(res, priority, item);
            }
            else res.Release();
        }
    }

    [Serializable]
    public class ComputeAcquire2 : ComputeAcquire, IMultiAware, IAcquire, IPlugin, IPluginInit
    {
        [Serializable]
        class StopMonitorArgs : EventArgs { }
        /// <summary>
        /// Handlers live on the host signal under the private StopMonitorArgs type, so only this
        /// class's Shutdown fires them.
        /// </summary>
        protected event EventHandler StopMonNotify
        {
            add { Host.Signal.Connect(typeof(StopMonitorArgs), value); }
            remove { Host.Signal.Disconnect(typeof(StopMonitorArgs), value); }
        }

        /// <summary>
        /// This method hides the base Shutdown. Because the class lists IPluginInit again, calls
        /// through that interface reach this method instead of the base one, and the
        /// AssignResourceArgs slot is not cleared here.
        /// </summary>
        public new void Shutdown(IProcessHost host)
        {
            // FireOnce notifies each WorkMonitor that is still connected to stop watching.
            host.Signal.FireOnce(this, new StopMonitorArgs());
        }

        /// <summary>
        /// Watches one work item during a multi-resource acquisition. It cancels the acquisition if
        /// the item stops waiting before content arrives, then detaches itself from both events.
        /// </summary>
        class WorkMonitor
        {
            IMultiAcquire _res; IWorkItem _item;
            ComputeAcquire2 _outer;
            private WorkMonitor(IMultiAcquire res, IWorkItem item)
            { _res = res; _item = item; }

            /// <summary>
            /// Both handlers are attached before the status check, so a change that happens between
            /// the check and the attachment cannot be missed. If the item is already not waiting,
            /// the acquisition is cancelled without checking Content and both handlers are removed.
            /// </summary>
            void Monitor(ComputeAcquire2 outer)
            {
                _outer = outer;
                outer.StopMonNotify += Res_StopMonitor;
                _item.StatusChanged += WorkItem_Status;
                if (WorkItem.IsWaiting(_item)) return;

                _res.CancelAcquire(); // 在Monitor前，已经结束，所以资源只能最后断开

                _item.StatusChanged -= WorkItem_Status;
                outer.StopMonNotify -= Res_StopMonitor;
            }

            public static void Monitor(IWorkItem item, IMultiAcquire res, ComputeAcquire2 outer)
            {
                var monitor = new WorkMonitor(res, item);
                monitor.Monitor(outer);
            }

            void Res_StopMonitor(object src, EventArgs e)
            {
                // While Content is false the acquisition has not completed, so it is cancelled.
                if (!_res.Content) _res.CancelAcquire(); //此时监听断开，而资源Acquired还不一定执行
                _item.StatusChanged -= WorkItem_Status;
            }

            void WorkItem_Status(IWorkItem item, ItemStatusChangedArgs args)
            {
                if (WorkItem.IsWaiting(item)) return; // 这个事件由外部操作产生：如Suspend，此时还没激活

                // The acquisition is cancelled only while nothing has been acquired. Both handlers
                // are then detached, so a later status change or stop signal is ignored.
                if (!_res.Content) _res.CancelAcquire(); // 在Cancel前，消息已经出来，可能造成不一致
                item.StatusChanged -= WorkItem_Status;
                _outer.StopMonNotify -= Res_StopMonitor;
            }
        }

        /// <summary>
        /// Called when a multi-resource acquisition is won. state is the IWorkItem that Compete
        /// passed with the bid.
        /// </summary>
        public void Winning(IMultiAcquire res, int priority, object state)
        {
            WorkMonitor.Monitor((IWorkItem)state, res, this);
        }
    }
}
