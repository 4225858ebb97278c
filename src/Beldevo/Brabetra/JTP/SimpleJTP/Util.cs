/*
 * Lets a work item that comes from a document be consumed. WrapConsumer sets such an item's Input
 * to a new Consumer, enqueues it and returns true. Every other input returns false and is not
 * passed on.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public interface IConsumer
    {
        void Consume(SimpleHost hold, IWorkItem item);
    }

    [Serializable]
    public class WrapConsumer : WrapInputV
    {
        #region IWrapInputV Members

        public override int Ordinal
        {
            get { return 20; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IWorkItem item = input as IWorkItem;

            // Non-work-item inputs are refused outright; unlike chained wrappers, nothing is
            // forwarded.
            if (item == null) return false;

            // 发布任务的条件……
            if (item.Origin is IDocItem)
            {
                item.Input = new Consumer();
                call.Enqueue(item);
                return true;
            }

            return false;
        }

        #endregion
    }
}
