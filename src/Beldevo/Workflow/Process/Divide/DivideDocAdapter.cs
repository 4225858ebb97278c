/*
 * Turns a work item whose origin is an IDocAdapter into a per-element divided input. The second
 * class also records that divided input as the product of an exec item.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// Divider for doc
    /// </summary>
    [Serializable]
    public class DivideDocAdapter : IDivideInput
    {
        #region IDivide 成员
        /// <summary>
        /// isplitter.divide
        /// </summary>
        public IDividedInput Divide(IWorkItem item)
        {
            var doc = item.Origin as IDocAdapter;
            // Items without a document origin are declined with null.
            if (doc == null) return null;
            if (item.Caption == null) item.Caption = doc.DocumentName;
            item.Enqueued(null);
            return DividedDocItem.Activate(item);
        }
        #endregion
    }
    /// <summary>
    /// Divider extends DivideDocAdapter
    /// </summary>
    [Serializable]
    public class DivideDocAdapter2 : DivideDocAdapter, IDivideInput
    {
        #region IDivide 成员
        /// <summary>
        /// iinput.divide
        /// </summary>
        public new IDividedInput Divide(IWorkItem item)
        {
            // DivideDocAdapter2 lists IDivideInput again, so calls through the interface reach
            // this method, while calls through a DivideDocAdapter reference reach the base method.
            IDividedInput di = base.Divide(item);
            if (null != di)
            {
                var ie = item as IExecItem;
                if (ie != null) ExecHelper.SetProduct(ie, di);
            }
            return di;
        }
        #endregion
    }

}
