/*
 * Wraps a resource hold for the RDT process. The constructor casts the hold's instance to
 * IImageRDT and the hold itself to IComputingHold; either cast throws if the types do not match.
 * CLRHost is created from the RDT's COM host on first use and the cached value is returned
 * afterwards.
 */
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RDT;

namespace Beldevo.Workflow.Process.RDT
{
    public sealed class RDTHold
    {
        public readonly IImageRDT RDT;
        public readonly IProcessHost Host;

        private IClrHost _clr;

        public RDTHold(IResHold res)
        {
            this.RDT = (IImageRDT)res.Instance;
            Host = ((IComputingHold)res).Host;
        }

        public IComHost COMHost
        {
            get { return this.RDT.ComHost; }
        }

        public IClrHost CLRHost
        {
            get
            {
                if (_clr != null)
                {
                    return _clr;
                }
                return _clr = COMActivator.CLRHost(COMHost, "ClrHOST");
            }
        }
    }
}
