/*
 * Accepts work items whose origin is an IDocAdapter, gives them the document's name when they have
 * no caption, and divides them as one whole-document unit.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// united doc to single
    /// </summary>
    [Serializable]
    public class CompletedDoc : IDivideInput
    {
        #region IDivide 成员
        /// <summary>
        /// idivide.divide
        /// </summary>
        public IDividedInput Divide(IWorkItem item)
        {
            var doc = item.Origin as IDocAdapter;
            // Items whose origin is not a document return null.
            if (doc == null) return null;
            if (item.Caption == null) item.Caption = doc.DocumentName;
            item.Enqueued(null);
            return UnitedDocInput.Activate(item);
        }
        #endregion
    }
}
