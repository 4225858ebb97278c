/*
 * Turns a work item whose origin is an IDocAdapter into a DividedDocItemV that pairs the item with
 * that document; any other origin yields null.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print {
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.Divide;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class DivideTIFList : WrapDivideV {
        public override int Ordinal {
            get {
                return 0;
            }
        }

        protected override IDividedInput Divide(IWorkItem item) {
            IDocAdapter origin = item.Origin as IDocAdapter;
            if (origin != null) {
                return new DividedDocItemV { Input = item, Document = origin };
            }
            return null;
        }
    }
}
