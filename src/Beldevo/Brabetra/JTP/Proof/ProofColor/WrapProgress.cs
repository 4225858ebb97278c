/*
 * Chained filter that adds progress reporting to divided work items that originate from a document
 * item, then always hands the input to the next wrapper. It fires ProgressEvtArgs on the step
 * dictionary when such an item completes. It also registers, at the item's divide index in
 * AverageWeight, a function that reports that item's completion percentage.
 */
using System;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.Progress;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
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
            // Acceptance is left entirely to the next filter in the chain.
            return Next.Acceptable(inputType);
        }

        public bool Wrap(object input, IEnqueue call)
        {
            IDividedWorkItem item = input as IDividedWorkItem;
            if (item == null)
                return Next.Wrap(input, call);
            
            if (item.Origin is Beldevo.Workflow.Document.IDocItem)
            {
                var index = (int)item.DivideIndex;
                var dict = item.StepDict();
                var weight = dict.Find<AverageWeight>();
                item.StatusChanged += (o, a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                        dict.Fire<ProgressEvtArgs>(o, null);
                };
                weight[index] = () =>
                {
                    var ipt = item.Input as IDividedInput;
                    // Items whose input is not divided report 0 percent.
                    if (ipt == null)
                        return 0;

                    var items = DivideHelper.Snapshot(ipt);
                    int count = items.Sum(o => Convert.ToInt32(o.IsCompleted()));
                    // This is integer division, so with 3 of 8 pieces completed it gives 300 / 8 =
                    // 37.
                    return count * 100 / items.Length;
                };
            }
            return Next.Wrap(input, call);
        }
    }
}
