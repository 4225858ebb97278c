/*
 * Plugin that chains an IJP filter reporting print progress to the step's OperItem under "Proof".
 * The filter posts copy and start messages in Init, an end message in Finish, and two error
 * messages in Broken. From Init0 on, it also forwards each PrintMsgArgs raised in the context,
 * mapping the message type to a numeric level. Registration happens on each host Starting event;
 * install only registers the plugin as an act sink.
 */
using System;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Proof.Print;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class PIReportMsg : IPlugin, IPluginInit
    {
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
                {
                    FilterChain.Chain<IIJPFilter>(host.Filters(), new Filter());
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

        class Filter : IJPFilter
        {
            private static EventHandler<BrokenEventArgs> _AbortHook;

            public override int Ordinal { get { return -31; } }

            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                // The OperItem is looked up once here and captured, so later PrintMsgArgs reports
                // go to this same object.
                OperItem oper = item.StepDict().Find<OperItem>();
                ctx.Connect<BrokenEventArgs>((o, a) =>
                {
                });
                ctx.Connect<PrintMsgArgs>((o, a) =>
                {
                    ReportMsg(oper, a.Message, a.MsgType);
                });
                base.Init0(item, ctx);
            }

            /// <summary>
            /// Levels: Error is 2, SysError is 3, SysWarning is 1, and any other type is 0.
            /// </summary>
            private void ReportMsg(OperItem oper, string msg, MessageType type)
            {
                int nLevel;
                switch (type)
                {
                    case MessageType.Error: nLevel = 2; break;
                    case MessageType.SysError: nLevel = 3; break;
                    case MessageType.SysWarning: nLevel = 1; break;
                    default: nLevel = 0; break;
                }

                oper.Report("Proof", msg, nLevel);
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                // base.Init runs first, so the messages are posted after the base setup.
                base.Init(item, ctx, ref param);

                OperItem oper = item.StepDict().Find<OperItem>();
                // The item must be an IDividedWorkItem; otherwise div is null and reading
                // DivideIndex throws.
                IDividedWorkItem div = item as IDividedWorkItem;
                if (div.DivideIndex is CopyIndex)
                {
                    CopyIndex copy = (CopyIndex)div.DivideIndex;
                    // CopyNo counts from zero, so the message shows it plus one; the first of
                    // three copies appears as 1 and 3.
                    oper.Report("Proof", string.Format(Resource.ReplicateCopy, item.Caption, copy.CopyNo + 1, copy.TotalCopy), 0);
                }
                oper.Report("Proof", string.Format(Resource.PrintStart, item.Caption), 0);
            }

            public override void Finish(IWorkItem item, ContextDict ctx)
            {
                // The end message is posted only after base.Finish returns.
                base.Finish(item, ctx);

                OperItem oper = item.StepDict().Find<OperItem>();
                oper.Report("Proof", string.Format(Resource.PrintEnd, item.Caption), 0);
            }

            /// <summary>
            /// Both level-2 messages are posted before base.Broken handles the exception.
            /// </summary>
            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                OperItem oper = item.StepDict().Find<OperItem>();
                oper.Report("Proof", Resource.InternalError, 2);
                oper.Report("Proof", string.Format(Resource.PrintFail, item.Caption), 2);
                base.Broken(item, ctx, exp);
            }
        }
    }
}
