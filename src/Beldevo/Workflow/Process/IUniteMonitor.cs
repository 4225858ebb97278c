/*
 * IUniteMonitor receives an input together with the adapter it was united into. IUnitedProduct
 * exposes that adapter and takes part-start, item-ready and part-ready calls, each keyed by part
 * index.
 */
namespace Beldevo.Workflow.Process
{
	public interface IUniteMonitor
	{
		void United( IWorkItem input, IDocAdapter product );
	}

	public interface IUnitedProduct
	{
		IDocAdapter UnitedAdapter { get; }

		void PartStart( int inx, IDocAdapter doc );

		void ItemReady( int inx, Beldevo.Workflow.Document.IDocItem docItem, int itemInx );

		void PartReady( int inx, IDocAdapter doc );
	}
}
