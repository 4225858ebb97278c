/*
 * A work item that is one part of a divided item, linking back to its parent and carrying an index
 * object.
 */
namespace Beldevo.Workflow.Process
{
    public interface IDividedWorkItem : IWorkItem
    {
        IWorkItem Parent
        {
            get;
        }

        object DivideIndex
        {
            get;
        }
        
    }
}
