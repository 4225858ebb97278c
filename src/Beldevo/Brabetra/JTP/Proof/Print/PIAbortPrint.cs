/*
 * Plugin that, once the host raises Starting, appends a Filter to the host's IJP filter chain. For
 * each work item, the filter chains an abort timer. When the timer fires, it force-exits the COM
 * print host with code 2 and then fires KilledPrintArgs on the context. Install registers the
 * plugin as an act sink, while Shutdown and Uninstall do nothing.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class KilledPrintArgs : EventArgs
    {
    }

    [Serializable]    
    public class PIAbortPrint:IPlugin,IPluginInit
    {
        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                FilterChain.Chain<IIJPFilter>(filters, new Filter());
            };
        }

        #endregion

        #region IPlugin Members

        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IActSink Members

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion

        class Filter : IJPFilter
        {
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                // This is a direct cast, so a COM host that does not implement IComHostRun throws
                // here rather than yielding null.
                var host = (IComHostRun)(ctx.Find<IJPHold>().COMHost as object);
                item.ChainAbortTimer(o =>
                {
                    try
                    {
                        host.ForceExit(2);
                    }
                    catch { }
                    // Because the catch above swallows any ForceExit error, this event fires
                    // whether or not the forced exit succeeded.
                    ctx.Fire<KilledPrintArgs>(new KilledPrintArgs());
                }, 7613);

                base.Init0(item, ctx);
            }
        }
    }
}
