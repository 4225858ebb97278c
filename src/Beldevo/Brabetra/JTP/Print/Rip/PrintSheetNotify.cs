/*
 * Rewrites the page bounding box in the RIP dictionaries to respect the print size limit. Both
 * plugins chain a RipFilter that appends the same Participant to the participant chain. Its
 * BuildContext runs ReportBBox before the base context build. ReportBBox uses the PrintLimitSize
 * stored on the work item's step dictionary, which decides which operator report the box goes
 * through.
 */
namespace Beldevo.Brabetra.JTP.Print.Rip {
    using Beldevo.Brabetra.JTP.Screen.Plugin;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.RIP;
    using Beldevo.Workflow.Process.RIP.Ticket;
    using System;
    using System.Collections;

    [Serializable]
    public class PIPrintSheetNotify : IPlugin, IPluginInit {
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) =>
                PluginHelper.Filters(host)
                .Chain<IRipFilter>(new Filter());
        }

        public void Shutdown(IProcessHost host) {
        }

        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site) {
        }

        public class Participant : RipParticipant {
            private IWorkItem _item;

            public override int Ordinal {
                get {
                    return 15;
                }
            }

            public Participant(IWorkItem item) {
                _item = item;
            }

            public override void BuildContext(ContextDict context) {
                var tik = context.Find<IRipWorkInfo>();
                ReportBBox(context.RipDict(), tik.Oper);
                base.BuildContext(context);
            }

            /// <summary>
            /// PageBBox holds fractions of PageSize: x values scale by PageSize[0] and y values by
            /// PageSize[1]. Example: PageSize {1000, 2000} and PageBBox {0.1, 0.2, 0.9, 0.8} give
            /// {100, 400, 900, 1600} for the limiter, and its result is divided back into
            /// fractions. The step dictionary must hold a PrintLimitSize.
            /// </summary>
            private void ReportBBox(RipDict dict, OperItem oper) {
                var ctx2 = _item.StepDict();
                var spot = ctx2.Find<Beldevo.Brabetra.JTP.Print.JDF.OverMediaParam>();
                PrintLimitSize limit = _item.StepDict().Find<PrintLimitSize>();
                var dictMedia = (IDictionary)dict[RipDictKey.PageDits];
                var dictPage = (IDictionary)dict[RipDictKey.Device];
                Single[] box = (Single[])dictPage[RipDictKey.PageSize];
                Single[] box1 = (Single[])dictPage[RipDictKey.PageBBox];
                // These multiplications change the array still stored under PageBBox, before that
                // entry is replaced below.
                box1[0] *= box[0];
                box1[2] *= box[0];
                box1[1] *= box[1];
                box1[3] *= box[1];
                box1 = limit.LimitSize(oper.Oper, box1);
                box1[0] /= box[0];
                box1[2] /= box[0];
                box1[1] /= box[1];
                box1[3] /= box[1];
                // The same PageSize array moves from the Device dictionary into the PageDits
                // dictionary.
                dictPage.Remove(RipDictKey.PageSize);
                dictMedia[RipDictKey.PageSize] = box;
                dictPage[RipDictKey.PageBBox] = box1;
            }
        }

        private class Filter : RipFilter {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
                // The new Participant is chained after whatever the base filter returns.
                return FilterChain.Chain<IRipParticipant>(base.Init(rip, item, context), new Participant(item));
            }
        }
    }

    [Serializable]
    public class PIColorPrintSheetNotify : IPlugin, IPluginInit {
        public void Initiate(Beldevo.Workflow.Process.IProcessHost host) {
            host.Starting += (o, a) =>
                PluginHelper.Filters(host)
                .Chain<IRipFilter>(new Filter());
        }

        public void Shutdown(Beldevo.Workflow.Process.IProcessHost host) {
        }

        public void Install(Beldevo.Workflow.Process.IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(Beldevo.Workflow.Process.IPlugSite site) {
        }

        private class Filter : RipFilter {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context) {
                // Reuses PIPrintSheetNotify.Participant, so the limit kind comes from the
                // PrintLimitSize on the step dictionary, not from this filter.
                return FilterChain.Chain<IRipParticipant>(base.Init(rip, item, context), new PIPrintSheetNotify.Participant(item));
            }
        }
    }
}
