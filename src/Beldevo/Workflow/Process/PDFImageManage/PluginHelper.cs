/*
 * Helpers that tie a work item's status to the colour engine's asynchronous abort and turn a step
 * result into a final item status, plus the contract for consumers of PDF image management.
 * ChainAbort hooks an abort object to the item, and Complete maps result codes onto statuses.
 */
using System;
using Beldevo.Workflow.Process.PDFImageManage;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.PDFColor;
using Beldevo.PDFColor;

namespace Beldevo.Workflow.Process.PDFImageManage
{
    public static class PDFImageManageHelper
    {
        public static IPCAbortAsync ChainAbort(IWorkItem item, IPCAbortAsync abort)
        {
            // The instance is not stored here; the subscribed handler keeps it reachable until it
            // unsubscribes.
            new AbortChain(item, abort);
            return abort;
        }

        public static IPCAbortAsync ChainAbort(IWorkItem item, IResInstPDFColor pre)
        {
            // Uses the resource's default abort object.
            return ChainAbort(item, pre.DefAsyncAbort());
        }

        public static void Complete(IWorkItem item, int result)
        {
            // Any code other than 0 or 1, such as a negative or engine-specific value, defers the
            // item instead of failing it.
            switch (result)
            {
                case 0:
                    item.Complete(ItemStatus.Completed);
                    break;
                case 1:
                    item.Complete(ItemStatus.Error);
                    break;
                default:
                    item.Complete(ItemStatus.Deferred);
                    break;
            }
        }

        private sealed class AbortChain
        {
            private IPCAbortAsync _abort;
            public AbortChain(IWorkItem item, IPCAbortAsync abort)
            {
                ItemStatusChanged handler = item_StatusChanged;
                _abort = abort;
                item.StatusChanged += handler;
                // Subscribing first and then checking also covers an abort that was set before
                // construction: abort is called at once and the handler is removed again.
                if ((item.Status & ItemStatus.Abort) != 0)
                {
                    abort.abort();
                    item.StatusChanged -= handler;
                }
            }

            void item_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
            {
                if ((args.Changed & ItemStatus.Abort) != 0)
                {
                    _abort.abort();
                }
                // Unsubscribes once the item reaches a final status. A change carrying both the
                // abort and final flags still triggers the abort first.
                if ((args.Changed & ItemStatus.Final) != 0)
                {
                    item.StatusChanged -= item_StatusChanged;
                }
            }
        }
    }

    public interface IPDFImageManageConsumer
    {
        bool Consume(IResHold res, PDFImageManageHold hold, IWorkItem item);

        bool PreProcess(PDFImageManageHold hold, IWorkItem item);

        void FillParam(PDFImageManageHold pre, IWorkItem item, out PDFColorItem param);

        void PostProcess(PDFImageManageHold hold, IWorkItem item, int result);

        void Broken(PDFImageManageHold hold, IWorkItem item, Exception e);
    }
}
