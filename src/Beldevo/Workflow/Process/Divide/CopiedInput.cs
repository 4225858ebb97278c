/*
 * Spreads one input work item over work items that an IDocInCopier produces, and completes the
 * input once those copies finish. InitialDivide lets the copier fill the list once, starts
 * watching each copy, and then either aborts it or hands it to the host. InputDocReady and
 * DocItemReady pass later document events to the copier together with the same list. CheckComplete
 * merges the finished copies' statuses into the input's final status, and the list object is the
 * lock for reads and changes.
 */
#region
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using System.Linq.Expressions;
using Beldevo.Ghost;
using Beldevo.Workflow.Process;
#endregion

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// Divided item by doc being copied
    /// </summary>
    [Serializable]
    public class CopiedInput : DividedDocInput
    {
        /// <summary>
        /// Only these flags carry over from a copy into the input's final status.
        /// </summary>
        private const ItemStatus _CheckMask = ItemStatus.Completed | ItemStatus.Failed | ItemStatus.Aborted;
        #region IDividedActivator
        /// <summary>
        /// Activate an IDividedInput, whose work item hold an IDocAdapter.
        /// </summary>
        /// <returns>The interface to the active object</returns>
        public new static IDividedInput Activate(IWorkItem input, IDocInCopier copier)
        {
            // Instances are created inside the WrapSave wrapper and returned through it.
            return DividedDocInputAct.WrapSave(new CopiedInput(input, copier));
        }
        #endregion
        private List<IDividedWorkItem> _divided;
        private IDocInCopier _copier;
        public CopiedInput(IWorkItem input, IDocInCopier copier) : base(input)
        {
            _copier = copier;
            _divided = new List<IDividedWorkItem>(2);
        }
        /// <summary>
        /// Copy of divided items
        /// </summary>
        public override IList<IDividedWorkItem> Divided { get { return _divided.AsReadOnly(); } }

        /// <summary>
        /// The number of copies during divide
        /// </summary>
        public int Count
        {
            get { lock (_divided) return _divided.Count; }
        }

        /// <summary>
        /// Gracefully complete input
        /// </summary>
        public void CompleteInput(ItemStatus status)
        {
            Input.Complete(status);
        }

        protected override bool CheckComplete()
        {
            #region If Comments
            if (!Document.Completed) return false;
            // An aborted input with no copies ends as Aborted at once, since no copy will ever
            // report back.
            if (WorkItem.IsAbort(Input) && 0 == Count) {CompleteInput(ItemStatus.Aborted);return true;}
            #endregion
            // Initialized is the empty starting value: copies ending Completed and
            // Completed|Failed give Completed|Failed. With no copies and no abort the loop adds
            // nothing, so the input completes with Initialized.
            var li_Status = ItemStatus.Initialized;
            lock(_divided)
            foreach(var da in _divided) 
            {
                if(!WorkItem.IsCompleted(da)) return false;
                li_Status |= da.Status & _CheckMask;
            }
            CompleteInput(li_Status);
            return true;
        }
        protected override void AbortDivided()
        {
            lock(_divided) AbortList(_divided);
        }

        protected override void InitialDivide(IProcessing host)
        {
            lock (_divided)
            {
                // A non-empty list means the copies already exist, so a repeated call does not
                // copy again.
                if (_divided.Count > 0) return;
                _copier.Copy(Input, _divided);
                if (_divided.Count == 0) return;
                foreach (var div in _divided) MonitorDivided(div);
            }
            Update();
            foreach (IDividedWorkItem div in _divided)
            {
                // Abort is checked for each copy, so an abort that arrives during the loop stops
                // the remaining copies from being processed.
                if (WorkItem.IsAbort(Input)) div.Abort(); else host.Process(div);
            }
        } 
        protected override void StartMonitorDivided(ItemStatusChanged del)
        {
            lock(_divided)
                StartMonitor(_divided, del);
        }
        protected override void InputDocReady()
        {
            _copier.DocumentReady(_divided, Input);
            base.InputDocReady();
        }
        protected override void DocItemReady(int inx)
        {
            _copier.ItemReady(_divided, Input, inx);
        }
    }
}
