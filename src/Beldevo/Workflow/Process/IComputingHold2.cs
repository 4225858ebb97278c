/*
 * Pairs a resource hold with the IProcessHost2 it was acquired for.
 */
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    public interface IComputingHold2
    {
        IResHold Resource{get;}

        IProcessHost2 Host {get;}
    }
}
