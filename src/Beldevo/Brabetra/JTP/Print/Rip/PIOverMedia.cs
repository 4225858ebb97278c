/*
 * Aborts a print job when the rendered page is larger than the media. The plug-in chains a RIP
 * filter when the host starts, and that filter adds a Participant for each work item. After the
 * base RIP parameters are set, the participant converts the page size, with its extension scale,
 * to millimetres and compares it with the device media. If the page is too large and
 * OverMediaParam marks neither overlap nor over-media, it reports, fires a face-failed event with
 * the page count, and aborts the item.
 */
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.RIP;
using Beldevo.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using System;
using System.Collections;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    [Serializable]
    public class PIOverMedia : IPlugin, IPluginInit
    {
        #region IPluginInit 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                FilterChain.Chain<IRipFilter>(filters, new Filter());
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

        class Participant : RipParticipant
        {
            /// <summary>
            /// The work item this participant was created for; its step dictionary supplies
            /// OverMediaParam and receives the failure event.
            /// </summary>
            IWorkItem _item;
            public override int Ordinal
            {
                get { return 14; }
            }
            public Participant(IWorkItem item)
            {
                _item = item;
            }
            public override void RipParam(ContextDict context, ref RipItem item)
            {
                // The base call runs first so that the RIP dictionary read by CalcOverMedia is
                // already filled.
                base.RipParam(context, ref item);

                #region check OverMedia
                var stepDict = _item.StepDict();
                // 2023/9/19 OverMedia在OperExec时无法反映大页缩小特性
                var overInfo = stepDict.Find<OverMediaParam>();
                var divItem = _item as IDividedWorkItem;
                // overlap，control版超出不考虑。
                if (overInfo.IsOverlap || overInfo.IsOverMedia)
                    return;

                // 只对着墨板超幅进行提示，不考虑overlap，control版超出不考虑。
                if (!CalcOverMedia(context))
                {
                    var winfo = context.Find<IRipWorkInfo>();
                    var oper = winfo.Oper;
                    var report = string.Format(Resource.OverMedia, winfo.Sheet.FaceName);
                    oper.Report("print", report, 2);
                    IWorkItem task = winfo.Item;
                    // ParseWorkItem fills all four counters, but only pageCount is used, in the
                    // failure event.
                    int pageCount = 0, copyCount = 0, copyIndex = 0, LiuShuiNO = 0;
                    PrintPageController.ParseWorkItem(divItem,
                    ref pageCount, ref copyCount, ref copyIndex, ref LiuShuiNO);

                    stepDict.Fire(item, new PrintFaceFailedEvtArgs(pageCount));
                    if (winfo.isPresep)
                        task = DivideHelper.AncestorWithOrigin<IDocItem>(task);
                    // For pre-separated work, the document-item ancestor is aborted instead of the
                    // RIP item itself.
                    task.Abort();
                    return;
                }
                #endregion

            }
            /// <summary>
            /// Returns true when the page fits. The size is a box in points, and 25.4/72 converts
            /// it to millimetres: a 612-point width is 215.9 mm.
            /// </summary>
            bool CalcOverMedia(ContextDict context)
            {
                var rip = RipDictHelper.RipDict(context);
                var sizeInfo = (IDictionary)rip[RipDictKey.SizeDict];
                var size = (float[])sizeInfo[RipDictKey.Size];
                var devParam = rip.DeviceDict();
                var rw = (size[2] - size[0]) * 25.4f / 72f;
                var rh = (size[3] - size[1]) * 25.4f / 72f;
                var media = (float[])devParam[RipDictKey.Media];
                var scaleInfo = (IDictionary)rip[RipDictKey.ScaleDict];
                var scaleExt = (float[])scaleInfo[RipDictKey.ExtensionScale];
                // The extension scale multiplies the width and height separately before the
                // comparison.
                rw *= scaleExt[0];
                rh *= scaleExt[1];

                // A 1 mm tolerance applies: with scale 1 and 210 mm media, 215.9 mm fails, while
                // 210.8 mm passes.
                if (rw > media[0] + 1f || rh > media[1] + 1f)
                {
                    return false;
                }
                return true;
            }
        }
        #region RipFilter
        class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                return FilterChain.Chain<IRipParticipant>(
                    base.Init(rip, item, context),
                    new Participant(item));
            }
        }

        #endregion
    }
}
