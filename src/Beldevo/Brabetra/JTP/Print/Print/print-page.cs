/*
 * Splits a divided TIFF page into one work item per color listed in the page, tags each with a
 * SpotIndex, and fires a SPOT divide event with the page index and the number of items. It returns
 * null, leaving the item undivided, when the item is not divided, needs a screen change, already
 * carries a spot or overlap index, or has no TIFF page or colors.
 */
using System;
using System.Linq;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Process.RIP;

using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Brabetra.JTP.Proof.Rip;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class DivideGrayPrintTIFSpot : WrapDivideV
    {
        public override int Ordinal { get { return 65; } }
        protected override IDividedInput Divide(IWorkItem item)
        {
            IDividedWorkItem wi = item as IDividedWorkItem;
            if (wi == null)
                return null;

            var dict = Extension.StepDict(item);
			var ppctl = dict.Find<PrintPageController>();
            if (ppctl.IsNeedChangeScreen(wi, true))
                return null;

            // Items already split by spot or overlap are passed through, so this divider does not
            // split its own output again.
            if (wi.DivideIndex is SpotIndex)
                return null;
            if (wi.DivideIndex is OverlapIndex)
                return null;

            ITiffPage tiff = item.DocItemData<ITiffPage>();
            if (tiff == null)
                return null;
            if (tiff.Colors.Count() == 0)
                return null;

            // Example: a page with three colors yields three works with SpotNo 0, 1 and 2, each
            // with TotalSpotCount 3 and its color as SpotName.
            DividedWorkV[] works = Enumerable.Range(0, tiff.Colors.Count()).Select(
                inx =>
                {
                    SpotIndex si = new SpotIndex()
                    {
                        SpotNo = inx,
                        TotalSpotCount = tiff.Colors.Count(),
                        SpotName = tiff.Colors[inx],
                    };

                    var work = DividedWorkV.Activate(item, si, item.Origin);
                    return work;
                }).ToArray();

            // The page index is the DivideIndex of the ancestor that FindAncestor finds with an
            // int index, cast to int.
            var args = new PrintDividePageEvtArgs(PrintDividePageEvtArgs.ArgType.SPOT, (int)DivideHelper.FindAncestor(wi, typeof(int)).DivideIndex, works.Count());
            item.StepDict().Fire(item, args);

            return new DividedInputListV(item, works);
        }
    }
}
