/*
 * Splits one work item into an IDividedInput that describes its parts.
 */
namespace Beldevo.Workflow.Process
{
    public interface IDivideInput
    {
        IDividedInput Divide(IWorkItem item);
    }
}
