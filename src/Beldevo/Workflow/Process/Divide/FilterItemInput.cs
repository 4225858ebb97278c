using System;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;


namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// 产生单子项输入
    /// </summary>
    [Serializable]
    public class FilterItemInput : DividedDocInput
    {
        private IDividedWorkItem _divided;
        private IDocInFilter _filter;

        public FilterItemInput(IWorkItem input, IDocInFilter filter)
            : base(input)
        {
            _filter = filter;
        }

        public static IDividedInput Activate(IWorkItem input, IDocInFilter filter)
        {
            return DividedDocInputAct.WrapSave(new FilterItemInput(input, filter));
        }

        public IDividedWorkItem DividedItem
        {
            get
            {
                lock (this) { return _divided; }
            }
        }

        public override IList<IDividedWorkItem> Divided
        {
            get 
            {
                lock (this)
                {
                    if (_divided == null)
                        return new IDividedWorkItem[0];
                }
                return new IDividedWorkItem[] { _divided };
            }
        }

        protected override bool CheckComplete()
        {
            if (!Document.Completed)
                return false;

            // No outcome is settled until the input document is complete.
            IWorkItem divided = DividedItem;
            if (divided == null)
            {
                if (WorkItem.IsAbort(Input))
                    Input.Complete(ItemStatus.EndAbort);
                else
                    Input.Complete(ItemStatus.EndOkEmpty);
                return true;
            }
            // Otherwise the input takes the divided item's final status once that item finishes.
            if (WorkItem.IsCompleted(divided))
            {
                Input.Complete(divided.Status);
                return true;
            }
            return false;
        }

        protected override void DividedEnd()
        {
            Input.Complete(DividedItem.Status);
        }

        protected override void InputDocReady()
        {
            // The filter completes the divided copy before the base class handles the ready
            // document.
            if (DividedItem != null)
            {
                _filter.DocumentReady(DividedItem, Document);
            }
            base.InputDocReady();
        }

        protected override void AbortDivided()
        {
            lock (this)
            {
                if (_divided != null)
                    _divided.Abort();
            }
        }

        protected override void InitialDivide(IProcessing host)
        {

            if (WorkItem.IsAbort(Input))
                return;

            IDividedWorkItem div;
            lock (this)
            {
                // Dividing happens at most once, and a later call from DocItemReady stops here.
                if (_divided != null)
                    return;
                div = _filter.Filter(Input, Document);
                // With no match yet, _divided stays null and the next ready item tries again.
                if (div == null)
                    return;
                // Monitoring starts before _divided is published, both under the lock.
                MonitorDivided(div);
                _divided = div;
            }

            Update();
            // The input may be aborted while Filter runs. The new item is then aborted instead of
            // processed.
            if (WorkItem.IsAbort(Input))
            {
                div.Abort();
                return;
            }
            host.Process(div);
        }

        protected override void StartMonitorDivided(ItemStatusChanged del)
        {
            StartMonitor(_divided, del);
        }

        protected override void DocItemReady(int inx)
        {
            IDividedWorkItem div = DividedItem;
            // Until a divided item exists, each new item reruns the whole filter. After that, only
            // the new item is passed on.
            if (div == null)
            {
                InitialDivide(Host);
            }
            else
            {
                _filter.ItemReady(div, Document, inx);
            }

        }
    }
}
