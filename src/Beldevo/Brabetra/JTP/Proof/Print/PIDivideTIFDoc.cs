/*
 * Divider that treats a work item whose origin is a document adapter as a divisible document,
 * wrapping the item and its document in a DividedDocItemV.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
	[Serializable]
    public class DivideTIFDoc : WrapDivideV
    {
		public override int Ordinal
		{
			get { return 0; }
		}

		protected override IDividedInput Divide(IWorkItem item)
		{
			IDocAdapter doc = item.Origin as IDocAdapter;
			// Any other origin, including null, yields null rather than a divided input.
			if (doc == null)
				return null;
			return new DividedDocItemV() { Input = item, Document = doc };
		}
    }
}
