/*
 * Plugin that, when the process host starts, chains an init filter which stores a new PDFProc in
 * each work item's context under the ISimpleProc type key before calling base Init.
 */
using System;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    [Serializable]
    public class PIProcInitial : IPlugin,IPluginInit
    {
        private class InitailFilter : InitFilter
        {
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // Assigning through the indexer replaces any processor already stored under this
                // key.
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }
        #region IPluginInit 成员
		public void Initiate(IProcessHost host)
		{
			host.Starting += (sender, args) =>
				{
					FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new InitailFilter());
				};
		}

		#endregion
        #region IPlugin 成员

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
    }
}
