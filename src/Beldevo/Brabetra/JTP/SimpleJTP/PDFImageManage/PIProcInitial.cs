/*
 * A plugin that, once the process host starts, adds an init filter to the host's chain. That
 * filter stores a PDFProc in each item's context under ISimpleProc, so lookups by that interface
 * get the PDF colour step.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    [Serializable]
    public class PIProcInitial : IPlugin, IPluginInit
    {
        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
            {
                //Initial
                PluginHelper.Filters(host).Chain(new InitailFilter());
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
        //Initial
        private class InitailFilter : InitFilter
        {
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // The processor is placed in the context before base.Init runs, so the base
                // initialisation already finds it there.
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }
    }
}
