/*
 * Status helpers for work items. The ref ItemStatus methods move a status through Waiting,
 * Starting, Running, Completing and Complete, with Abort as a separate flag, and return the flags
 * they added, or 0 when the move does not apply. The extension methods read an item's Status. The
 * chaining helpers subscribe to StatusChanged to run timers, pass aborts to children, and complete
 * a parent once its children complete.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Beldevo.Threading;

using System.Linq;

namespace Beldevo.Workflow.Process
{
	public static class WorkItem
	{
		#region Start

		/// <summary>
		/// Status helper, change work item status to <code>ItemStatus.Starting</code>.
		/// </summary>
		/// <param name="status">the referenced input status</param>
		/// <returns>the flags added</returns>
		public static ItemStatus Start(ref ItemStatus status)
		{
			ItemStatus sta = status;
			// Aborted, completed, running or starting statuses cannot start again; FlagRun records
			// that a start succeeded, which NeverRun reads.
			if ((sta & ItemStatus.Abort) != 0)
				return 0;
			if ((sta & ItemStatus.Complete) != 0)
				return 0;
			if (IsRunOrStart(sta))
				return 0;
			status |= ItemStatus.Starting;
			status |= ItemStatus.FlagRun; // only when started
			status &= ~ItemStatus.Waiting;

			return ItemStatus.Starting | ItemStatus.FlagRun;
		}


		public static ItemStatus Started(ref ItemStatus status)
		{
			status |= ItemStatus.Running;
			status &= ~ItemStatus.Starting; //remove 'starting'
			return ItemStatus.Running;
		}


		#endregion

		#region Abort

		/// <summary>
		/// Status helper, change work item status to Abort
		/// </summary>
		public static ItemStatus Abort(ref ItemStatus status)
		{
			ItemStatus sta = status;
			if ((sta & ItemStatus.Abort) != 0)
				return 0;
			if ((sta & ItemStatus.Complete) != 0)
				return 0;
			status |= ItemStatus.Abort;
			// A status that is 0 or waiting completes at once as Aborted, while a running or
			// starting status only gains Abort. The result is every flag added; e.g. from Waiting
			// it holds Abort, Aborted and Completing.
			if (sta == 0 || IsWaiting(sta))
				Complete(ref status, ItemStatus.Aborted);

			return status & ~sta;
		}

		#endregion

		#region Complete

		/// <summary>
		/// Status helper, change work item status to complete.
		/// </summary>
		/// <param name="status">the referenced input status</param>
		/// <param name="result">the completing status</param>
		/// <returns>the flags added</returns>
		public static ItemStatus Complete(ref ItemStatus status, ItemStatus result)
		{
			// Completion is refused while Starting. The Complete bit is masked out of result, so
			// completing takes two steps: this sets Completing, and Over swaps it for Complete.
			if (IsStarting(status))
				return 0;
			result &= ~ItemStatus.Complete;

			if (NotComplete(status))
			{
				ItemStatus old = status;
				status &= ~ItemStatus.Waiting;
				status &= ~ItemStatus.Running;
				status |= result;
				status |= ItemStatus.Completing;

				return status & ~old;
			}
			else
				return 0;
		}

		public static ItemStatus Over(ref ItemStatus status)
		{
			status |= ItemStatus.Complete;
			// remove the working flag
			status &= ~ItemStatus.Completing;
			return ItemStatus.Complete;
		}

		public static ItemStatus Revive(ref ItemStatus status)
		{
			// Resets only a status that is neither waiting nor running, replacing every flag,
			// Abort and FlagRun included, with Waiting.
			if ((status & ItemStatus.Waiting) != 0)
				return 0;
			if ((status & ItemStatus.Running) != 0)
				return 0;

			status = ItemStatus.Waiting;
			return ItemStatus.Waiting;
		}
		#endregion

		#region Status

		public static bool IsWaiting(ItemStatus status)
		{
			return 0 != (status & ItemStatus.Waiting);
		}

		public static bool IsStarting(ItemStatus status)
		{
			return 0 != (status & ItemStatus.Starting);
		}

		public static bool IsRunning(ItemStatus status)
		{
			return 0 != (status & ItemStatus.Running);
		}

		public static bool IsRunOrStart(ItemStatus status)
		{
			status &= ItemStatus.Running | ItemStatus.Starting;
			return 0 != status;
		}

		public static bool NeverRun(ItemStatus status)
		{
			return 0 == (status & ItemStatus.FlagRun);
		}

		public static bool IsAbort(this ItemStatus status)
		{
			return 0 != (status & ItemStatus.Abort);
		}

		public static bool NotComplete(ItemStatus status)
		{
			status &= ItemStatus.Complete | ItemStatus.Completing;
			return 0 == status;
		}

		public static bool IsCompleting(ItemStatus status)
		{
			return 0 != (status & ItemStatus.Completing);
		}

		public static bool IsCompleted(this ItemStatus status)
		{
			return 0 != (status & ItemStatus.Complete);
		}

		#endregion


		public static bool IsWaiting(this IWorkItem item)
		{
			return 0 != (item.Status & ItemStatus.Waiting);
		}

		public static bool IsRunning(this IWorkItem item)
		{
			return 0 != (item.Status & ItemStatus.Running);
		}

		public static bool NeverRun(this IWorkItem item)
		{
			return NeverRun(item.Status);
		}

		public static bool IsAbort(this IWorkItem item)
		{
			return 0 != (item.Status & ItemStatus.Abort);
		}

		public static bool IsCompleted(this IWorkItem item)
		{
			return 0 != (item.Status & ItemStatus.Complete);
		}


		#region Callback with Timer


		/// <summary>
		/// Timed Out call with work item completing check
		/// </summary>
		public static IDisposable TimerOut(this IWorkItem item, WaitCallback call, int timeout)
		{
			// The callback is wrapped by the platform when a host exists, and the timer skips it
			// if the item has completed by the time it fires.
			if (Platform.Host != null) call = Platform.WrapCall(call);

			return
				TimerHelper.CallOnce(
					delegate (object state)
					{
						IWorkItem work = (IWorkItem)state;
						if (!IsCompleted(work)) call(work);
					}, item, timeout);
		}

		public static void ChainTimerOut(this IWorkItem item, WaitCallback call, int timeout)
		{
			// A StatusChanged handler disposes the timer once a change carries Complete; the
			// handler itself stays subscribed.
			item.StatusChanged += DefuseOnComplete(TimerOut(item, call, timeout));
		}

		public static ItemStatusChanged DefuseOnComplete(IDisposable timer)
		{
			return
				delegate (IWorkItem work, ItemStatusChangedArgs e)
				{
					if (IsCompleted(e.Changed))
						timer.Dispose();
				};
		}


		#endregion


		#region Continue call with Abort


		class AbortMonitor
		{
			WaitCallback _call;
			int _timeout;

			public static ItemStatusChanged Monitor(WaitCallback call, int timeout)
			{
				return new AbortMonitor(call, timeout).StatusCall;
			}

			private AbortMonitor(WaitCallback call, int timeout)
			{ _call = call; _timeout = timeout; }

			private void StatusCall(IWorkItem work, ItemStatusChangedArgs e)
			{
				// Acts only on the first change carrying Abort: it unsubscribes itself, then
				// starts a timer that is defused if the item completes.
				if (!IsAbort(e.Changed))
					return;

				work.StatusChanged -= StatusCall;
				IDisposable timer = TimerOut(work, _call, _timeout);
				work.StatusChanged += DefuseOnComplete(timer);
			}
		}

		public static ItemStatusChanged AbortTimerCall(WaitCallback call, int timeout)
		{
			return AbortMonitor.Monitor(call, timeout);
		}

		public static void ChainAbortTimer(this IWorkItem item, WaitCallback call, int timeout)
		{
			item.StatusChanged += AbortTimerCall(call, timeout);
		}

		#endregion

		public static void ChainAbort(this IWorkItem item, IWorkItem child)
		{
			item.StatusChanged +=
				delegate (IWorkItem o, ItemStatusChangedArgs a)
				{
					// Tests the item's whole status rather than the changed flags, so child.Abort
					// is called on every status change after the item has aborted.
					if (WorkItem.IsAbort(o))
						child.Abort();
				};
		}

		public static void ChainComplete(this IWorkItem item, IWorkItem parent, Action<IWorkItem> call)
		{
			item.StatusChanged +=
				delegate (IWorkItem o, ItemStatusChangedArgs a)
				{
					if (WorkItem.IsCompleted(a.Changed))
					{
						// If a callback is given and it has already completed the parent, the
						// parent is left alone; otherwise the parent completes with this item's
						// status masked by CompleteMask.
						if (call != null)
						{
							call(item);
							if (parent.IsCompleted())
								return;
						}

						parent.Complete(item.Status & ItemStatus.CompleteMask);
					}
				};
		}


		public static IWorkItem Avatar(this IWorkItem item)
		{
			IDividedWorkItem div = item as IDividedWorkItem;
			if (div == null)
				return new WorkItemV(item.Origin);
			else
				return Avatar(div);
		}
		public static IDividedWorkItem Avatar(this IDividedWorkItem div)
		{
			return DividedWorkV.Activate(div.Parent, div.DivideIndex, div.Origin);
		}


		public static void OnCompleteAll<T>(this IList<T> obj, Action<IList<T>> call) where T : IWorkItem
		{
			int called = 0;
			ItemStatusChanged handle =
				delegate (IWorkItem o, ItemStatusChangedArgs a)
				{
					if (WorkItem.IsCompleted(a.Changed))
					{
						foreach (T i in obj)
						{
							if (!WorkItem.IsCompleted(i))
								return;
						}

						// Only the child whose completion finds all complete gets here;
						// Interlocked.Exchange makes call run at most once, even if several
						// children complete together.
						if (0 == Interlocked.Exchange(ref called, 1))
							call(obj);
					}
				};

			foreach (T item in obj)
			{
				item.StatusChanged += handle;
			}
		}

		public static ItemStatus CombineStatus<T>(this IEnumerable<T> obj) where T : IWorkItem
		{
			// Aggregate without a seed throws on an empty sequence; otherwise it ORs all statuses.
			return obj.Select(o => o.Status).Aggregate((s1, s2) => s1 | s2);
		}

		public static void ChainAllComplete<T>(this IWorkItem obj, IList<T> children, Action<IWorkItem, ItemStatus> call) where T : IWorkItem
		{
			children.OnCompleteAll(
				delegate (IList<T> l)
				{
					ItemStatus s = l.CombineStatus();
					if (call != null)
						call(obj, s);

					obj.Complete(s & ItemStatus.CompleteMask);
				});
		}

		public static void AbortAll<T>(this IList<T> obj) where T : IWorkItem
		{
			foreach (T item in obj)
			{
				item.Abort();
			}
		}

		public static void ChainAbortAll<T>(this IWorkItem item, IList<T> children) where T : IWorkItem
		{
			item.StatusChanged +=
				delegate (IWorkItem o, ItemStatusChangedArgs a)
				{
					if (WorkItem.IsAbort(o))
						AbortAll(children);
				};

			// Checked after subscribing, so an item that is already aborted still aborts its
			// children.
			if (item.IsAbort())
				AbortAll(children);
		}
	}
}
