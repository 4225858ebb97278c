/*
 * Holds a proof color resource and runs its consumer, in the same way as IJPHold and IJProofing.
 * RunProof.Start gives the consumer in the item's input a ProofColorHold over the resource and
 * releases the resource afterwards. It calls Consume on the caller's thread, so Start returns only
 * when consuming ends.
 */
using System;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.ProofColor;
using Beldevo.Color.ProofColor;
using Beldevo.Interop;

namespace Beldevo.Workflow.Process.ProofColor
{
    /// <summary>
    /// The holder of proof color resource, this class is main for consumers.
    /// </summary>
    public sealed class ProofColorHold
    {
        public readonly IImageProofColor ProofC;
        public readonly IProcessHost Host;

        public ProofColorHold(IResHold res)
        {
            // The instance must be an IImageProofColor and the resource an IComputingHold; either
            // cast throws otherwise.
            this.ProofC = (IImageProofColor)res.Instance;
            Host = ((IComputingHold)res).Host;
        }

        public IComHost COMHost { get { return ProofC.ComHost; } }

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
    public class RunProof : IComputing, IPluginInit
    {
        public void Start(IResHold res, IWorkItem item)
        {
            IConsumerProofColor c = (IConsumerProofColor)item.Input;
            try
            {
                c.Consume(new ProofColorHold(res), item);
            }
            finally
            {
                // Release runs even when Consume throws.
                res.Release();
            }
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
