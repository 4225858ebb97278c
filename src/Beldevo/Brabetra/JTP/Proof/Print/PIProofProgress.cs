/*
 * Reports print progress for a divided work item. The filter, chained on host start, registers a
 * weight callback in AverageWeight under the item's integer index. It updates that weight from
 * local PrintPrgArgs events and fires a ProgressEvtArgs on each update. Install adds WrapProgress
 * to the input wrappers.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.IJP;
	using Beldevo.Brabetra.JTP.Progress;

	[Serializable]
	public class PIProofProgress : IPlugin, IPluginInit
	{
		#region IPluginInit 成员

		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				FilterChain.Chain(PluginHelper.Filters(host), new Filter());
			};
		}

		#endregion

		#region IPlugin 成员

		public void Shutdown(IProcessHost host)
		{
		}

		#endregion

		#region IPlugin 成员

		public void Install(IPlugSite site)
		{
			FilterChain.InstallFilter<IWrapInputV, WrapProgress>(site);
		}

		public void Uninstall(IPlugSite site)
		{
		}

		#endregion

		private class Filter : IJPFilter
		{
			public override void Init0(IWorkItem item, ContextDict ctx)
			{
				IDividedWorkItem divItem = (IDividedWorkItem)item;
				divItem = divItem.AncestorWithIndex<int>();
				int workSize = divItem.IndexOf<int>();

				ContextDict dict = item.StepDict();
				var avgWeight = dict.Find<AverageWeight>();
				float completed = 0;
				// The lambda captures completed, so the weight always reads the latest progress
				// set by the handler below.
				avgWeight[workSize] = () => completed;

				ctx.Connect<PrintPrgArgs>((o, a) => //本地通知事件
				{
					completed = a.Progress;
					dict.Fire(item, default(ProgressEvtArgs));
				});

				base.Init0(item, ctx);
			}
		}
	}
}
