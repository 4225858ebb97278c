/*
 * Turns a divided work item whose origin is a TiffLayout into print input. It copies the origin's
 * caption, then builds a GenericIJP2 whose start and end flags come from the step's
 * PrintPageController. It enqueues the item and returns true; any other input returns false
 * untouched.
 */
using System;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public class WrapPrintLayout : WrapInputV
    {
        public override int Ordinal { get { return 128; } }

        public override bool Wrap(object input, IEnqueue call)
        {
            IDividedWorkItem val = input as IDividedWorkItem;
            if (val == null) { return false; }
            TiffLayout origin = val.Origin as TiffLayout;
            if (origin == null) { return false; }

            val.Caption = origin.Caption;
            GenericIJP2 gij = new GenericIJP2();
            // The step dictionary must hold a PrintPageController; if it does not, ppc is null and
            // the next call throws.
            PrintPageController ppc = val.StepDict().Find<PrintPageController>();
            gij.IsStart = ppc.IsPrintPageStart(val);
            gij.IsEnd = ppc.IsPrintPageEnd(val);
            val.Input = gij;
            call.Enqueue(val);
            return true;
        }
    }
}
