/*
 * Input wrapper that hooks progress reporting onto divided work items before passing them down the
 * chain. For items from a document, it fires a progress event on the step dictionary at completion
 * and registers, under the item's divide index, a function that gives its percentage done. Layout
 * element items get only the completion event. Every input ends in Next.Wrap.
 */
using System;
using System.Linq;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Progress;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    [Serializable]
    public class WrapProgress : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public bool Acceptable(Type inputType)
        {
            return Next.Acceptable(inputType);
        }

        public bool Wrap(object input, IEnqueue call)
        {
            IDividedWorkItem item = input as IDividedWorkItem;
            // Undivided inputs are not tracked.
            if (item == null)
                return Next.Wrap(input, call);

            // docitem
            if (item.Origin is IDocItem)
            {
                var dict = item.StepDict();
                int index = (int)item.DivideIndex;
                var averw = dict.Find<AverageWeight>();
                // A null ProgressEvtArgs is fired as a bare signal each time the status becomes
                // completed.
                item.StatusChanged += (o, a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                    {
                        dict.Fire(o, (ProgressEvtArgs)null);
                    }
                };
                // The percentage is the share of completed parts, using integer division: 3 of 8
                // done gives 300 / 8 = 37.
                averw[index] = () =>
                {
                    var di = item.Input as IDividedInput;
                    if (di != null)
                    {
                        var arr = DivideHelper.Snapshot(di);
                        if (arr.Length > 0)
                        {
                            int o = arr.Sum(x => Convert.ToInt32(WorkItem.IsCompleted(x)));
                            return (o * 100) / arr.Length;
                        }
                    }
                    // With no divided input or no parts, the item counts as either 0 or 100.
                    return Convert.ToInt32(WorkItem.IsCompleted(item)) * 100;
                };
            }
            // layout element
            else if (item.Origin is PresepOrigin)
            {
                var dict = item.StepDict();
                item.StatusChanged += (o, a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                    {
                        dict.Fire(o, (ProgressEvtArgs)null);
                    }
                };
            }


            // Registration only adds handlers; the wrap decision is always left to the next
            // filter.
            return Next.Wrap(input, call);
        }
    }
}
