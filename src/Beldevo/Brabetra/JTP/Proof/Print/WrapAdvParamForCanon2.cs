/*
 * Input wrapper that, for exec items whose JDF names the advanced parameter type "canon2", reads
 * the Canon2 advanced parameters from the operation's JDF. It stores them in the item's step
 * parameters under their type.
 */
using System;

using Beldevo.Workflow.Process;

using Beldevo.Workflow.Resource;

using System.Collections;

using Beldevo.Color.IJP;
using Beldevo.Workflow.Document;

using Beldevo.Utils;

using Beldevo.Workflow.Process.IJP;

using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForCanon2 : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -128;
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            // Anything that is not an exec item is ignored.
            if (item == null)
            {
                return false;
            }

            OperItem oper = item.StepDict().Find<OperItem>();

            string JDFType = PostProofJDF.GetAdvParamType(oper.Jdf).ToLower();//获取当前的设备类型,转小写
            //通过判断设备类型确定是否使用此Filter
            if (0 != string.Compare(JDFType, "canon2", true))
            {
                return false;
            }

            AdvancedParamForCanon2 advparam = PostProofJDF.GetCanon2AdvParam(oper.Jdf);

            IDictionary paramdict = item.StepParam();
            paramdict[typeof(AdvancedParamForCanon2)] = advparam;
            // Returns false on every path, so the result does not tell whether the parameters were
            // stored.
            return false;
        }
    }
}
