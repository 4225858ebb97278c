/*
 * Drives an inkjet proof print for one work item. A context dictionary is seeded with the resource
 * holder and print interface, and the host's filter chain initialises the job. A device selector
 * supplies print parameters, and the print interface returns a feed object. Each separation gets
 * its own feed from a color hub, optionally wrapped by an injector found in the context, and the
 * feed controller pushes them all. GenericIJP2 adds a start/end handshake with the printer and a
 * process-wide error flag, so the job after a failed one starts afresh.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Beldevo.Workflow;
using Beldevo.Interop;
using Beldevo.Color.IJP;
using Beldevo.FeedDot;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Workflow.Process.IJP
{
    /// <summary>
    /// Default injector used when the context holds no IFeedingInject. Both methods return their
    /// input unchanged, so the feeds reach the controller unwrapped.
    /// </summary>
    public class FakeInject : IFeedingInject
    {
        public object Colored(object next)
        {
            return next;
        }

        public object Mono(int inx, string color, object next)
        {
            return next;
        }
    }

    [Serializable]
    public class GenericIJP : IConsumerIJP
    {
        #region IComsumer<IJPHold> 成员

        /// <summary>
        /// The order of steps matters. Init0 runs before any lookup in ctx. Init runs after the
        /// device selector has set pItem.param, so filters see the chosen parameters and may change
        /// them.
        /// </summary>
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

                // Wraps the callback chain the filters built in Init, so every report passes
                // through PrintCBEntry. Done before Init, callbacks added by filters would sit
                // outside this wrapper.
                pItem.cb = new PrintCBEntry(pItem.cb);

                ic = pItem.param; 
                string[] sepList = pItem.SepList;

                IFeedIJP feedIJP = ts.Print(ref pItem);

                ctx[typeof(IFeedIJP)] = feedIJP;
                try
                {
                    IFeedControl feedX = ctx.Find<IFeedControl>();

                    IFeedingInject inject = ctx.Find<IFeedingInject>();
                    if (inject == null)
                    {
                        inject = new FakeInject();
                    }
                    object colored = inject.Colored(feedIJP);

                    FeedDot.IFeedUtils u = COMActivator.HostCOM<FeedDot.FeedUtilsClass>(hold.COMHost);
                    IColorFeedHub hub = u.ColorHub(colored);

                    // Builds one feed per separation, in list order. The index picks the hub
                    // channel and is also passed to the injector. For example, SepList {Cyan,
                    // Magenta, Spot1} gives feeds from channels 0, 1 and 2.
                    object[] feeds = sepList.Select((color, inx) =>
                        inject.Mono(inx, color, hub.ColorFeed(inx))).ToArray();

                    // Aborting the work item while feeding cancels the printer feed. The handler
                    // is not detached here.
                    item.StatusChanged += delegate(IWorkItem o, ItemStatusChangedArgs a)
                    {
                        if (WorkItem.IsAbort(a.Changed))
                        {
                            feedIJP.Abort();
                        }
                    };
                    feedX.Feed(feeds, sepList);
                }
                finally
                {
                    // Once Print has returned, this runs whether feeding succeeds or throws. The
                    // printer job is ended and the COM reference released before Finish or Broken
                    // reaches the filters.
                    ts.EndPrint(feedIJP);

                    if (Marshal.IsComObject(feedIJP)) Marshal.ReleaseComObject(feedIJP);
                }
                f.Finish(item, ctx);

                // Marks the item Success only if nothing has completed it already.
                if(!WorkItem.IsCompleted(item))
                    item.Complete(ItemStatus.Success);
            }
            catch (Exception exp)
            {

                // Any exception from filter setup through feeding lands here. Filters learn of it
                // through Broken before the item is marked failed.
                f.Broken(item, ctx, exp);
                item.Complete(ItemStatus.FailedBak16);
            }
        }
        #endregion
    }


    /// <summary>
    /// Static flag shared by all GenericIJP2 instances. A failed print sets it, and the next job
    /// clears it and passes IsStart = true to Print2.
    /// </summary>
    internal static class PrintErrorCtl
    {
        static bool HasError;
        public static bool PrintError
        {
            get { return HasError; }
        }

        public static void SetError()
        {
            HasError = true;
        }

        public static void RemoveError()
        {
            HasError = false;
        }
    }

        [Serializable]
    public class GenericIJP2 : IConsumerIJP
    {
        /// <summary>
        /// Passed to Print2 and set to true after a previous failure. Nothing here sets it back to
        /// false.
        /// </summary>
        public bool IsStart
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to EndPrint2 and set to true when this print fails. Like IsStart, it is never set
        /// back to false here.
        /// </summary>
        public bool IsEnd
        {
            get;
            set;
        }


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

                // Unlike GenericIJP, the device selector comes from the item's step dictionary,
                // not from ctx.
                IDeviceSelector dev = item.StepDict().Find<IDeviceSelector>();


                IParamAccess ic = dev.Select(hold, item, ctx);
                pItem.param = ic;

                f.Init(item, ctx, ref pItem);

                pItem.cb = new PrintCBEntry(pItem.cb);

                string[] sepList = pItem.SepList;

                IFeedIJP feedIJP = null;
                try
                {
                    // Uses up the flag left by a failed job, so only one following job starts with
                    // IsStart set.
                    if (PrintErrorCtl.PrintError)
                    {
                        IsStart = true;
                        PrintErrorCtl.RemoveError();
                    }

                    int err = 0;
                    // Print2 reports its status through err. feedIJP is assigned and stored before
                    // the check, so the finally block can still end the print when a nonzero err
                    // throws.
                    feedIJP = ts.Print2(ref pItem, IsStart, ref err);
                    ctx[typeof(IFeedIJP)] = feedIJP;


                    if (err != 0)
                        throw new Exception("Com Error!");


                    IFeedControl feedX = ctx.Find<IFeedControl>();

                    IFeedingInject inject = ctx.Find<IFeedingInject>();
                    if (inject == null)
                    {
                        inject = new FakeInject();
                    }
                    object colored = inject.Colored(feedIJP);

                    FeedDot.IFeedUtils u = COMActivator.HostCOM<FeedDot.FeedUtilsClass>(hold.COMHost);
                    IColorFeedHub hub = u.ColorHub(colored);

                    object[] feeds = sepList.Select((color, inx) =>
                        inject.Mono(inx, color, hub.ColorFeed(inx))).ToArray();

                    item.StatusChanged += delegate(IWorkItem o, ItemStatusChangedArgs a)
                    {
                        if (WorkItem.IsAbort(a.Changed))
                        {
                            feedIJP.Abort();
                        }
                    };

                    feedX.Feed(feeds, sepList);
                }
                catch (Exception ex)
                {
                    // Records the failure twice: for this instance's end call, and through the
                    // shared flag for the next job's start call. The exception is then rethrown to
                    // the outer handler.
                    IsEnd = true;
                    PrintErrorCtl.SetError();

                    throw ex;
                }
                finally
                {
                    // If ending the print throws, that exception is handled here. The item is
                    // marked failed directly instead of reaching the outer handler.
                    try
                    {
                        ts.EndPrint2(feedIJP, IsEnd);

                        if (Marshal.IsComObject(feedIJP)) Marshal.ReleaseComObject(feedIJP);

                    }
                    catch (Exception)
                    {

                        f.Finish(item, ctx);
                        item.Complete(ItemStatus.FailedBak16);
                    }
                }
                f.Finish(item, ctx);

                if (!WorkItem.IsCompleted(item))
                    item.Complete(ItemStatus.Success);
            }
            catch (Exception)
            {
               
                // On failure the filters get Finish, whereas GenericIJP calls Broken.
                f.Finish(item, ctx);
                item.Complete(ItemStatus.FailedBak16);
            }
        }

        #endregion
    }
}
