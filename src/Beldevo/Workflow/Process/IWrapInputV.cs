namespace Beldevo.Workflow.Process
{
    /// <summary>
    ///     An input wrapper that stands in a host's ordered filter chain: the head of
    ///     the chain is asked to wrap an input, and each filter hands on to the next.
    /// </summary>
    public interface IWrapInputV : IWrapInput, IChainedFilter<IWrapInputV>
    {
    }
}
