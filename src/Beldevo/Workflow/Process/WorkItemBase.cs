/*
 * Base implementation of a workflow work item, holding its queue, timestamps and a flag-based
 * ItemStatus whose transitions are computed by WorkItem helpers. Start, Abort and Complete each
 * compute a change under the lock, persist through Update, then raise StatusChanged outside the
 * lock. Each may follow with a second transition such as Started or Over. Once a completed change
 * fires, handlers are dropped, and later subscribers are invoked at once with the completed bits.
 * Fixup must run after load to set Skin and the load-notification list.
 */
using System;
using Beldevo.Collections;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Implementation of IWorkItem.
	/// </summary>
	[Serializable]
	public abstract class WorkItemBase : Platformed, IComparable, Beldevo.Ghost.Persist.ILoadFixup, ILoadFiring<IWorkItem>
	{
		#region Constructor

		/// <summary>
		/// Create a WorkItem instance. SHOULD NOT called directly,
		/// because the minus instances should be able to be created
		/// from the outside of this inheritable class.
		/// </summary>
		protected WorkItemBase()
		{
			
		}
		#endregion

		#region ILoadFixup Members
		[NonSerialized]
		private IWorkItem _skin;
		protected IWorkItem Skin { get { return _skin; } set { _skin = value; } }

		/// <summary>
		/// _loadFire is created only when null, since it is not marked NonSerialized and may
		/// already come back from persistence.
		/// </summary>
		public object Fixup(IProxy skin, PersistCloak persist)
		{
			if (_loadFire == null)
				_loadFire = new LoadFiring<IWorkItem>();
			Skin = (IWorkItem)skin;
			return base.Fixup(skin, persist);
		}
		/// <summary>
		/// Fires PersistLoaded signal.
		/// </summary>
		public void PostLoaded()
		{
			base.PostLoaded();
			_loadFire.Fire(Skin);
		}
		#endregion
		#region IWorkItem Members
		private IProcessQueue _queue;
		protected ItemStatus _status;
		public IProcessQueue Queue
		{
			get { lock (this) return _queue; }
		}

		/// <summary>
		/// 重载返回完成的进度及底层的状态信息。
		/// Overridable to retrieve the completed rate together with
		/// the underlying status information.
		/// </summary>
		public ItemStatus Status
		{
			get { return _status; }
		}

		private DateTime _queueTime;
		public DateTime EnqueuedTime
		{
			get { lock (this) return _queueTime; }
			[Updating]
			set { lock (this) _queueTime = value; }
		}
		private DateTime _startTime;
		public DateTime StartTime
		{
			get { lock (this) return _startTime; }
			[Updating]
			set { lock (this) _startTime = value; }
		}
		private DateTime _finishTime;
		public DateTime CompleteTime
		{
			get { lock (this) return _finishTime; }
			[Updating]
			set { lock (this) _finishTime = value; }
		}


		[NonSerialized]
		ItemStatusChanged _signal;
		public event ItemStatusChanged StatusChanged
		{
			[PersistIrrelevant]
			add
			{
				// A subscriber added after completion is not stored; it is called immediately on
				// the caller's thread, with Status masked by CompleteMask.
				lock (this)
					if (!WorkItem.IsCompleted(_status))
					{
						_signal += value;
						return;
					}
				value(Skin, new ItemStatusChangedArgs(Status & ItemStatus.CompleteMask));
			}
			[PersistIrrelevant]
			remove { lock (this) _signal -= value; }
		}
		protected void Trigger(ItemStatus changed)
		{
			ItemStatusChanged signal;
			lock (this)
			{
				// Handlers are copied under the lock and invoked outside it; a completed change
				// clears the list, so the completion fires only once.
				signal = _signal;
				if (WorkItem.IsCompleted(changed))
					_signal = null; // = dispose
			}
			if (signal == null)
				return;
			signal(Skin, new ItemStatusChangedArgs(changed));
		}

		[Updating]
		public void Enqueued(IProcessQueue queue)
		{
			lock (this)
			{
				// Only a fresh item with zero status is enqueued; enqueueing a waiting or later
				// item again is ignored.
				if (_status != 0)
					return;
				_status = ItemStatus.Waiting;
				_queue = queue;
				_queueTime = DateTime.Now;
			}
		}
		[WatchUpdate]
		public bool Start()
		{
			ItemStatus changed;
			lock (this)
			{
				changed = WorkItem.Start(ref _status);
				// A zero change means the transition was refused, so nothing is recorded or
				// raised.
				if (changed == 0)
					return false;
				_startTime = DateTime.Now;
			}
			// Update runs after the lock is left and before any handler is invoked.
			Update();
			Trigger(changed);
			lock (this)
				changed = WorkItem.Started(ref _status);
			Trigger(changed);
			return true;
		}
		[WatchUpdate]
		public bool Abort()
		{
			ItemStatus changed;
			lock (this)
			{
				changed = WorkItem.Abort(ref _status);
				if (changed == 0)
					return false;
			}
			Update();
			Trigger(changed);
			// When the abort change is a completing one, Over follows to finish the item and
			// raises a second notification.
			if (WorkItem.IsCompleting(changed))
			{
				lock (this) changed = WorkItem.Over(ref _status);
				Trigger(changed);
			}
			return true;
		}
		[WatchUpdate]
		public void Complete(ItemStatus status)
		{
			ItemStatus changed;
			lock (this)
			{
				changed = WorkItem.Complete(ref _status, status);
				if (changed == 0)
					return;
			}
			Update();
			Trigger(changed);
			lock (this)
			{
				changed = WorkItem.Over(ref _status);
				// The finish time is stamped in the same locked step as Over, before the final
				// notification.
				_finishTime = DateTime.Now;
			}
			Trigger(changed);
		}
		#endregion

		#region IComparable Members

		/// <summary>
		/// To compare with other item.
		/// </summary>
		public int CompareTo(object obj)
		{
			return WorkItemComparer.Compare((IWorkItem)this, (IWorkItem)obj);
		}

		#endregion
		#region IBreakable Members

		/// <summary>
		/// Running, maybe wait for other resource to start.
		/// </summary>
		public bool IsRunning
		{
			get { return (0 != (Status & ItemStatus.Running)); }
		}

		/// <summary>
		/// Quit immediately, forever.
		/// </summary>
		public bool IsAbort
		{
			get { return (0 != (Status & ItemStatus.Abort)); }
		}
		/// <summary>
		/// Some error occured.
		/// </summary>
		public bool IsFail
		{
			get { return (0 != (Status & ItemStatus.Fail)); }
		}
		/// <summary>
		/// All completed.
		/// </summary>
		public bool IsComplete
		{
			get { return (0 != (Status & ItemStatus.Complete)); }
		}
		#endregion

		#region Notification of load

		private LoadFiring<IWorkItem> _loadFire;
		public void Register(ILoadNotify<IWorkItem> listener)
		{
			Update(); // the more general
			_loadFire.Register(listener);
		}
		public bool Unregister(ILoadNotify<IWorkItem> listener)
		{
			// Update is called only when a listener was actually removed, unlike Register, which
			// updates first.
			if (_loadFire.Unregister(listener))
			{
				Update(); // the more general
				return true;
			}
			return false;
		}
		#endregion
	}
}
