/*
 * Turns print callbacks into events on the job's context. A filter added to the host's chain wraps
 * the PrintItem callback. Every progress or message report is passed to the earlier callback and
 * also fired through ctx as PrintPrgArgs or PrintMsgArgs. Finish fires one last progress value of
 * 100.
 */
using System;
using Beldevo.Color.IJP;


namespace Beldevo.Workflow.Process.IJP
{
    [Serializable]
    public class PrintPrgArgs : EventArgs
    {
        public float Progress { get; set; }
    }

    [Serializable]
    public class PrintMsgArgs : EventArgs
    {
        public string Message { get; set; }
        public MessageType MsgType { get; set; }
    }

    [Serializable]
    public class PIEventsIJP : IPlugin, IPluginInit
    {
        class CB2Events : IPrintCB
        {
            ContextDict _ctx;
            IPrintCB _next;

            public CB2Events(ContextDict ctx, IPrintCB next)
            {
                _ctx = ctx;
                _next = next;
            }

            #region IPrintCB 成员

            public void Progress(float prg)
            {
                if (_next != null)
                    _next.Progress(prg);
                // Scales the reported value by 100, so 0.25 fires Progress = 25. This matches the
                // 100 fired on Finish.
                _ctx.Fire<PrintPrgArgs>(new PrintPrgArgs { Progress = prg * 100 });
            }

            public void ReportMsg(string msg, MessageType type)
            {
                if (_next != null)
                    _next.ReportMsg(msg, type);
                _ctx.Fire<PrintMsgArgs>(
                    new PrintMsgArgs { Message = msg, MsgType = type });
            }

            #endregion
        }

        class Filter : IJPFilter
        {
            #region IJPFilter 成员

            public override void Init(IWorkItem item, ContextDict ctx,
                ref PrintItem param)
            {
                // Wraps the callback chain built so far, then lets later filters wrap it further.
                // GenericIJP wraps the final result again in PrintCBEntry.
                param.cb = new CB2Events(ctx, param.cb);
                base.Init(item, ctx, ref param);
            }

            public override void Finish(IWorkItem item, ContextDict ctx)
            {
                ctx.Fire<PrintPrgArgs>(new PrintPrgArgs { Progress = 100 });
                base.Finish(item, ctx);
            }

            public override void Broken(IWorkItem item, ContextDict ctx,
                Exception exp)
            {

                base.Broken(item, ctx, exp);
            }

            #endregion
        }

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            // The filter is chained each time the host raises Starting, not once in Initiate.
            host.Starting += (o, a) =>
            {
                FilterChain.Chain(host.Filters(), new Filter());
            };
        }

        public void Shutdown(IProcessHost host)
        {

        }

        #endregion

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {

        }
    }
}
