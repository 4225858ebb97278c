/*
 * Implementation state of a resource: available, unusable, and a settable Suspend flag.
 */
namespace Beldevo.Workflow.Resource
{
    public interface IResourceImp
    {
        bool Available { get; }

        bool Suspend { get; set; }

        bool Unusable { get; }
    }
}
