/*
 * Adds a parameter filter to the process host's filter chain when the host starts, so each work
 * item's PDFParam gets the PDFColor component's default asynchronous abort object before the later
 * filters run.
 */
using System;

using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource.PDFColor;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	[Serializable]
	public class PIDefaultAsyncAbort : IPlugin, IPluginInit
	{
		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				FilterChain.Chain(PluginHelper.Filters(host), new ParamFilter());
			};
		}

		public void Shutdown(IProcessHost host)
		{
		}

		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site)
		{
		}

		private class ParamFilter : Filter
		{
			public override int Ordinal { get { return -7; } }

			public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
			{
				SimpleHost hold = ctx.Find<SimpleHost>();
				IPDFColorFace pdfcolor = (hold.ResComHost as IResInstPDFColor).COM_PDFColorFace;
				PDFParam paramInfo = param.param as PDFParam;
				// Requires the SimpleHost resource to implement IResInstPDFColor and param.param
				// to be a PDFParam; the abort is set before base.Param so later filters see it.
				paramInfo.SetAbort(pdfcolor.DefaultAsyncAbort(), item);
				base.Param(item, ctx, ref param);
			}
		}
	}
}
