/*
 * Chains a proof colour filter that writes failures to the host's trace source. Init connects a
 * BrokenEventArgs handler on the context that traces the item caption, prefix and exception.
 * Broken fires that event and then calls the base; if either throws, it fires a second event
 * prefixed "Exception in Broken: " instead of rethrowing. Finish traces a non-zero result as an
 * error, using the result as event id, before calling the base.
 */
using System;
using System.Diagnostics;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class PITraceProof : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                PluginHelper.Filters(host).Chain(new Filter());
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

        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -37;
                }
            }

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                IProcessHost host = ctx.Find<ProofColorHold>().Host;
                EventHandler<BrokenEventArgs> exphandler = null;
                var trace = host.FindTrace();
                if (trace != null)
                {
                    if (exphandler == null)
                    {
                        exphandler = (o, a) => 
                        {
                            trace.TraceSafe(TraceEventType.Error, "{0}\n{1}\n{2}", item.Caption, a.Prefix, a.Exp);
                        };
                    }
                    // With no trace source nothing is connected, so BrokenEventArgs fired later on
                    // this context are not traced by this filter.
                    ctx.Connect(exphandler);
                }

                base.Init(item, ctx);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                // A zero result is treated as success and passed on untraced.
                if (result == 0)
                {
                    base.Finish(item, ctx, result);
                    return;
                }

                TraceSource trace = ctx.Find<ProofColorHold>().Host.FindTrace();
                if (trace != null)
                {
                    string prefix = string.Format("{0}\nFinish with {1}", item.Caption, result);
                    trace.TraceSafe(TraceEventType.Error, result, prefix);
                }
                base.Finish(item, ctx, result);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                try
                {
                    ctx.Fire(new BrokenEventArgs(exp));
                    base.Broken(item, ctx, exp);
                }
                catch (Exception e)
                {
                    // The fallback event is fired on the same context, so the handler connected in
                    // Init traces it with this prefix.
                    ctx.Fire(new BrokenEventArgs(e) { Prefix = "Exception in Broken: " });
                }
            }
        }
    }
}
