/*
 * Reports whether processing is running and, through Snapshot, the current work items and
 * resources.
 */
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    public interface IRunMonitor
    {
        bool IsRunning();

        bool Snapshot(out IWorkItem[] item, out IResource[] res);
    }
}
