/*
 * One link in an ordered filter chain: each filter carries an ordinal and the next filter, set
 * through SetNext.
 */
namespace Beldevo.Workflow.Process
{
    public interface IChainedFilter<T> where T : class
    {
        int Ordinal { get; }

        T Next { get; }

        void SetNext(T next);
    }
}
