/*
 * Plugin that chains a filter when the host starts. In its Param stage the filter stores a ProcCB
 * in the context under the IProcCB type key. That callback writes each message to the step's
 * OperItem with source "Processor", then passes messages and progress on to the callback already
 * in the processor item.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>Plugin to Report Message To OperItem</summary>
    [Serializable]
    public class PIMsgReporter : IPlugin, IPluginInit
    {
        /// <summary>
        /// Wraps another IProcCB. When Next is null, only the OperItem gets messages and progress
        /// reports go nowhere.
        /// </summary>
        public class ProcCB : IProcCB
        {
            private IProcCB _next;
            private OperItem _oper;

            public IProcCB Next
            {
                get { return _next; }
                set { _next = value; }
            }

            public OperItem Oper
            {
                get { return _oper; }
                set { _oper = value; }
            }

            public void Progress(float val)
            {
                if (Next != null)
                    Next.Progress(val);
            }

            public void ReportMsg(string msg, MessageType type)
            {
                // Oper is used without a null check, so it must be set before any message arrives;
                // the severity reaches Report as its enum integer.
                Oper.Report("Processor", msg, (int)type);
                if (Next != null)
                    Next.ReportMsg(msg, type);
            }
        }

        private class MsgFilter : Filter
        {
            public override int Ordinal
            {
                get { return FilterOrder.Initial; }
            }

            public override void Param(IWorkItem item, ContextDict ctx,
                ref SimpleProcItem param)
            {
                // param.cb itself is left as it was; the wrapper goes only into ctx, and its Next
                // points at that earlier callback.
                ctx[typeof(IProcCB)] = new ProcCB()
                {
                    Next = param.cb,
                    Oper = item.StepDict().Find<OperItem>()
                };

                base.Param(item, ctx, ref param);
            }
        }

        public void Initiate(IProcessHost host)
        {
            // A new MsgFilter is chained on each Starting event.
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), (IFilter)new MsgFilter());
        }

        public void Shutdown(IProcessHost host)
        {
            // nothing
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
            // nothing
        }
    }
}
