/*
 * Input wrapper that gives a step a default, empty set of Laserjet advanced parameters when its
 * operation's JDF declares the advanced parameter type as none.
 */
using System;
using System.Collections;
using Beldevo.Collections;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForLaserjet : WrapInputV
    {
        #region IWrapInputV Members

        public override int Ordinal
        {
            get { return -128; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var exec = input as IExecItem;
            if (exec == null)
                return false;

            // 探测可用的参数数据
            OperItem oper = exec.StepDict().Find<OperItem>();
            var advParamType = PostProofJDF.GetAdvParamType(oper.Jdf).ToLower();
            // Any type other than none leaves the step parameters as they are.
            if (string.Compare(advParamType, "none", true) != 0)
                return false;

            IDictionary dict = exec.StepParam();
            dict[typeof(AdvancedParamForLaserjet)] = new AdvancedParamForLaserjet() { };

            // False is returned on every path, including when the default was added.
            return false;
        }

        #endregion
    }
}
