/*
 * Queue of work items: NextWork picks the item to run, Snapshot returns a copy, Delete requests
 * removal, and Items with SyncRoot give locked access to the live list.
 */
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    public interface IProcessQueue : IEnqueue
    {
        object SyncRoot { get; }

        IList<IWorkItem> Items { get; }

        IWorkItem NextWork();

        IWorkItem[] Snapshot();

        void Delete(IWorkItem item);
    }
}
