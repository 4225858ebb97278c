/*
 * Service that starts computing a work item on a held resource; ComputeAcquireHost2 calls it from
 * a thread-pool thread.
 */
namespace Beldevo.Workflow.Process
{
    public interface IComputing
    {
        void Start(Workflow.Resource.IResHold res, IWorkItem item);
    }
}
