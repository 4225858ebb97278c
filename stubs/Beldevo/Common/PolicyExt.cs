// Stand-in for the native policy extension (Beldevo.Common.PolicyExt COM interop: PolicyExtClass /
// PolicyExt), which a JTP connected on another machine than its slave's runs to attach the RIP
// policies there. All JTPs and slaves run on this machine here, so it has nothing to attach.
using System.Runtime.InteropServices;

namespace Beldevo.Common.PolicyExt
{
    public interface PolicyExt
    {
        void Process();
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C05")]
    public class PolicyExtClass : PolicyExt
    {
        public void Process()
        {
        }
    }
}
