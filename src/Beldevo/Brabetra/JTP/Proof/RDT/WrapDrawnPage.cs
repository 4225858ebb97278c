/*
 * Adds progress hooks for divided work items and always passes the input on to the next wrap
 * filter. For items from a document item, it registers a weight function at the item's divide
 * index that reports the share of completed children. For items from a colour sync, it fires a
 * progress event when the item completes.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Brabetra.JTP.Proof.ProofColor;
using Beldevo.Brabetra.JTP.Proof.RDT;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public class WrapProgress : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        #region IWrapInput 成员

        public bool Acceptable(Type inputType)
        {
            throw new NotImplementedException();
        }

        public bool Wrap(object input, IEnqueue call)
        {
            var item = input as IDividedWorkItem;
            if (item == null) return Next.Wrap(input, call);
            if (item.Origin is IDocItem)
            {
                // The explicit cast needs a divide index that converts to int; the result selects
                // this item's slot in the average weight.
                var i = (int)item.DivideIndex;
                var dict = item.StepDict();
                var awc = dict.Find<Progress.AverageWeight>();
                awc[i] = () =>
                {
                    // 统计当前“大页”子项完成度 => 完成页/总页数
                    var divInput = (IDividedInput)item.Input;
                    // Before the item has a divided input, it reports 0 percent.
                    if (divInput == null) return 0f;
                    var ar = DivideHelper.Snapshot(divInput);
                    var sum = ar.Sum(o => Convert.ToInt32(WorkItem.IsCompleted(o)));
                    // Integer arithmetic: 3 of 4 children give 75, and 2 of 3 give 66.
                    return sum * 100 / ar.Length;
                };
            }// 获取颜色管理完成事件
            else if (item.Origin is ColorSync)
            {
                var dict = item.StepDict();
               
                item.StatusChanged += (o, a) =>
                {
                    // Only a change to a completed state fires the event; other status changes are
                    // ignored.
                    if (WorkItem.IsCompleted(a.Changed))
                    {
                        // 发射新事件，
                        dict.Fire(o, (Progress.ProgressEvtArgs)null);
                    }
                };
            }
            return Next.Wrap(input, call);
        }

        #endregion
    }
}
