/*
 * Input wrapper that checks the advanced-parameter type named in the item's JDF. When that type is
 * "hp", in any case, it reads the matching advanced parameters and stores them in the step
 * parameters under their type.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapAdvParamForHP : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                // Sort key among wrappers; -128 places it apart from WrapRDTParam's -10.
                return -128;
            }
        }
        public override bool Wrap(Object input, IEnqueue call)
        {
            IExecItem orignalItem = input as IExecItem;
            if (orignalItem == null) 
            { 
                return false; 
            }
            // The OperItem comes from the step dictionary, unlike WrapRDTParam, which casts the
            // item's Origin.
            OperItem operitem = orignalItem.StepDict().Find<OperItem>();
            string devParamType = Beldevo.Brabetra.JTP.Proof.JDF.PostProofJDF.GetAdvParamType(operitem.Jdf).ToLower();
            // Any other type, such as "epson", leaves the step parameters unchanged.
            if (string.Compare(devParamType, "hp", true) != 0) return false;

            AdvancedParamForHP advParam = Beldevo.Brabetra.JTP.Proof.JDF.PostProofJDF.GetHPAdvParam(operitem.Jdf);
            orignalItem.StepParam()[typeof(AdvancedParamForHP)] = advParam;
            // Returns false on every path, including after the value is stored.
            return false;
        }
    }
}
