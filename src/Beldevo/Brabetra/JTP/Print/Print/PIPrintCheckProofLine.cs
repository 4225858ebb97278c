/*
 * Warns when a TIFF page's image may hold proof, calibration, missing-print or monitor lines that
 * the JDF does not ask for. The plugin puts its filter into the host's filter chain only when the
 * host raises Starting, so installing it adds nothing by itself. For each work item that has TIFF
 * page data, the filter checks the page's colors and the JDF, may fire a warning, and then hands
 * on to the base Init0.
 */
namespace Beldevo.Brabetra.JTP.Print.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.IJP;
	using Beldevo.Color;
	using Beldevo.Color.IJP;
	using Beldevo.Brabetra.JTP.Print.JDF;
	using Beldevo.Brabetra.JTP.Print;

	/// <summary>
	///  检查是否强行输出校正/校准/漏印/监控线
	/// </summary>
	[Serializable]
	public class PIPrintCheckProofLine : IPlugin, IPluginInit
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
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site)
		{
		}

		#endregion

		private class Filter : IJPFilter
		{
			public override void Init0(IWorkItem item, ContextDict ctx)
			{
				OperItem opItem = item.StepDict().Find<OperItem>();
				DivideHelper.FindOrigin<IDocItem>(item);
				ITiffPage tiff = item.DocItemData<ITiffPage>();
				// Both tests must pass before the warning is raised: the page must lack the named
				// color, and the JDF check must report lines. A missing TIFF skips both. The
				// message is only a warning, so processing goes on.
				if (tiff != null && !tiff.HasColor("PROOF200402041614"))
				{
					//检查JDF中没有印校正/校准，但图像中含有"校准/校正/漏印/监控"，则报告警
					if (PrintJDF.CheckLineExistInTif(opItem.Jdf))
						ctx.Fire<PrintMsgArgs>(new PrintMsgArgs
						{
							Message = String.Format(Resource.NoProofLineOut, tiff.SourceFile),
							MsgType = MessageType.Warn
						});
				}
				base.Init0(item, ctx);
			}
		}
	}
}
