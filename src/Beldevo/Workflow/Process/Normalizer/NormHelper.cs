/*
 * Routes callbacks through the platform wrapper and maps a numeric conversion result to a
 * work-item completion status.
 */
using Beldevo.Workflow.Resource.Normalizer;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Resource;
using Beldevo.PDF.Creator;

namespace Beldevo.Workflow.Process.Normalizer
{
    /// <summary>
    /// 标准转换的帮助类
    /// </summary>
    public static class NormHelper
    {
        /// <summary>
        /// 将回调包装为平台化实现
        /// </summary>
        /// <param name="inner">in</param>
        public static IPDFCreatorCallback Platformed(Beldevo.PDF.Creator.IPDFCreatorCallback inner)
        {
            return PDFCreatorCallbackGenAct.Wrapping(inner);
        }
        public static void Complete(IWorkItem item, int result)
        {
            // Result 0 completes the item as Completed and 1 as Error. Every other value, for
            // example 2 or -1, completes it as Fail.
            switch (result)
            {
                case 0:
                    item.Complete(ItemStatus.Completed);
                    break;
                case 1:
                    item.Complete(ItemStatus.Error);
                    break;
                default:
                    item.Complete(ItemStatus.Fail);
                    break;
            }
        }
    }
}
