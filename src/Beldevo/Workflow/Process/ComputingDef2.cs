/*
 * Forwards each started work item to an IComputing made from the item's own keyed input, while
 * tracking the items still running. Start adds the item to _run, and Item_Status removes it once
 * the item is completing or aborted. On host pre-stop, the remaining items are copied, cleared and
 * aborted on a thread-pool thread. Initiate must create the set before any Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Beldevo.Collections;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// ComputingDef2
	/// </summary>
	public class ComputingDef2 : IComputing, IPlugin2, IPluginInit2
	{
		#region Start
		private HashSet<IWorkItem> _run;

		/// <summary>
		/// Start task.
		/// </summary>
		public void Start(IResHold res, IWorkItem item)
		{
			// The item is monitored before the inner Start, so a status change raised during that
			// call is already observed.
			MonitorItem(item);

			var p = (IKeyedPackager<Type, object>)item.Input;
			var c = p.Make<IComputing>();
			c.Start(res, item);
		}
		private void MonitorItem(IWorkItem item)
		{
			lock (this)
				_run.Add(item);

			item.StatusChanged += Item_Status;
			// 在Start返回之前已经可能终止、跳过、直接失败等
			if (WorkItem.IsAbort(item))
				lock (this) _run.Remove(item);

		}
		private void Item_Status(IWorkItem item, ItemStatusChangedArgs args)
		{
			// Completing与Abort等同
			// 跳过情况下资源将不会释放，而且必须主动终止Computing
			if (WorkItem.IsCompleting(args.Changed) || WorkItem.IsAbort(args.Changed))
				lock (this) _run.Remove(item);
		}
		#endregion

		#region IPlugin2 Members
		public void Initiate(IProcessHost2 host)
		{
			_run = new HashSet<IWorkItem>();

			host.Signal.Connect<Host2PreStopArgs>(delegate(object o, Host2PreStopArgs a)
			{
				// Captures the current set, so the queued work still clears that set even if the
				// stopped handler has since set _run to null.
				var run = _run;
				ThreadPool.QueueUserWorkItem(delegate(object s)
				{
					IWorkItem[] run1;
					lock (this)
					{
						run1 = run.ToArray(); // Clone
						run.Clear();
					}

					foreach (var item in run1)
						item.Abort();
				});
			});
		}

		public void Shutdown(IProcessHost2 host)
		{
			host.Signal.Connect<Host2StoppedArgs>(delegate(object o, Host2StoppedArgs a) { _run = null; });
		}
		#endregion

		#region IPluginInit2 members
		/// <summary>
		/// Initiate objects of component.
		/// </summary>
		public void Install(IProcessHost2 host)
		{
			host.Plugin(this);
			host.Services.Register<IComputing>(this);
		}
		#endregion
	}
}
