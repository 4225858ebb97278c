/*
 * A competition for one resource: Hold tells whether the resource is already held, and Compete
 * enters a bid with a priority and state. IMultiAware adds a Winning callback carrying an
 * IMultiAcquire, which exposes its resource, a Content flag and CancelAcquire.
 */
namespace Beldevo.Workflow.Resource
{
    public interface ICompeting
    {
        IResource Resource
        {
            get;
        }

        bool Hold
        {
            get;
        }

        void Compete(IAcquire request, int priority, object state);
    }

    public interface IMultiAcquire
    {
        IResource Resource { get; }

        bool Content { get; }

        void CancelAcquire();
    }

    public interface IMultiAware : IAcquire
    {
        void Winning(IMultiAcquire res, int priority, object state);
    }
}
