/*
 * Exposes the last error recorded for a resource as an untyped object.
 */
namespace Beldevo.Workflow.Resource
{
    public interface IResourceError
    {
        object LastError { get; }

    }
}
