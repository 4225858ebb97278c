/*
 * Unit of work held in a queue. It carries a caption, origin and input, a priority, timestamps for
 * enqueue, start and completion, and an ItemStatus. Enqueued binds it to a queue, Start and Abort
 * return whether they took effect, Complete sets the final status, and StatusChanged reports
 * changes.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    public delegate void ItemStatusChanged(IWorkItem item, ItemStatusChangedArgs args);

    public interface IWorkItem
    {
        string Caption { get; set; }

        object Origin { get; }

        object Input { get; set; }

        int Priority { get; set; }

        IProcessQueue Queue { get; }

        ItemStatus Status { get; }

        DateTime EnqueuedTime { get; set; }

        void Enqueued(IProcessQueue queue);

        DateTime StartTime { get; set; }

        bool Start();

        DateTime CompleteTime { get; set; }

        bool Abort();

        void Complete(ItemStatus status);

        event ItemStatusChanged StatusChanged;
    }
}
