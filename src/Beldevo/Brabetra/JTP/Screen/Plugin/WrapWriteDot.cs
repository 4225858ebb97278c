/*
 * Wraps the next input wrapper so that every execution item also gets a WriteTIF2Dot run that
 * turns its rendered pages into dot-file records.
 */
using System;

using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
	[Serializable]
	public class WrapWriteDot : ChainedFilter<IWrapInputV>, IWrapInputV
	{
		public override int Ordinal { get { return -11; } }

		public bool Acceptable(Type inputType)
		{
			throw new NotSupportedException();
		}

		public bool Wrap(object input, IEnqueue call)
		{
			// Next runs first, and its result is returned unchanged.
			var wraped = Next.Wrap(input, call);
			var exec = input as IExecItem;
			if (exec != null)
			{
				var product = (IDocAdapter)exec.Product();
				WriteTIF2Dot.Init(exec, product);
			}
			return wraped;
		}
	}
}
