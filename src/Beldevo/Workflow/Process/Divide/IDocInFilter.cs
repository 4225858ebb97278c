/*
 * Filter yields one divided work item per input and adapter. ItemReady and DocumentReady take such
 * an item with the adapter, and ItemReady also takes an index.
 */
namespace Beldevo.Workflow.Process.Divide
{
	public interface IDocInFilter
	{
		IDividedWorkItem Filter( IWorkItem input, IDocAdapter doc );
		void ItemReady( IDividedWorkItem item, IDocAdapter doc, int inx );
		void DocumentReady( IDividedWorkItem item, IDocAdapter doc );
	}
}
