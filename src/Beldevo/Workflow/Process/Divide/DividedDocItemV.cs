/*
 * Divides a document input into one work item per element on its own, without a base class, by
 * subscribing to the document's Available event and the input's StatusChanged event. Each ready
 * index becomes a work item, made by DivCall when it is set, and is handed to the host. Completion
 * is checked when the document completes, when the input completes and when each divided item
 * completes. The end is reported once, first to EndCall and then to the input.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// Implementation of IDividedInput (of Software Pattern)
    /// </summary>
    public class DividedDocItemV : IDividedInput
    {
        private const ItemStatus _CheckMask = ItemStatus.Completed | ItemStatus.Failed | ItemStatus.Aborted;
        /// <summary>
        /// The container of divided DivideWork, that could to access thread-safe
        /// </summary>
        private DefaultList<IDividedWorkItem> _divided = new DefaultList<IDividedWorkItem>(6);
        /// <summary>
        /// Set once under the list's lock, so EndCall and Input.Complete run a single time even
        /// when several events call CheckComplete.
        /// </summary>
        private bool _ended;
        /// <summary>
        /// The input for task
        /// </summary>
        public IWorkItem Input { get; set; }
        /// <summary>
        /// The doc of IDocAdapter
        /// </summary>
        public IDocAdapter Document { get; set; }
        /// <summary>
        /// The callback to divide doc into work, together with docbase and fileno
        /// </summary>
        public Func<IDocAdapter, int, IDividedWorkItem> DivCall { get; set; }
        /// <summary>
        /// The callback for task ended
        /// </summary>
        public Action<DividedDocItemV, ItemStatus> EndCall { get; set; }
        /// <summary>
        /// The divided for all files
        /// </summary>
        public IList<IDividedWorkItem> Divided
        {
            get { return _divided.AsReadOnly(); }
        }
        /// <summary>
        /// Start the divide work
        /// </summary>
        /// <param name="host">The host object</param>
        public void StartDivide(IProcessHost host)
        {
            // Returns without subscribing when the input is not running and cannot be started.
            if (!WorkItem.IsRunning(Input) && !Input.Start()) return;
            // Host is set before any subscription because Divide sends work through it.
            Host = host;
            Document.Available += delegate(object o, DocItemAvailArgs a)
                {
                    // Null arguments mark document completion. An adapter that is already
                    // complete, such as FixedDocAdapter, calls this handler at once while it is
                    // being added.
                    if (a == null) CheckComplete();
                    else Divide(a.Index);
                };
            Input.StatusChanged += delegate(IWorkItem o, ItemStatusChangedArgs a)
                {
                    if(WorkItem.IsCompleted(a.Changed))
                    {
                        CheckComplete();
                        return;
                    }
                    if (WorkItem.IsAbort(a.Changed))
                    {
                        IDividedWorkItem[] list;
                        // A copy of the list is taken so the Abort calls run outside the lock;
                        // empty slots are skipped.
                        lock (_divided) list = _divided.ToArray();
                        foreach (var div in list) if (div != null) div.Abort();
                    }
                };
            for (int inx = 0; inx < Document.Count; inx++)
                if (Document.IsReady(inx)) Divide(inx);
        }

        public IProcessHost Host
        {
            get;
            private set;
        }

        IWorkItem IDividedInput.Input
        {
            get { return Input; }
        }
        private void Divide(int inx)
        {
            if (WorkItem.IsAbort(Input)) return;
            IDividedWorkItem div;
            lock (_divided)
            {
                // A filled slot means this index has already been divided.
                if (_divided[inx] != null) return;
                div = DivCall != null ? DivCall(Document, inx) :
                    DividedWorkV.Activate(Input, inx, Document[inx]);
                _divided[inx] = div;
            }
            // After subscribing, the item goes to the host, which must also implement IProcessing
            // or the cast throws.
            div.StatusChanged += delegate(IWorkItem o, ItemStatusChangedArgs e)
                {
                    if (WorkItem.IsCompleted(e.Changed)) CheckComplete();
                };
            ((IProcessing)this.Host).Process(div);
            if (WorkItem.IsAbort(Input)) div.Abort();
        }
        private void CheckComplete()
        {
            if (!Document.Completed) return;
            var isAbort = WorkItem.IsAbort(Input);
            var status = ItemStatus.Initialized;
            for (int i = 0; i < Document.Count; i++)
            {
                IWorkItem div;
                lock (_divided) div = _divided[i];
                if (div == null)
                {
                    // A missing slot is allowed only when the input is aborted, and it adds
                    // Aborted to the result.
                    if (!isAbort) return;
                    status |= ItemStatus.Aborted;
                }
                else
                {
                    if (!WorkItem.IsCompleted(div)) return;
                    status |= div.Status & _CheckMask;
                }
            }
            lock (_divided)
            {
                if (_ended) return;
                _ended = true;
            }
            if (EndCall != null) EndCall(this, status);
            Input.Complete(status);
        }
    }
}
