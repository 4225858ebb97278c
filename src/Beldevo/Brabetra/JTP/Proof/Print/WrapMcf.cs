/*
 * Sends divided items whose document data is a multi-color file to the MCF path. Such an item gets
 * a GenericIJP_MCF as its input and the file's name as its caption, is enqueued, and Wrap returns
 * true. Every other item returns false and is left unchanged.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.IJP;
	using Beldevo.Brabetra.JTP.Proof.ProofColor;

	[Serializable]
	public class WrapMcf : WrapInputV
	{
		public override int Ordinal
		{
			get
			{
				return 128;
			}
		}

		public override bool Wrap(object input, IEnqueue call)
		{
			var divItem = input as IDividedWorkItem;
			if (divItem == null)	// 用户活动的OnAction出错，此时item不会divide
				return false;

			ColorDataFile data
				= ExecHelper.DocItemData<ColorDataFile>(divItem);
			if (data == null || !data.IsMultiColorFile())
				return false;

			// outItem is the same object as divItem, so the new caption and input change the
			// original item.
			var outItem = divItem;
			outItem.Caption = data.Name;
			outItem.Input = new GenericIJP_MCF();

			call.Enqueue(outItem);
			return true;
		}
	}
}
