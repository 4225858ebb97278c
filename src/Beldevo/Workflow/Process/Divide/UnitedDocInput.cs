/*
 * Treats the whole document as one unit. A single divided work item is created for the entire
 * document only after the document has completed, and the input completes with that item's status.
 * InputDocReady tries to complete first and otherwise creates the item; per-element events are
 * ignored.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// United divided docs
    /// </summary>
    [Serializable]
    public class UnitedDocInput : DividedDocInput
    {
        #region IDividedActivator
        /// <summary>
        /// Activate an IDividedInput, whose work item hold an IDocAdapter.
        /// </summary>
        /// <returns>The interface to the active object</returns>
        public new static IDividedInput Activate(IWorkItem input)
        {
            return DividedDocInputAct.WrapSave(new UnitedDocInput(input));
        }
        #endregion

        private IDividedWorkItem _divided;
        /// <summary>
        /// Constructor
        /// </summary>
        protected UnitedDocInput(IWorkItem input) : base(input) { }
        protected IDividedWorkItem DividedItem { get { return _divided; } }

        protected override void InitialDivide(IProcessing host)
        {
            if (WorkItem.IsAbort(Input)) return;
            if (!Document.Completed) return;
            
            IDividedWorkItem divided;
            // Locking this instance and checking again makes sure the item is created at most
            // once.
            lock (this)
            {
                if (DividedItem != null) return;
                // A null index and the whole document are passed, unlike the per-element division.
                divided = DividedWork.Activate(Input, null, Document);
                MonitorDivided(divided);
                _divided = divided;
            }
            Update();
            if (WorkItem.IsAbort(Input)) divided.Abort();
            else host.Process(divided);
        }

        protected override bool CheckComplete()
        {
            if (!Document.Completed) return false;
            var divided = DividedItem;
            if (divided == null)
            {
                // Without a divided item, the input can only end through abort.
                if (WorkItem.IsAbort(Input))
                {
                    Input.Complete(ItemStatus.Aborted);
                    return true;
                }
                return false;
            }
            var status = divided.Status;
            // Only the Completed flag is tested, but the full status is passed on without a mask.
            if(0 != (ItemStatus.Completed & status))
            {
                Input.Complete(status);
                return true;
            }
            return false;
        }
        protected override void DividedEnd()
        {
            Input.Complete(DividedItem.Status);
        }
        protected override void AbortDivided()
        {
            lock(this)
                if (DividedItem != null) DividedItem.Abort();
        }
        public override IList<IDividedWorkItem> Divided
        {
            get
            {
                // A new array is built on each call, holding zero or one item.
                if(DividedItem == null) 
                    return new IDividedWorkItem[0];
                return new IDividedWorkItem[] {DividedItem};
            }
        }
        protected override void StartMonitorDivided(ItemStatusChanged del)
        {
            StartMonitor(DividedItem, del);
        }
        protected override void InputDocReady()
        {
            // TryComplete runs first so that a finished input is not divided again.
            if (!TryComplete()) InitialDivide(Host);
        }
        protected override void DocItemReady(int inx)
        {
            //nothing todo
        }
    }
}
