/*
 * RIP filter that, for work that is not pre-separation, appends a participant built on
 * FilterComPageProduct's participant. The participant clears its TIFF result when the step's
 * RipDotParam asks for NoBlank and the ready page has no colors. After ripping, a missing TIFF
 * makes it fire a PrintFaceFailedEvtArgs on the step dictionary carrying the x window value parsed
 * from the work item. A blank page removed in BuildContext is therefore reported as a failed face
 * in PostRip.
 */
using System;
using System.Linq;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Print.Print;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    public class FilterComPageProduct2 : RipFilter
    {
        public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
        {
            IRipParticipant next = base.Init(rip, item, context);

            IRipWorkInfo info = context.Find<IRipWorkInfo>();
            // Pre-separation passes get the base participant unchanged, so blank pages are neither
            // dropped nor reported there.
            if (info.isPresep)
                return next;

            return FilterChain.Chain<IRipParticipant>(next, new Participant(item));
        }

        class Participant : FilterComPageProduct.Participant
        {
            IWorkItem _Item;
            public Participant(IWorkItem item)
            {
                _Item = item;
            }

            public override void BuildContext(ContextDict context)
            {
                // RipDotParam is read once here and captured by the handler below, so later
                // changes to the step dictionary do not affect it.
                RipDotParam rdp = _Item.StepDict().Find<RipDotParam>();

                base.BuildContext(context);
                context.Connect<TiffPageReadyArgs>((o, a) =>
                {
                    if (rdp.NoBlank)
                    {
                        TiffPage page = Tiff.ItemData as TiffPage;
                        if (page.Colors.Count() == 0)
                        {
                            // Clearing Tiff marks the page as blank; PostRip then sees null and
                            // fires the failure event.
                            Tiff = null;
                        }
                    }
                });
            }

            public override void PostRip(ContextDict context, int result)
            {
                base.PostRip(context, result);

                // Runs after base.PostRip, so it sees the Tiff state left by the TiffPageReady
                // handler.
                if (Tiff == null)
                {
                    int xWin = 0, yWin = 0,
                        xFace = 0, yFace = 0;
                    // ParseWorkItem fills the four values, which start at zero, from the divided
                    // item; only xWin is passed on to the event.
                    PrintPageController.ParseWorkItem(_Item as IDividedWorkItem, ref xWin, ref yWin, ref xFace, ref yFace);
                    _Item.StepDict().Fire(this, new PrintFaceFailedEvtArgs(xWin));
                }
            }
        }
    }
}
