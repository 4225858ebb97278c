/*
 * Gathers the plates a RIP produces into one TiffPage per page and publishes it when the RIP ends.
 * BuildContext puts a BuildTiffPage in front of the existing page-dot handler, so each page start
 * creates the TiffPage. A plate is then added for each PaneReadyArgs. PostRip or Broken turns the
 * page into a product and fires TiffPageReadyArgs.
 */
using Beldevo.Collections;
using Beldevo.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource.RIP;
using System;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    public class RipPartBuildTiff : RipParticipant
    {
        private TiffPage _tiff;

        private TiffPage Tiff
        {
            get { return _tiff; }
            set { _tiff = value; }
        }
        private void FireReady(ContextDict ctx)
        {
            // Tiff is cleared after activation, so a second call from PostRip or Broken does
            // nothing.
            if (Tiff == null) return;
            var prod = ProductItemAct.Activate(Tiff); Tiff = null;
            ctx.Fire(new TiffPageReadyArgs() { Item = prod });
        }
        public override int Ordinal
        {
            get
            {
                return 16;
            }
        }
        public override void BuildContext(ContextDict context)
        {
            string final;
            string path = (string)context[SaveTIFPlugin.ParamKey()];
            context.Connect<BmpRenameArgs>((s, arg) => { final = arg.FinalPathName; });
            context.Connect<PaneReadyArgs>((o, a) =>
            {
                // Plate names come from the base path stored by the filter plus the page and
                // colour numbers. Tiff must already exist from InitPage, or AddPlate throws.
                final = SaveTIFPlugin.FormatTIFName(path, a.PageNo, a.ColorNo);
                context.Fire(new BmpRawPathNameArgs() { Color = a.Color, PathName = final });
                Tiff.AddPlate(new PlateFile() { Color = a.Color, PathName = final });
            }
            );
            IPageDotEvents next = context.Find<IPageDotEvents>();
            context[typeof(IPageDotEvents)] = new BuildTiffPage(next, context)
            {
                TiffCreated = (TiffPage tiff) =>
                {
                    IRipWorkInfo info = context.Find<IRipWorkInfo>();
                    tiff.SourceFile = info.Sheet.FaceName; ;
                    Tiff = tiff;
                }
            };
            base.BuildContext(context);
        }
        public override void PostRip(ContextDict context, int result)
        {
            base.PostRip(context, result);
            FireReady(context);
        }
        public override void Broken(ContextDict context, Exception e)
        {
            base.Broken(context, e);
            FireReady(context);
        }
    }
}
