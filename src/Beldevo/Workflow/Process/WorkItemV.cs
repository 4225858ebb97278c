/*
 * Implements a work item whose status is advanced by WorkItem helpers under a lock on the item,
 * with each resulting change published to StatusChanged outside that lock. Start, Abort and
 * Complete each publish an intermediate change and then a final one, and they stamp times along
 * the way. Once a completed change is published, the handler list is dropped, and later
 * subscribers are called at once with the completion bits. DividedWorkV takes its caption and
 * priority relative to a parent item. DividedInputListV launches child items through an
 * IProcessing host, passes input aborts down to them, and completes the input when every child has
 * finished. Wrap2FiltersV forwards wrapping to the head of the host's IWrapInputV chain while
 * holding host activity.
 */
using System;
using System.Collections.Generic;
namespace Beldevo.Workflow.Process
{
    public class WorkItemV : IWorkItem
    {
        private readonly object _origin;

        private IProcessQueue _queue;
        private ItemStatus _status;
        private ItemStatusChanged _signal;

        public WorkItemV(object origin)
        {
            _origin = origin;
        }

        #region private logic
        /// <summary>
        /// The handler is read under the lock but invoked outside it, so handlers can call back
        /// into the item without deadlock. A completed change clears the list, so each handler
        /// hears of completion at most once through this path.
        /// </summary>
        private void Trigger(ItemStatus changed)
        {
            ItemStatusChanged signal;
            lock (this)
            {
                signal = _signal;
                if (WorkItem.IsCompleted(changed))
                    _signal = null;
            }
            if (signal == null)
                return;
            signal.Invoke(this, new ItemStatusChangedArgs(changed));
        }
        #endregion
        #region IWorkItem
        public String Caption { get; set; }
        public object Input { get; set; }
        public object Origin { get { return _origin; } }
        public int Priority { get; set; }
        public IProcessQueue Queue { get { return _queue; } }
        public ItemStatus Status { get { return _status; } }
        public DateTime EnqueuedTime { get; set; }
        public void Enqueued(IProcessQueue queue)
        {
            lock (this)
            {
                _status = ItemStatus.Waiting;
                _queue = queue;
            }
            EnqueuedTime = DateTime.Now;
        }
        public DateTime StartTime { get; set; }
        public bool Start()
        {
            ItemStatus change;
            lock (this)
            {
                change = WorkItem.Start(ref _status);
                // A zero change means WorkItem.Start refused the transition from the current
                // status, so nothing is stamped or fired.
                if (change == 0) return false;
            }
            StartTime = DateTime.Now;
            // The lock is released between the two transitions, so handlers for the starting
            // change run before WorkItem.Started computes the next change.
            Trigger(change);
            lock (this)
                change = WorkItem.Started(ref _status);
            Trigger(change);
            return true;
        }
        public DateTime CompleteTime { get; set; }
        public bool Abort()
        {
            ItemStatus change;
            lock (this)
            {
                change = WorkItem.Abort(ref _status);
                if (change == 0) return false;
            }
            Trigger(change);
            // Only an abort that reports a completing change goes on to Over and a completion
            // time; otherwise only the first change is published.
            if (WorkItem.IsCompleting(change))
            {
                lock (this)
                    change = WorkItem.Over(ref _status);
                CompleteTime = DateTime.Now;
                Trigger(change);
            }
            return true;
        }
        public void Complete(ItemStatus status)
        {
            ItemStatus change;
            lock (this)
            {
                change = WorkItem.Complete(ref _status, status);
                if (change == 0) return;
            }
            Trigger(change);
            lock (this)
                change = WorkItem.Over(ref _status);
            // The completion time is set before the final Trigger, so handlers reacting to the
            // completed status can read it.
            CompleteTime = DateTime.Now;
            Trigger(change);
        }
        public event ItemStatusChanged StatusChanged
        {
            add
            {
                lock (this)
                {
                    if (!WorkItem.IsCompleted(_status))
                    {
                        _signal += value;
                        return;
                    }
                }
                // A late subscriber to a completed item is called once, synchronously, with only
                // the completion bits, and it is not stored.
                value(this, new ItemStatusChangedArgs(Status & ItemStatus.CompleteMask));
            }
            remove { lock (this) _signal -= value; }
        }
        #endregion
    }
    public class DividedWorkV : WorkItemV, IDividedWorkItem, IWorkItem
    {
        public static DividedWorkV Activate(IWorkItem parent, object divInx, object origin)
        {
            return new DividedWorkV(origin) { Parent = parent, DivideIndex = divInx };
        }

        protected DividedWorkV(object origin)
            : base(origin) { }

        public new String Caption
        {
            get
            {
                string caption = base.Caption;
                if (caption != null)
                    return caption;
                if (DivideIndex == null)
                    return Parent.Caption;
                // With no caption of its own, child index 2 of parent "Job" reads "Job.2"; a null
                // index returns the parent caption unchanged.
                return string.Format("{0}.{1}", Parent.Caption, DivideIndex);
            }
            set { base.Caption = value; }
        }
        /// <summary>
        /// The priority is stored as an offset from the parent. Setting 5 when the parent has 2
        /// stores 3, and reading returns 3 plus the parent's current priority, so the child follows
        /// later changes to the parent.
        /// </summary>
        public new int Priority { get { return base.Priority + Parent.Priority; } set { base.Priority = value - Parent.Priority; } }
        public IWorkItem Parent { get; private set; }
        public object DivideIndex { get; private set; }
    }
    public class DividedInputListV : IDividedInput
    {
        public DividedInputListV(IWorkItem item, IList<IDividedWorkItem> divided)
        {
            Input = item;
            Divided = divided;
        }
        #region IDividedInput
        protected IProcessing Host { get; set; }
        public IList<IDividedWorkItem> Divided { get; private set; }
        public IWorkItem Input { get; private set; }
        IProcessHost IDividedInput.Host { get { return Host; } }
        public void StartDivide(IProcessHost host)
        {
            Host = (IProcessing)host;

            // Children are launched only if the input is already running or Start succeeds;
            // otherwise the method returns without launching any.
            if (!Input.IsRunning() && !Input.Start())
                return;

            Input.StatusChanged += Input_Status;
            foreach (var it in Divided)
            {
                // Each child is handed to the host before its completion handler is attached.
                Host.Process(it);
                it.StatusChanged += Divided_Status;
            }
            // Catches an input that is already aborted by the time every child has been launched.
            if (Input.IsAbort())
                ChainAbort();

        }

        private void ChainAbort()
        {
            foreach (var it in Divided)
                it.Abort();
        }

        private void Input_Status(IWorkItem item, ItemStatusChangedArgs args)
        {
            if (args.Changed.IsAbort())
                ChainAbort();
        }

        private void Divided_Status(IWorkItem item, ItemStatusChangedArgs args)
        {
            // Each child completion rechecks all the children, and the first unfinished one ends
            // the check. The input is therefore completed only when all children are finished,
            // with the union of their status flags.
            if (args.Changed.IsCompleted())
            {
                ItemStatus status = 0;
                foreach (var it in Divided)
                {
                    if (!it.IsCompleted())
                        return;
                    status |= it.Status;
                }
                Input.Complete(status);
            }
        }

        #endregion
    }

    #region new impl
    [Serializable]
    public class Wrap2FiltersV : IWrapInput, IPlugin, IPluginInit
    {
        [NonSerialized]
        private IProcessHost Host;
        public bool Acceptable(Type inputType)
        {
            throw new NotImplementedException();
        }
        public bool Wrap(object input, IEnqueue call)
        {
            // Before Initiate has set a host, the input is declined.
            if (Host == null)
                return false;
            // A hold on host activity is taken only for this call and released in finally; if the
            // hold cannot be taken, nothing is wrapped.
            if (Host.Activity.HoldActive())
            {
                try
                {
                    var filters = PluginHelper.Filters(Host);
                    var head = filters.Request<IWrapInputV>();
                    return head.Wrap(input, call);
                }
                finally { Host.Activity.ReleaseHold(); }
            }
            return false;
        }
        public void Initiate(IProcessHost host)
        {
            this.Host = host;
        }

        public void Shutdown(IProcessHost host)
        { }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Plugins.Feature<IWrapInput>(this);
        }

        public void Uninstall(IPlugSite site)
        { }
    }
    #endregion

}
