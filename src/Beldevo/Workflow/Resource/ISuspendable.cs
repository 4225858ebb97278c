/*
 * Anything that can be suspended or resumed through a settable Suspend flag.
 */
namespace Beldevo.Workflow.Resource
{
    public interface ISuspendable
    {
        bool Suspend { get; set; }
    }
}
