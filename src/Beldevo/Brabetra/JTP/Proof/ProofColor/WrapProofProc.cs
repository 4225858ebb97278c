/*
 * Wrapper that claims work items whose originating document item holds a ColorDataFile. It
 * captions the item with the file's name, replaces its input with a new GenericProof and enqueues
 * it, then returns true. All other inputs return false.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Brabetra.JTP.Proof.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class WrapProofProc : WrapInputV
    {
        public override int Ordinal
        {
            get { return 20; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IWorkItem wi = input as IWorkItem;
            if (wi == null)
                return false;

            Beldevo.Workflow.Document.IDocItem pdi = wi.FindOrigin<Beldevo.Workflow.Document.IDocItem>();
            if (pdi.ItemType != typeof(ColorDataFile))
                return false;

            ColorDataFile cprofile = pdi.ItemData as ColorDataFile;
            wi.Caption = string.Format("{0}", cprofile.Name);
            wi.Input = new GenericProof();
            // The item is enqueued only after its input has been swapped, so the queue receives it
            // in its proof form.
            call.Enqueue(wi);
            return true;
        }
    }
}
