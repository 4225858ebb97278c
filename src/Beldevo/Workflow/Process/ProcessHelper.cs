/*
 * Extension shortcuts for process hosts. Start broadcasts ItemStartedArgs only when the item's own
 * Start succeeds. The other methods forward to ProcessingExAct and Processing.
 */
using Beldevo.Collections;

namespace Beldevo.Workflow.Process
{
	public static class ProcessHelper
	{
		public static bool Start(this IProcessHost host, IWorkItem item)
		{
			if (item.Start())
			{
				ItemStartedArgs e = new ItemStartedArgs(item);
				BroadcastHelper.Fire(host, e);

				return true;
			}
			return false;
		}

		public static IProcessing2 DefaultHost()
		{
			return ProcessingExAct.Activate();
		}

		public static void ResourceBasedV(this IProcessHost site)
		{
			Processing.ResourceBasedV(site);
		}


		public static void ResourceBased(this IProcessHost site)
		{
			Processing.ResourceBased(site);
		}

		public static void MultiResourceBased(this IProcessHost site)
		{
			Processing.MultiResourceBased(site);
		}
	}
}
