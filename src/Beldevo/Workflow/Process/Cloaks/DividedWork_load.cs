/*
 * Loading-stage wrapper for a divided work item: every IDividedWorkItem and IWorkItem getter and
 * setter, event subscription and method calls the inherited Enter() and then forwards to _inner.
 * StatusChanged keeps no handler list of its own. Its add and remove go through AddEvent0 and
 * RemoveEvent0, which subscribe on the inner item. DividedWork_persist builds this class from a
 * stream, passing itself as outer, and uses it as the inner item it forwards to.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost.Persist;
using Beldevo.Ghost;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[DebuggerStepThrough]
	public class DividedWork_load : LoadingCloak<IDividedWorkItem>, 
									IDividedWorkItem
	{

		#region Cloak infrastructures

		/// <summary>
		/// Wraps an existing item directly. The stream constructor below is the one
		/// DividedWork_persist uses.
		/// </summary>
		public DividedWork_load(IDividedWorkItem next)
		{
			_inner = next;
		}
		
		
		public DividedWork_load(PersistCloak<IDividedWorkItem> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) 
			: base(outer, s,f)
		{}

		#endregion // Cloak infrastructures

		#region Surface cloaking methods


		/// <summary>
		/// Handlers end up on _inner's event, so the inner item raises them. Removal follows
		/// delegate equality, so it needs a delegate equal to the one that was added.
		/// </summary>
		public event Beldevo.Workflow.Process.ItemStatusChanged StatusChanged
		{
			add
			{
				AddEvent0(value);
			}
			remove
			{
				RemoveEvent0(value);
			}
		}

		IWorkItem IDividedWorkItem.Parent
		{
			get
			{
				Enter();
				return _inner.Parent;
			}
		}

		object IDividedWorkItem.DivideIndex
		{
			get
			{
				Enter();
				return _inner.DivideIndex;
			}
		}

		string IWorkItem.Caption
		{
			get
			{
				Enter();
				return _inner.Caption;
			}
			set
			{
				Enter();
				_inner.Caption = value;
			}
		}

		object IWorkItem.Origin
		{
			get
			{
				Enter();
				return _inner.Origin;
			}
		}

		object IWorkItem.Input
		{
			get
			{
				Enter();
				return _inner.Input;
			}
			set
			{
				Enter();
				_inner.Input = value;
			}
		}

		int IWorkItem.Priority
		{
			get
			{
				Enter();
				return _inner.Priority;
			}
			set
			{
				Enter();
				_inner.Priority = value;
			}
		}

		IProcessQueue IWorkItem.Queue
		{
			get
			{
				Enter();
				return _inner.Queue;
			}
		}

		ItemStatus IWorkItem.Status
		{
			get
			{
				Enter();
				return _inner.Status;
			}
		}

		DateTime IWorkItem.EnqueuedTime
		{
			get
			{
				Enter();
				return _inner.EnqueuedTime;
			}
			set
			{
				Enter();
				_inner.EnqueuedTime = value;
			}
		}

		DateTime IWorkItem.StartTime
		{
			get
			{
				Enter();
				return _inner.StartTime;
			}
			set
			{
				Enter();
				_inner.StartTime = value;
			}
		}

		DateTime IWorkItem.CompleteTime
		{
			get
			{
				Enter();
				return _inner.CompleteTime;
			}
			set
			{
				Enter();
				_inner.CompleteTime = value;
			}
		}

		/// <summary>
		/// Enter() runs before the handler reaches the inner item's event, the same order the
		/// property accessors use.
		/// </summary>
		private void AddEvent0(Beldevo.Workflow.Process.ItemStatusChanged e)
		{
			Enter();
			_inner.StatusChanged += (e);
		}
		
		private void RemoveEvent0(Beldevo.Workflow.Process.ItemStatusChanged e)
		{
			Enter();
			_inner.StatusChanged -= (e);
		}
		
		public void Enqueued(IProcessQueue queue)
		{
			Enter();
			_inner.Enqueued(queue);
		}
		
		public bool Start()
		{
			Enter();
			return _inner.Start();
		}
		
		public bool Abort()
		{
			Enter();
			return _inner.Abort();
		}
		
		public void Complete(ItemStatus  status)
		{
			Enter();
			_inner.Complete(status);
		}
		/// <summary>
		/// Simply IComparable.CompareTo.
		/// </summary>
		/// <param name="obj">Object to be compared.</param>
		/// <returns>Comparing result.</returns>
		public int CompareTo(object obj)
		{
			// _inner is cast with as, so an inner object that does not implement IComparable gives
			// null and this call throws NullReferenceException.
			Enter();
			return (_inner as IComparable).CompareTo(obj);
		}

		/// <summary>
		/// Register and Unregister are public here although ILoadFiring&lt;IWorkItem&gt; is not in
		/// this class's interface list. Both reach the inner object through an as cast and throw
		/// NullReferenceException if it lacks that interface.
		/// </summary>
		public void Register(ILoadNotify<IWorkItem> listener)
		{
			Enter();
			(_inner as ILoadFiring<IWorkItem>).Register(listener);
		}
		public bool Unregister(ILoadNotify<IWorkItem> listener)
		{
			Enter();
			return (_inner as ILoadFiring<IWorkItem>).Unregister(listener);
		}
		#endregion // Surface cloaking methods

	}
}
