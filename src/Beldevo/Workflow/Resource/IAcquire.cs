/*
 * Callback contract for a party that competes for a resource: it is asked to Compete, told when
 * Superseded, and handed the hold when Acquired.
 */
namespace Beldevo.Workflow.Resource
{
    public interface IAcquire
    {

        void Compete(ICompeting c);

        void Superseded(int priority, object state);

        void Acquired(IResHold res, int priority, object state);
    }
}
