/*
 * Reads the copy parameters from the job ticket of the step's OperItem and stores them in the
 * step's context dictionary, keyed by the CopyParam type, so later steps can look them up. Inputs
 * that are not IExecItem are skipped.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Screen.JDF;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class WrapPrintCopyParam : WrapInputV
    {
        public override int Ordinal { get { return -128; } }
        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if((item)==null) return false;
            ContextDict dict=item.StepDict();
            OperItem oper=dict.Find<OperItem>();
            Beldevo.Brabetra.JTP.Proof.Print.CopyParam copy = JDF.PrintJDF.GetCopyParam(oper.Jdf);
            dict[typeof(Beldevo.Brabetra.JTP.Proof.Print.CopyParam)] = copy;
            // False is returned even after storing the parameters, whereas WrapPrintLayout returns
            // true only once it has enqueued the item.
            return false;
        }
    }
}
