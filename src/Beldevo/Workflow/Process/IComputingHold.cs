/*
 * Pairs a resource hold with the IProcessHost it was acquired for.
 */
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    public interface IComputingHold
    {
        IResHold Resource { get; }

        IProcessHost Host { get; }
    }
}
