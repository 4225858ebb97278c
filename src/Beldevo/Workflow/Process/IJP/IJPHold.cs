/*
 * Wraps an acquired IJP resource for consumers and runs the work item's consumer. IJProofing.Start
 * spawns a thread that hands a new IJPHold to the consumer in the item's input. The resource is
 * released when Consume returns or throws. The holder exposes the proof interface, the process
 * host and a CLR host created on first use.
 */
using System;
using System.Linq;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Interop;
using Beldevo.Color.IJP;

namespace Beldevo.Workflow.Process.IJP
{
    /// <summary>
    /// The holder of IJProof resource, this class is main for consumers.
    /// </summary>
    public sealed class IJPHold
    {
        public readonly IProofIJP IJP;
        public readonly IProcessHost Host;

        public IJPHold(IResHold res)
        {
            // The resource instance must be an IProofIJP and the resource itself an
            // IComputingHold; either cast fails otherwise.
            this.IJP = (IProofIJP)res.Instance;
            Host = ((IComputingHold)res).Host;
        }

        public IComHost COMHost { get { return IJP.ComHost; } }

        IClrHost _clr;

        public IClrHost CLRHost
        {
            get
            {
                if (_clr != null)
                    return _clr;
                // Created on the first read and cached for later reads.
                return _clr = COMActivator.CLRHost(COMHost, "ClrHOST");
            }
        }
    }

    [Serializable]
    public class IJProofing : IComputing, IPluginInit
    {
        // Must release res before leaving from this thread.
        void Run(IResHold res, IWorkItem item)
        {
            // The item's input is the consumer object that performs the print.
            IConsumerIJP c = (IConsumerIJP)item.Input;
            try
            {
                c.Consume(new IJPHold(res), item);
            }
            finally
            {
                res.Release();
            }
        }

        public void Start(IResHold res, IWorkItem item)
        {
            // Start returns at once. Consume and the release of the resource both run on the new
            // thread.
            Platform.StartThread(delegate(object state)
            {
                Run(res, item);
            }, null);
        }

        public void Install(IPlugSite site)
        {
            PluginHelper.Feature<IComputing>(site.Plugins, this);
        }

        public void Uninstall(IPlugSite site)
        {

        }

    }
}
