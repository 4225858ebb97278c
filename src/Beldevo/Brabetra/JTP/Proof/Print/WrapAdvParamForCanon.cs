/*
 * Input wrapper that acts on exec items whose job ticket names the canon advanced-parameter type.
 * For those, it reads the Canon settings from the ticket and stores them in the step parameters
 * under typeof(AdvancedParamForCanon).
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForCanon : WrapInputV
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
            // The comparison ignores case, so "Canon" and "CANON" both match.
            if (string.Compare(printName, "canon", true) != 0)
                return false;
            var param = PostProofJDF.GetCanonAdvParam(oi.Jdf);
            var dict = exec.StepParam();
            dict[typeof(AdvancedParamForCanon)] = param;
            // It returns false even after storing, so it never claims the input and later wrappers
            // still see it.
            return false;
        }

    }
}
