/*
 * Wraps the next filter and, when it accepts an executable item, builds a new document adapter
 * from the item's product in order. Blank items are dropped from that adapter. The adapter is then
 * submitted to every successor step. The filter's ordinal comes from its constructor.
 */
using System;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class WrapChainOrdered : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        int _ord;
        public WrapChainOrdered(int ord)
        {
            _ord = ord;
        }

        #region IChainedFilter Members

        public override int Ordinal
        {
            get { return _ord; }
        }

        #endregion

        #region IWrapInput Members

        public bool Acceptable(Type inputType)
        {
            throw new NotImplementedException();
        }

        public bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            // Input that is not an executable item passes straight to the next filter.
            if (item == null)
                return Next.Wrap(input, call);

            if (Next.Wrap(input, call))
            {
                // Starts empty and is filled by the ordered-finish callback below.
                var org = DefaultDocAdapter.Activate(string.Empty);
                var doc = (IDocAdapter)ExecHelper.Product(item);
                ExecHelper.OrderedFinish(doc, (o, inx) =>
                {
                    // A negative index marks the end of the product, so the new adapter completes.
                    if (inx < 0)
                        org.Complete();
                    else
                    {
                        var dat = o[inx];
                        // Non-blank items go to the next free position: a product of A, blank, B
                        // gives A at 0 and B at 1.
                        if (dat.ItemType != typeof(Beldevo.Workflow.Document.BlankItem))
                            org.Ready(org.Count, dat);
                    }
                });

                var step = item.Step;
                var next = ExecHelper.Successor(step)
                    .Select(inx => step.Parent[inx]);
                // Each successor receives the same adapter.
                foreach (var t in next)
                    t.Submit(org);
                return true;
            }
            // If the next filter did not accept the item, nothing is built or submitted.
            return false;
        }
        #endregion
    }
}
