/*
 * Input wrapper that lets the rest of the wrapper chain handle a top-level work item first. It
 * then subscribes to the status of each divided sub-item and reports the completed share of the
 * operation as progress. Divided sub-items and inputs that are not work items are simply passed
 * on.
 */
using System;
using System.Threading;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public class WrapProgress : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        bool CallNext(object input, IEnqueue call)
        {
            if (Next != null)
                return Next.Wrap(input, call);
            return false;
        }

        #region IWrapInput 成员

        public bool Wrap(object input, IEnqueue call)
        {

            IWorkItem item = input as IWorkItem;
            if (item == null)
                return CallNext(input, call);
            if (item is IDividedWorkItem)
                return CallNext(input, call);

            // Progress hooks are attached only if the next wrapper accepted the item; the casts
            // below need its Input to be an IDividedInput and its Origin an OperItem.
            if (!CallNext(input, call))
                return false;

            var divided = (IDividedInput)item.Input;
            OperItem oper = (OperItem)item.Origin;
            int total = divided.Divided.Count, finish = 0;
            ItemStatusChanged call2 = (o, a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                    {
                        // Interlocked gives each completing sub-item a distinct count even when
                        // completions run concurrently. For example, with a total of 4 the third
                        // completion gives 0.75, reported as "Processor/0075".
                        var next = Interlocked.Increment(ref finish);
                        var prg = ((float)next) / total;
                        oper.Oper.ReportPrg(string.Format("Processor/{0:D4}", (int)(prg * 100)));
                    }
                };
            foreach (IDividedWorkItem i in divided.Divided)
                i.StatusChanged += call2;

            return true;
        }

        public bool Acceptable(Type inputType)
        {
            if (Next != null)
                return Next.Acceptable(inputType);
            return false;
        }

        #endregion
    }
}
