/*
 * Plugin that, each time its process host raises Starting, chains a filter that places a new
 * PDFProc in the context of each work item it initializes, under the ISimpleProc key.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    [Serializable]
    public class PIProcInitial : IPlugin, IPluginInit
    {
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            // The handler is registered in Initiate but runs on Starting, so the filter is chained
            // once per Starting event rather than at install.
            host.Starting += (o, a) =>
            {
                FilterChain.Chain(host.Filters(), new InitialFilter());
            };
        }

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
        private class InitialFilter : InitFilter
        {
            #region IFilterInit 成员

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // Set before base.Init so the entry already exists while the base initialization
                // runs.
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);

            }

            #endregion
        }
    }
}
