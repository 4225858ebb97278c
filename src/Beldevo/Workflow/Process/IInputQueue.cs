/*
 * Input queue that exposes its item list, a lock object, an array snapshot and Enqueue.
 */
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    public interface IInputQueue
    {
        IList<IWorkItem> Items { get; }

        object SyncRoot { get; }

        IWorkItem[] Snapshot();

        void Enqueue(IWorkItem item);
    }
}
