/*
 * Divides a document input into one work item per element, creating each one only when its element
 * is ready, and completes the input once the document is complete and every slot has finished.
 * InitialDivide covers elements that are already ready and DocItemReady covers later ones. Both go
 * through Divide, which fills each slot at most once under the list's lock. CheckComplete merges
 * the slot statuses into the input's final status.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Ghost;
using System.Linq.Expressions;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// implementation of idivide
    /// </summary>
    [Serializable]
    public class DividedDocItem : DividedDocInput
    {
        private const ItemStatus _CheckMask = ItemStatus.Completed | ItemStatus.Failed | ItemStatus.Aborted;
        #region IDividedActivator
        /// <summary>
        /// Activate an IDividedInput, whose work item hold an IDocAdapter.
        /// </summary>
        /// <returns>The interface to the active object</returns>
        public new static IDividedInput Activate(IWorkItem input)
        {
            return DividedDocInputAct.WrapSave(new DividedDocItem(input));
        }
        #endregion
        /// <summary>
        /// The container of divided work, accessing threadsafe
        /// </summary>
        private DefaultList<IDividedWorkItem> _divided = new DefaultList<IDividedWorkItem>(6);

        /// <summary>
        /// Constructor
        /// </summary>
        public DividedDocItem(IWorkItem input) : base(input) { }

        /// <summary>
        /// Determines input contains status
        /// </summary>
        public bool InputStatus(ItemStatus status)
        {
            // True when any of the given flags is set on the input; Initialized is used as the
            // no-flag value.
            return ItemStatus.Initialized != (Input.Status & status);
        }

        public object SyncRoot { get { return _divided; } }
        /// <summary>
        /// Divided work item by file index
        /// </summary>
        protected IDividedWorkItem this[int inx]
        {
            get { lock (SyncRoot) return _divided[inx]; }
            set
            {
                lock (SyncRoot) _divided[inx] = value;
                // Update runs after the slot is stored. When called from Divide the outer lock is
                // still held, which works because Monitor locks are reentrant.
                Update();
            }
        }

        /// <summary>
        /// Divide a specified file
        /// </summary>
        /// <param name="inx">inx file no inx</param>
        private bool Divide(int inx, IProcessing host )
        {
            if (WorkItem.IsAbort(Input)) return false;
            IDividedWorkItem div;
            lock (SyncRoot)
            {
                // Checking again under the lock means two ready events for the same index create
                // only one work item.
                if (this[inx] != null) return false;
                div = DividedWork.Activate(Input, inx, Document[inx]);
                MonitorDivided(div);
                this[inx] = div;
            }
            // The abort is tested again because it may have arrived while the work item was being
            // created.
            if ( WorkItem.IsAbort ( Input ) )
                div.Abort ( );
            else
                host.Process ( div );
            return true;
        }

        protected override void InitialDivide(IProcessing host)
        {
            // Slots still missing here are filled later by DocItemReady.
            for (int i = 0; i < Document.Count; i++)
                if (this[i] == null) if (Document.IsReady(i)) Divide(i, host);
        }

        protected override bool CheckComplete()
        {
            if (!Document.Completed) return false;
            bool isAbort = InputStatus(ItemStatus.Aborting);
            var status = ItemStatus.Initialized;
            for (int i = 0; i < Document.Count; i++)
            {
                IWorkItem item = this[i];
                if (item == null)
                {
                    // A slot that was never divided is accepted only while the input is aborting,
                    // and it counts as Aborted. For example, three slots with slot 1 empty, slot 0
                    // Completed and slot 2 Completed|Failed give Completed|Failed|Aborted.
                    if (!isAbort) return false;
                    status |= ItemStatus.Aborted;
                }
                else
                {
                    if (!WorkItem.IsCompleted(item)) return false;
                    status |= item.Status & _CheckMask;
                }
            }
            Input.Complete(status);
            return true;
        }
        protected override void AbortDivided()
        {
            lock (SyncRoot) AbortList(_divided);
        }

        public override IList<IDividedWorkItem> Divided
        {
            get { return _divided.AsReadOnly(); }
        }
        protected override void StartMonitorDivided(ItemStatusChanged del)
        {
            lock(SyncRoot) this.StartMonitor(_divided, del);
        }
        protected override void DocItemReady(int inx)
        {
            Divide(inx, Host);
        }
    }
}
