/*
 * All three calls receive the input work item with a list of divided work items, and ItemReady
 * also takes an index.
 */
using System.Collections.Generic;

namespace Beldevo.Workflow.Process.Divide
{
	public interface IDocInCopier
	{
		void Copy( IWorkItem input, List<IDividedWorkItem> list );
		void ItemReady( List<IDividedWorkItem> list, IWorkItem input, int inx );
		void DocumentReady( List<IDividedWorkItem> list, IWorkItem input );
	}
}
