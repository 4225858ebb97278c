/*
 * Abstract process host whose Produced event and FireProduced go through the host's Signal, keyed
 * by ProducedEventArgs, with no delegate field. Its static helpers fill a site with a complete
 * plugin set: a queue, input wrapping, a resource manager, an enqueue trigger, a run monitor,
 * compute acquisition and transient filters.
 */
using System;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost.Persist;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public abstract class Processing : ProcessImp,
        IProcessing
    {
        #region IProcessing Members

        public abstract void Process(object input);

        public event EventHandler Produced
        {
            [PersistIrrelevant]
            add
            {
                Signal.Connect(typeof(ProducedEventArgs), value);
            }
            [PersistIrrelevant]
            remove
            {
                Signal.Disconnect(typeof(ProducedEventArgs), value);
            }
        }

        public void FireProduced(ProducedEventArgs e)
        {
            Signal.Fire(typeof(ProducedEventArgs), e);
        }

        #endregion

        /// <summary>
        /// Uses ProcessQueueV and Wrap2FiltersV in place of the activated queue and WrapInput.
        /// </summary>
        public static void ResourceBasedV(IProcessHost site)
        {
            site.Install(new ProcessQueueV());
            site.Install(new Wrap2FiltersV());
            site.Install(new ResourceMan());
            site.Install(new EnqueueTrigger());
            site.Install(new RunMonitor());
            site.Install(new ComputeAcquire());
            site.Install(new TransientFilters());
        }

        public static void ResourceBased(IProcessHost site)
        {
            // The queue is whatever ProcessQueueAct.Activate() yields, cast to IPluginInit.
            site.Install((IPluginInit)ProcessQueueAct.Activate());
            site.Install(new WrapInput());
            site.Install(new ResourceMan());
            site.Install(new EnqueueTrigger());
            site.Install(new RunMonitor());
            site.Install(new ComputeAcquire());
            site.Install(new TransientFilters());
        }

        /// <summary>
        /// Same set as ResourceBased, except that ComputeAcquire2 replaces ComputeAcquire.
        /// </summary>
        public static void MultiResourceBased(IProcessHost site)
        {
            site.Install((IPluginInit)ProcessQueueAct.Activate());
            site.Install(new WrapInput());
            site.Install(new ResourceMan());
            site.Install(new EnqueueTrigger());
            site.Install(new RunMonitor());
            site.Install(new ComputeAcquire2());
            site.Install(new TransientFilters());
        }
        
    }
}
