/*
 * Reads the overlap parameters from the JDF of the item's operation and stores them in the step
 * dictionary under the OverlapParam type. Input that is not an executable item is skipped, and
 * Wrap always returns false.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow;
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class WrapPrintOverlapParam : WrapInputV
    {
        public override int Ordinal
        {
            get { return -128; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return false;

            var dict = item.StepDict();
            var task = dict.Find<OperItem>();

            OverlapParam param = PrintJDF.GetOverlapParam(task.Jdf);

            // This goes into the step dictionary itself, not the step parameters used by the
            // device and scale wrappers.
            dict[typeof(OverlapParam)] = param;
            return false;
        }
    }
}
