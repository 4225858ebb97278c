/*
 * Reads the blue proof parameters from the JDF of the operation at the item's origin. It stores
 * them in the step parameters under the BlueProofParam type only when AltResXY is positive, so
 * later steps find no entry otherwise. Wrap always returns false.
 */
using System;
using Beldevo.Workflow;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Workflow.Process.IJP;
using Beldevo.RIP;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public class WrapBlueProof : WrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return false;

            // The cast throws InvalidCastException if the origin is not an OperItem.
            var oper = (OperItem)item.Origin;
            // 有修订的BlueProof版
            var param = PostProofJDF.GetBlueProof(oper.Jdf);
            if (param.AltResXY > 0)
            {
                var pd = item.StepParam();
                pd[typeof(BlueProofParam)] = param;
            }
            return false;
        }
    }
}
