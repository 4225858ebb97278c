/*
 * A held resource: Hold and Instance tell what is held, and Release gives it back;
 * ComputeAcquireHost2 releases it when an item cannot start.
 */
namespace Beldevo.Workflow.Resource
{
    public interface IResHold
    {
        void Release();

        IResource Hold
        {
            get;
        }

        IResourceImp Instance
        {
            get;
        }
    }
}
