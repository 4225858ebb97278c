/*
 * Reads the scale parameters from the JDF of the operation at the item's origin and stores them in
 * the step parameters under the ScaleParam type. Input that is not an executable item is skipped,
 * and Wrap always returns false.
 */
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    public class WrapScaleParam:WrapInputV
    {
        #region IChainedFilter Members

        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null) return false;
            // The cast throws InvalidCastException if the origin is not an OperItem.
            var oper = (OperItem)item.Origin;
            ScaleParam param = JDF.PrintJDF.GetScaleParam(oper.Jdf);
            var par = Extension.StepParam(item);
            par[typeof(ScaleParam)] = param;
            return false;
        }
        #endregion
    }
}
