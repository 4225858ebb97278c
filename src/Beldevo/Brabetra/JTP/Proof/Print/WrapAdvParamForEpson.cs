/*
 * Input wrapper that, when the job ticket's advanced-parameter type is "epson" or "epson3", reads
 * the Epson settings into the step parameters. It never claims the input, so it returns false on
 * every path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForEpson : WrapInputV
    {
        public override int Ordinal
        {
            get { return -128; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem exec = input as IExecItem;
            if (exec == null)
                return false;

            var oi = exec.StepDict().Find<OperItem>();
            string printName = PostProofJDF.GetAdvParamType(oi.Jdf).ToLower();
            if (string.Compare(printName, "epson", true) != 0 && string.Compare(printName, "epson3", true) != 0)
                return false;

            var param = PostProofJDF.GetEpsonAdvParam(oi.Jdf);
            IDictionary dict = exec.StepParam();
            dict[typeof(AdvancedParamForEpson)] = param;
            // The same settings are also keyed by the interface so that feed-adjust consumers can
            // find them. Because AdvancedParamForEpson is a struct, each of these two assignments
            // boxes its own separate copy.
            dict[typeof(IFeedPaperAdjustInfo)] = param;
            return false;
        }
    }
}
