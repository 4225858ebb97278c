/*
 * Watches divided normalizer work and fires the operation-over event once its products are joined.
 * NormDivideRunlist registers a WriteOutList monitor and a united product on each exec item it
 * divides.
 */
using System;


using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.PDF;
using Beldevo.Utils;
using Beldevo.Workflow.Process.Divide;


namespace Beldevo.Brabetra.JTP.Norm
{
        [Serializable]
    class WriteOutList : IUniteMonitor
    {
        public void United(IWorkItem input, IDocAdapter product)
        {
            IExecItem item = input as IExecItem;
            NormParam param = item.Step.Parameter as NormParam;
            param.Adapter.Release();

            IExecution exec = item.Step.Parent;
            // Only the first successor step is inspected.
            int index = item.Successor()[0];

            IExecStep step = exec[index];

            IExecItem[] its;
            // Locks on the execution so that reading the successor's items and checking their
            // products happens as one step.
            lock (exec)
            {
                its = step.Item;
                // When the successor step has exactly two items and either already has a product,
                // FireOPOver is skipped; with any other item count it always fires.
                if (its.Length == 2)
                {
                    if (its[1].Product() != null || its[0].Product() != null)
                        return;
                }
            }
            param.FireOPOver();
        }
    }
        [Serializable]
    class NormDivideRunlist : DivideDocAdapter, IDivideInput
    {
        /// <summary>
        /// Hides the base Divide; the monitor and united product are added only when division
        /// returns a result and the item is an IExecItem.
        /// </summary>
        new public IDividedInput Divide(IWorkItem item)
        {
            IDividedInput doc = base.Divide(item);
            if (doc != null)
            {
                IExecItem exec = item as IExecItem;
                if (exec == null)
                    return doc;
                UniteMonitor.Monitor(exec, new WriteOutList());
                exec.SetProduct(UnitedProductAct<ExecProduct>.Activate(exec));
            }
            return doc;
        }
    }
}
