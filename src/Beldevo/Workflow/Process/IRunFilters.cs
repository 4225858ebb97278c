/*
 * Ordered set of filters: insert one with a priority, remove one, or take an array snapshot.
 */
namespace Beldevo.Workflow.Process
{
    public interface IRunFilters<T> where T : class
    {
        void Insert(T filter, int prior);

        T[] Snapshot();

        void Remove(T filter);
    }
}
