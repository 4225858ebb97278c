/*
 * Result of dividing a work item: the original input item, the list of divided parts and the host,
 * with StartDivide taking the host to run the division against.
 */
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    public interface IDividedInput
    {
        IList<IDividedWorkItem> Divided
        {
            get;
        }

        IWorkItem Input
        {
            get;
        }

        IProcessHost Host
        {
            get;
        }

        void StartDivide(IProcessHost host);
    }
}
