/*
 * Plugin that chains an init filter once the process host starts; for each work item that filter
 * stores a new PDFProc in the context under the ISimpleProc type key, then continues with the base
 * initialisation.
 */
using System;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	[Serializable]
	public class PIProcInitial : IPlugin, IPluginInit
	{
		

		#region IPlugin 成员

		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
				{
					FilterChain.Chain(PluginHelper.Filters(host), new InitailFilter());  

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

		#endregion

		/// <summary>
		/// 注册
		/// </summary>
		private class InitailFilter : InitFilter
		{
			public override void Init(IWorkItem item, ContextDict ctx)
			{
				ctx[typeof(ISimpleProc)] = new PDFProc();
				base.Init(item, ctx);
			}
		}

		
	}
}
