/*
 * Before queueing, checks the operation's JDF for check lines and adds a ProofLineExist marker to
 * the step dictionary only when they are found. A missing marker therefore means there are no
 * check lines. Wrap returns false on both of its paths.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    public class WrapProofLineSpotPolicy : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }

        public override bool Wrap(Object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
                return false;
            OperItem oper = (OperItem)item.Origin;
            
            //检查角线是否存在
            bool bExist = PreProofJDF.CheckLineExist(oper.Jdf);//check line 就是制版打印的camark round画的角线
            if (bExist)
            {
                ContextDict stepDict = item.StepDict();
                // Readers test only whether this key exists, not what the object holds.
                stepDict[typeof(ProofLineExist)] = new ProofLineExist();
            }

            return false;
        }
    }
}
