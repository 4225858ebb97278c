/*
 * Supplies a divide operation that ignores both the work item and the operation and always yields
 * a one-element sequence holding a single PDF document item.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    /// <summary>
    /// 把工作对象转化成表示一个文件的文件对象
    /// </summary>
    public class JDF2DoubleBurnList : IDivideOper<IDocItem>
    {
        #region IDivodeOper<IJDFData,ISplitFile> 成员

        public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
        {
            // The PDFFile is built from an empty string and an empty int array, so nothing from
            // item or oper reaches it.
            PDFFile file = new PDFFile(string.Empty, new int[] { });
            return new PDFFile[] { file }.Cast<IDocItem>();
        }

        #endregion
    }
}
