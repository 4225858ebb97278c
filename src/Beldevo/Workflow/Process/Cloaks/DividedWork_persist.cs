/*
 * Outer, serializable persistence wrapper for an IDividedWorkItem that sorts members into plain
 * reads and guarded changes. Getters, event subscription, CompareTo, Register and Unregister
 * forward straight to _inner. Property setters and Enqueued call Enter(), then Update(), then the
 * inner change, with Leave() in a finally block. Start, Abort and Complete use the same
 * Enter/Leave bracket without Update(). One constructor wraps a live item and gives it a
 * DividedWork_save. The other reads an item back from a stream through DividedWork_load.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Debug = System.Diagnostics.Debug;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class DividedWork_persist : Beldevo.Ghost.Persist.PersistCloak<IDividedWorkItem>, 
									IDividedWorkItem, ILoadFiring<IWorkItem>
	{

		#region Cloak infrastructures

		public override Type ActivatorType
		{
			get { return typeof(DividedWorkAct); }
		}

		/// <summary>
		/// The live item becomes _inner, goes to InitNextCloak(), and also gets its own
		/// DividedWork_save as the Saving wrapper.
		/// </summary>
		public DividedWork_persist(IDividedWorkItem next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new DividedWork_save(next);
		}


		/// <summary>
		/// Creates a DividedWork_load with this wrapper as outer, makes it the inner item and hands
		/// it to InitLoad(). The save wrapper receives null, not the load wrapper.
		/// </summary>
		public DividedWork_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IDividedWorkItem next = new DividedWork_load(this, s, f);
			_inner = next;
			InitLoad(next);
			Saving = new DividedWork_save(null);
		}

		#endregion // Cloak infrastructures

		#region Surface cloaking methods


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
				return _inner.Parent;
			}
		}

		object IDividedWorkItem.DivideIndex
		{
			get
			{
				return _inner.DivideIndex;
			}
		}

		string IWorkItem.Caption
		{
			get
			{
				return _inner.Caption;
			}
			set
			{
				// Update() runs before the inner value changes. The finally block keeps Enter()
				// and Leave() paired even if the inner setter throws. Every setter in this class
				// repeats this order.
				Enter();
				try
				{
					Update();
					_inner.Caption = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		object IWorkItem.Origin
		{
			get
			{
				return _inner.Origin;
			}
		}

		object IWorkItem.Input
		{
			get
			{
				return _inner.Input;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Input = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		int IWorkItem.Priority
		{
			get
			{
				return _inner.Priority;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Priority = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		IProcessQueue IWorkItem.Queue
		{
			get
			{
				return _inner.Queue;
			}
		}

		ItemStatus IWorkItem.Status
		{
			get
			{
				return _inner.Status;
			}
		}

		DateTime IWorkItem.EnqueuedTime
		{
			get
			{
				return _inner.EnqueuedTime;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.EnqueuedTime = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		DateTime IWorkItem.StartTime
		{
			get
			{
				return _inner.StartTime;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.StartTime = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		DateTime IWorkItem.CompleteTime
		{
			get
			{
				return _inner.CompleteTime;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.CompleteTime = value;
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// No Enter() here: subscriptions bypass the Enter/Leave bracket and go straight to the
		/// inner item's event.
		/// </summary>
		private void AddEvent0(Beldevo.Workflow.Process.ItemStatusChanged e)
		{
			_inner.StatusChanged += (e);
		}
		
		private void RemoveEvent0(Beldevo.Workflow.Process.ItemStatusChanged e)
		{
			_inner.StatusChanged -= (e);
		}
		
		public void Enqueued(IProcessQueue queue)
		{
			Enter();
			try
			{
				// Same order as the setters: Update() is called before the inner item records the
				// queue.
				Update();
				_inner.Enqueued(queue);
			}
			finally
			{
				Leave();
			}
		}
		
		/// <summary>
		/// Bracketed by Enter() and Leave() like the setters, but no Update() is called before the
		/// inner call. The inner bool result is returned after Leave() runs in the finally block.
		/// </summary>
		public bool Start()
		{
			Enter();
			try
			{
				return _inner.Start();
			}
			finally
			{
				Leave();
			}
		}
		
		public bool Abort()
		{
			Enter();
			try
			{
				return _inner.Abort();
			}
			finally
			{
				Leave();
			}
		}
		
		public void Complete(ItemStatus  status)
		{
			Enter();
			try
			{
				_inner.Complete(status);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// Simply IComparable.CompareTo.
		/// </summary>
		/// <param name="obj">Object to be compared.</param>
		/// <returns>Comparing result.</returns>
		public int CompareTo(object obj)
		{
			// No Enter() is called here, unlike the load and save wrappers. An inner item without
			// IComparable makes the as cast null and the call throw NullReferenceException.
			return (_inner as IComparable).CompareTo(obj);
		}

		/// <summary>
		/// Needs the inner item to implement ILoadFiring&lt;IWorkItem&gt;, which this class also
		/// declares.
		/// </summary>
		public void Register(ILoadNotify<IWorkItem> listener)
		{
			 (_inner as ILoadFiring<IWorkItem>).Register(listener);
		}
		public bool Unregister(ILoadNotify<IWorkItem> listener)
		{
			return (_inner as ILoadFiring<IWorkItem>).Unregister(listener);
		}
		#endregion // Surface cloaking methods

	}
}
