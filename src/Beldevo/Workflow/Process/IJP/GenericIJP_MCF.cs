/*
 * Runs a print job that has no separation feeds. After the same filter and device-selector setup
 * as GenericIJP, the color data file in ctx decides the path. A feed-paper adjustment print reads
 * its limits from the item's step dictionary. Any other file is printed as a simple job straight
 * from its path. Filters get Finish on success and Broken on any exception before the item is
 * completed.
 */
using System;
using System.Linq;
using Beldevo.Workflow;
using Beldevo.Interop;
using Beldevo.Color.IJP;
using Beldevo.FeedDot;
using Beldevo.Color.ProofColor;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Resource.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Workflow.Process.IJP
{
    [Serializable]
    public class GenericIJP_MCF : IConsumerIJP
    {
        #region IComsumer<IJPHold> 成员

        public void Consume(IJPHold hold, IWorkItem item)
        {
            ContextDict ctx = new ContextDict(6);
            IPrintMan ts = hold.IJP.ComFace;
            ctx[typeof(IJPHold)] = hold;
            ctx[typeof(IPrintMan)] = ts;

            IIJPFilter f = hold.Host.RequestFilter<IIJPFilter>();
            try
            {
                f.Init0(item, ctx);

                PrintItem pItem = new PrintItem();

                IDeviceSelector dev = ctx.Find<IDeviceSelector>();

                IParamAccess ic = dev.Select(hold, item, ctx);
                pItem.param = ic;

                f.Init(item, ctx, ref pItem);

                pItem.cb = new PrintCBEntry(pItem.cb);


                ic = pItem.param;
                // The file info must be in ctx by this point, because v is dereferenced directly.
                IColorDataFileInfo v = ctx.Find<IColorDataFileInfo>();
                // Lower-cases the whole path and compares it for equality. Only a path that is
                // exactly this file name selects the adjustment print. A longer path ending in the
                // same name, such as one with a directory, goes to PrintSimpleJob.
                if (v.PathName.ToLower().CompareTo("feedpaper.tif.mcf") == 0)
                {
                    FeedPaperAdjustParam fpap = new FeedPaperAdjustParam();
                    IFeedPaperAdjustInfo fpaInfo = item.StepDict().Find<IFeedPaperAdjustInfo>();
                    // Copies the block count and the minimum and maximum limits into the struct
                    // that is passed by ref to the printer.
                    fpap.PrintBlockNum = fpaInfo.FeedPrintBlockNumber;
                    fpap.PrintMaximum = fpaInfo.FeedAdjMaximum;
                    fpap.PrintMinimum = fpaInfo.FeedAdjMinimum;

                    ts.PrintFeedPaperAdjust(ref pItem, ref fpap);
                }
                else
                {
                    ts.PrintSimpleJob(ref pItem, v.PathName);
                }
                f.Finish(item, ctx);

                if (!WorkItem.IsCompleted(item))
                    item.Complete(ItemStatus.Success);
            }
            catch (Exception exp)
            {
                f.Broken(item, ctx, exp);
                item.Complete(ItemStatus.FailedBak16);

            }
        }

        #endregion
    }
}
