/*
 * Divides an operation into document items: each MergedData that MergedDataParser reads from oper
 * becomes one IDocItem through ProductItemAct.Activate.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    public class JDF2MergeList : IDivideOper<IDocItem>
    {
        #region IDivideOper<IDocItem> 成员

        public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
        {
            // Select is lazy, so each item is activated only when the caller enumerates the
            // result.
            return new MergedDataParser().Parse(oper).Select<MergedData, IDocItem>(o => ProductItemAct.Activate(o));
        }
        #endregion
    }
}
