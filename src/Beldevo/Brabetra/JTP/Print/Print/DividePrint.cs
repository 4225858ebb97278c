/*
 * Splits a TIFF page work item into one child work item per copy when the step's copy parameter
 * asks for more than one. Divide returns null for input that is not a divided work item, already
 * has a copy, spot or overlap index, or has no TIFF page data. Replicate builds the children,
 * fires a progress event with their count and wraps them with the parent in a divided input list.
 */
using System;
using Beldevo.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Workflow;
using System.Linq;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Brabetra.JTP.Progress;
using Beldevo.Brabetra.JTP.Proof.Print;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class DividePrintTIFCopy : WrapDivideV
    {
        #region IChainedFilter Members

        public override int Ordinal
        {
            get { return 64; }
        }

        protected override IDividedInput Divide(IWorkItem item)
        {
            var item2 = item as IDividedWorkItem;
            if (item2 == null) return null;

            // 既不是页面内分色数据，也不是Overlap层
            if (item2.DivideIndex is CopyIndex) return null;
            if (item2.DivideIndex is SpotIndex) return null;
            if (item2.DivideIndex is OverlapIndex) return null;

            var page = ExecHelper.DocItemData<ITiffPage>(item);
            if (page == null) return null;

            var dict2 = Extension.StepDict(item);
            var copy = dict2.Find<CopyParam>();

            // 不用拆分
            if (copy.Copies == 1) return null; // 已经没有拆分的情况

            // Copies of 1 has already returned null, so this path runs for any other count.
            return Replicate(item, ref copy);
        }

        static IDividedInput Replicate(
            IWorkItem item, ref CopyParam copy)
        {
            var copies = copy.Copies;
            // Copies 3 gives indices {0,3}, {1,3} and {2,3}, and each child is activated from the
            // same parent and origin.
            var ar = Enumerable.Range(0, copies)
                .Select(
                    inx =>
                    {
                        // The struct is filled field by field without new, which compiles only
                        // because CopyNo and TotalCopy are the fields it needs assigned.
                        CopyIndex index;
                        index.CopyNo = inx;
                        index.TotalCopy = copies;
                        return DividedWorkV.Activate(item, index, item.Origin);
                    })
                .ToArray();
            var dict2 = Extension.StepDict(item);
           // 2023/4/25 通知进度
           PrintDividePageEvtArgs args = new PrintDividePageEvtArgs(PrintDividePageEvtArgs.ArgType.COPY, 0, ar.Count());
           // The event carries the COPY kind, 0 and the number of children built, so listeners
           // learn how many copies to expect.
           dict2.Fire(item, args);

            return new DividedInputListV(item, ar);
        }

        #endregion
    }
}
