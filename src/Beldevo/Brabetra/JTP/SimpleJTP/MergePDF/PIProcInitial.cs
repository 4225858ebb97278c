/*
 * Plugin that registers itself with the site and, when the host starts, appends a filter to the
 * host's filter chain. That filter's Init stores a new PDFProc in the context under the
 * ISimpleProc key, then runs the base Init.
 */
using System;

using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF {
	[Serializable]
	public class PIProcInitial : IPlugin, IPluginInit {
		public void Initiate(IProcessHost host) {
			host.Starting += (o, a) => {
				FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new InitialFilter());
			};
		}

		public void Shutdown(IProcessHost host) {
		}

		public void Install(IPlugSite site) {
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site) {
		}

        class InitialFilter : InitFilter {
            public override void Init(IWorkItem item, ContextDict ctx) {
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }
	}
}
