/*
 * Single-method entry for adding a work item to a queue; ProcessQueue registers itself under this
 * type.
 */
namespace Beldevo.Workflow.Process
{
    public interface IEnqueue
    {
        void Enqueue(IWorkItem item);
    }
}
