/*
 * Reads HP3 advanced print parameters from the operation's JDF and stores them in the step
 * parameters, keyed by type, but only when the JDF's advanced parameter type is "hp3" in any
 * letter case.
 */
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForHP3 : WrapInputV
    {
        #region IWrapInputV 
        public override int Ordinal
        {
            get
            {
                // This fixed ordinal of -128 places this wrapper relative to other wrappers by
                // their Ordinal values.
                return -128;
            }
        }
        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (null == item)
            {
                return false;
            }
            ContextDict dict = item.StepDict();
            var peek = dict.Find<OperItem>();
            string advType = PostProofJDF.GetAdvParamType(peek.Jdf).ToLower();
            if(string.Compare(advType , "hp3" ,true) != 0)
            {
                return false;
            }
            AdvancedParamForHP3 advParam = PostProofJDF.GetHP3AdvParam(peek.Jdf);
            System.Collections.IDictionary param = item.StepParam();
            param[typeof(AdvancedParamForHP3)] = advParam;
            // The method returns false on every path, including after the parameters are stored.
            return false;
        }
        #endregion 
    }
}
