/*
 * For items divided by an integer index, registers a weight in AverageWeight that reads 100 once
 * the item is completed and 0 before. It also fires a ProgressEvtArgs each time a status change
 * leaves the item completed. Every input, divided or not, is then passed to the next wrapper, and
 * Acceptable accepts any type.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Brabetra.JTP.Progress;
	using Beldevo.Workflow.Process.IJP;

	[Serializable]
	public class WrapProgress : ChainedFilter<IWrapInputV>, IWrapInputV
	{
		public override int Ordinal
		{
			get
			{
				return -128;
			}
		}

		#region IWrapInputV 成员

		public bool Acceptable(Type inputType)
		{
			return true;
		}

		public bool Wrap(object input, IEnqueue call)
		{
			var item = input as IDividedWorkItem;
			if (item == null)	// 用户活动的OnAction出错，此时item不会divide
				return Next.Wrap(input, call);

			if (item.DivideIndex is int)
			{
				int inx = (int)item.DivideIndex;
				var dict = item.StepDict();

				var avgWeight = dict.Find<AverageWeight>();
				// Convert.ToInt32 turns the completed flag into 1 or 0, so the weight reads 100 or
				// 0 at the time it is queried.
				avgWeight[inx] = () => 100 * Convert.ToInt32(item.IsCompleted());

				item.StatusChanged
					+= delegate(IWorkItem o, ItemStatusChangedArgs a)
					{
						if (a.Changed.IsCompleted())
							dict.Fire(o, default(ProgressEvtArgs));
					};
			}
			return Next.Wrap(input, call);
		}
		#endregion
	}
}
