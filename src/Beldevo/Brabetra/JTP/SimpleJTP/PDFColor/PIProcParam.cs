/*
 * Plugin that, when the host starts, chains a filter onto the host's filters. The filter builds
 * the PDFParam for each divided work item and stores it in the processing item before passing
 * control down the chain.
 */
using System;

using Beldevo.Collections;

using Beldevo.Workflow;
using Beldevo.Workflow.Process;

using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	/// <summary>
	/// 油墨印刷组件参数插件，主要用于获取组件参数。
	/// 本组件通常最后被添加，由于其Ordinal值最小，因此优先于其它在该会话的实体化执行。
	/// </summary>
	[Serializable]
	public class PIProcParam : IPlugin, IPluginInit
	{
		private class ParamFilter : Filter
		{
			public override int Ordinal { get { return (-8); } }
			/// <summary>
			/// Finds the operation, origin PDF and divide index of the work item, and attaches the
			/// callback chain and ticket before ParseParam. The step dictionary must hold a
			/// PDFColorTicketBuilder under typeof(PDFColorTicket), or the cast throws.
			/// </summary>
			public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
			{
				ContextDict step = item.StepDict();
				OperItem oper = step.Find<OperItem>();
				PDFFile source = DivideHelper.FindOrigin<PDFFile>(item);
				int index = (int)((IDividedWorkItem)item).DivideIndex;
				PDFParam pp = new PDFParam() { Oper = oper, Source = source, DividedIndex = index };
				PDFColorTicketBuilder builder = (PDFColorTicketBuilder)step[typeof(PDFColorTicket)];
				pp.SetProcCB(param.cb, builder.GetSoptColorParam());
				pp.SetTicket(builder.GetTicket());
				pp.ParseParam();
				param.param = pp;
				// The chain continues only after param.param is set.
				base.Param(item, ctx, ref param);
			}
		}
		
		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				IFeatures inputs = PluginHelper.Filters(host);
				ParamFilter filter = new ParamFilter();
				FilterChain.Chain<IFilter>(inputs, filter);
			};
		}

		public void Shutdown(IProcessHost host) { }

		public void Install(IPlugSite site) { site.RegisterActSink(this); }

		public void Uninstall(IPlugSite site) { }
	}
}
