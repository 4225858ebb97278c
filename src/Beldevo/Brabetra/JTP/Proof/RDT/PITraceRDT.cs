/*
 * Plugin that writes processing failures of RDT work items to the host's trace. Its filter
 * subscribes to BrokenEventArgs on the context in Init; Broken fires that event, so each failure
 * is logged by the handler set up earlier. Nonzero finish results are traced too. The order of
 * Init before Broken matters, because without the subscription fired events reach no handler from
 * this filter.
 */
using System;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public class PITraceRDT : IPlugin, IPluginInit
    {
        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get { return -37; }
            }
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                var host = ctx.Find<RDTHold>().Host;
                var trace = host.FindTrace();
                if (trace != null)
                {
                    // The handler captures item, so each logged failure carries this item's
                    // caption followed by the event's prefix and exception.
                    ctx.Connect<BrokenEventArgs>((o, a) =>
                    {
                        trace.TraceSafe(System.Diagnostics.TraceEventType.Error, "{0}\n{1}\n{2}", item.Caption, a.Prefix, a.Exp);
                    });
                }
                base.Init(item, ctx);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                // Zero is treated as success and is not traced.
                if (result == 0)
                {
                    base.Finish(item, ctx, result);
                    return;
                }
                var host = ctx.Find<RDTHold>().Host;
                var trace = host.FindTrace();
                if (trace != null)
                {
                    string msg = string.Format("{0}\nFinish with {1}", item.Caption, result);
                    // The result code is passed to the trace along with the message, next to the
                    // caption and code in the text.
                    trace.TraceSafe(System.Diagnostics.TraceEventType.Error, result, msg);
                }
                base.Finish(item, ctx, result);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                try
                {
                    // If either firing the event or base Broken throws, the catch fires again with
                    // a prefix, so that exception is traced instead of escaping.
                    ctx.Fire(new BrokenEventArgs(exp));
                    base.Broken(item, ctx, exp);
                }
                catch (Exception e)
                {
                    ctx.Fire(new BrokenEventArgs(e) { Prefix = "Exception in Broken: " });
                }
            }
        }

        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            host.Starting += new EventHandler((o, a) =>
            {
                var filters = host.Filters();
                filters.Chain(new Filter());
            });
        }

        public void Shutdown(IProcessHost host)
        {
        }

        #endregion
        #region IPlugin Members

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
