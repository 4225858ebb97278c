/*
 * Persisted process host that turns raw input into queued work items through its IWrapInput and
 * IEnqueue plugins, and exposes its queue plus enqueue and start events through the host's Signal.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Persist]
    public class ProcessingEx : Processing,
        IProcessing2
    {

        [WatchUpdate]
        public override void Process(object input)
        {
            IWrapInput wrap = Plugins.Request<IWrapInput>();
            IEnqueue enq = Plugins.Request<IEnqueue>();
            // When Wrap returns false the input was not handled, and the call fails with an
            // exception.
            if (wrap.Wrap(input, enq))
            {
                return ;
            }
            throw new Exception("unrecognized input");
        }

        #region IProcessing2 Members

        public IProcessQueue Queue
        {
            get
            {
                // Requested afresh on each read; nothing is cached.
                return Plugins.Request<IProcessQueue>();
            }
        }

        public event EventHandler Enqueued
        {
            [PersistIrrelevant]
            add
            {
                // Handlers get the ItemEnqueuedArgs that ProcessQueue.Enqueue fires when that
                // queue is installed on this host.
                Signal.Connect(typeof(ItemEnqueuedArgs), value);
            }
            [PersistIrrelevant]
            remove
            {
                Signal.Disconnect(typeof(ItemEnqueuedArgs), value);
            }
        }

        public event EventHandler ItemStarted
        {
            [PersistIrrelevant]
            add
            {
                Signal.Connect(typeof(ItemStartedArgs), value);
            }
            [PersistIrrelevant]
            remove
            {
                Signal.Disconnect(typeof(ItemStartedArgs), value);
            }
        }

        #endregion
    }
}
