/*
 * Divides only work items whose origin is a chaos adapter, using the base adapter's division; all
 * other items get null.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;

namespace Beldevo.Brabetra.JTP.Norm
{
    [Serializable]
    public class PreviewDivide : DivideDocAdapter, IDivideInput
    {
        public new IDividedInput Divide(IWorkItem item)
        {
            if (item.Origin is IChaosAdapter)
            {
                return base.Divide(item);
            }
            return null;
        }
    }
}
