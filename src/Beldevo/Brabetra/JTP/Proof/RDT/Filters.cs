/*
 * Handles only work items that come from ColorSync: each gets a caption from its TIFF page's
 * SourceFile and its index, plus a generic RDT input, and is then enqueued. Any other item returns
 * false and is left alone.
 */
namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    using System;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.RDT;
    using Beldevo.Workflow.Document;

    [Serializable]
    public class WrapTIFColor : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return 20;   // 颜色设置
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IWorkItem item = input as IWorkItem;
            if (item == null)
                return false;
            if (item.Origin is ColorSync)
            {
                var page = ExecHelper.FindDocData<ITiffPage>(item);
                var i = DivideHelper.IndexOf<string>(item);
                // For example, a page whose SourceFile is page1 at index 2 gets the caption
                // "page1[2]".
                item.Caption = string.Format("{0}[{1}]", page.SourceFile, i);
                item.Input = new GenericRDT();
                call.Enqueue(item);
                return true;
            }
            return false;
        }
    }
}
