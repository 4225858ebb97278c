/*
 * Parses the comment settings from the operation's JDF and stores them in the exec item's step
 * parameters, keyed by the CommentParam type. Wrap returns false on every path, including for
 * inputs that are not exec items.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using Beldevo.Workflow.Process;
	using Beldevo.Brabetra.JTP.Proof.JDF;

	class WrapCommentParam : WrapInputV
	{
		public override int Ordinal
		{
			get
			{
				return -128;
			}
		}

		public override bool Wrap(object input, IEnqueue call)
		{
			IExecItem execItem = input as IExecItem;
			if (execItem == null)
				return false;

			OperItem opItem = execItem.StepDict().Find<OperItem>();
			CommentParam param
				= ParseCommentParam.GetCommentParam(opItem.Jdf);
			var dict = execItem.StepParam();
			dict[typeof(CommentParam)] = param;
			return false;
		}
	}
}
