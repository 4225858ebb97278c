/*
 * A process host that takes raw input through Process and announces results through Produced;
 * IProcessing2 adds the work queue plus Enqueued and ItemStarted events.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    public interface IProcessing : IProcessHost
    {
        void Process(object input);

        event EventHandler Produced;

        void FireProduced(ProducedEventArgs e);
    }

    public interface IProcessing2 : IProcessing
    {
        IProcessQueue Queue { get; }

        event EventHandler Enqueued;

        event EventHandler ItemStarted;
    }
}
