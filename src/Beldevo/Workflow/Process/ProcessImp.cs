/*
 * Hosts a process's plug-ins, features, status flags and start/stop lifecycle, and relays
 * lifecycle events through a Broadcast signal. Plug-ins install only while the Activity hold can
 * be taken in the stopped state. They register into _actList to receive Initiate and Shutdown
 * calls, and into _list for later removal. Initiate and Shutdown use the activity hold as a
 * reference count, calling Start or Stop only when the process is not already in the wanted state.
 * Fixup must run before use, since it builds the signal and activity that are not serialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.Threading;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// This proxy provides the powerful host object for
	/// the proxy has activity and owns features.
	/// </summary>
	[Serializable]
	public class ProcessImp
		: Platformed<IProcessHost>, IPlugSite, IProcessHost, IFeatures, ILoadFixup
	{
		/// <summary>
		/// This constructor for derived classes.
		/// </summary>
		public ProcessImp()
		{
		}

		#region Fixup
		[NonSerialized]
		protected Activity _act;
		[NonSerialized]
		private Broadcast _signal;
		/// <summary>
		/// Recreates the Broadcast on skin and a fresh Activity, both non-serialized, before the
		/// base fixup runs.
		/// </summary>
		public object Fixup(IProxy skin, PersistCloak persist)
		{
			_signal = new Broadcast(skin, 16);
			_act = new Activity();
			return base.Fixup(skin, persist);
		}
		#endregion
		#region Plugin...

		#region Features
		/// <summary>
		/// Members of features.
		/// </summary>
		FeaturesImp _feat = new FeaturesImp();

		public IFeatures Plugins { get { return (IFeatures)This; } }
		#endregion
		#region some lists of storing plug-ins
		/// <summary>
		/// Installed plug-in list.
		/// </summary>
		private List<IPluginInit> _list = new List<IPluginInit>(6);
		/// <summary>
		/// Actived plug-in list, usually all of them.
		/// </summary>
		private List<IPlugin> _actList = new List<IPlugin>(13);
		[Updating]
		public void Install(IPluginInit plugin)
		{
			// HoldStopped must succeed, meaning the process is stopped, or installing throws; the
			// hold is always released in finally.
			if (!_act.HoldStopped())
				throw new InvalidOperationException();

			try { plugin.Install((IPlugSite)This); }
			finally { _act.ReleaseHold(); }
		}
		[Updating]
		public void Uninstall(IPluginInit plugin)
		{
			if (!_act.HoldStopped())
				throw new InvalidOperationException();

			try
			{
				lock (_list)
				{
					// Only a plug-in previously added through RegisterRemovable is uninstalled;
					// any other returns quietly, still releasing the hold.
					if (!_list.Remove(plugin))
						return;
				}

				plugin.Uninstall((IPlugSite)This);
			}
			finally { _act.ReleaseHold(); }
		}
		[Updating]
		public void RegisterActSink(IPlugin plugin)
		{
			lock (_actList)
			{
				if (_actList.Contains(plugin))
					throw new ArgumentException();
				_actList.Add(plugin);
			}
		}
		[Updating]
		public void RegisterRemovable(IPluginInit plugin)
		{
			lock (_list)
			{
				if (_list.Contains(plugin))
					throw new ArgumentException();
				_list.Add(plugin);
			}
		}
		#endregion
		#endregion
		#region Activity
		IActivity IProcessHost.Activity { get { return _act; } }

		public bool IsActive { get { return Contain(ProcessStatus.Active); } }
		public bool IsBroken
		{
			get { return Contain(ProcessStatus.Broken); }
			set
			{
				if (value)
					Combine(ProcessStatus.Broken);
				else
					Exclude(ProcessStatus.Broken);
			}
		}

		public Broadcast Signal { [PersistIrrelevant] get { return _signal; } }
		#endregion

		#region Status
		[NonSerialized]
		private ProcessStatus _status;

		/// <summary>
		/// The three status helpers treat ProcessStatus as bit flags under a lock on this; Contain
		/// is true when any of the given bits is set.
		/// </summary>
		protected bool Contain(ProcessStatus status)
		{
			lock (this)
				return ((_status & status) != 0);
		}
		protected void Combine(ProcessStatus status)
		{
			lock (this)
				_status |= status;
		}
		protected void Exclude(ProcessStatus status)
		{
			lock (this)
				_status = _status & ~status;
		}
		#endregion

		#region start-up & shutdown
		protected virtual void OnStarted()
		{
			Signal.FireOnce(typeof(ProcessStartedArgs));
		}
		protected virtual void OnStopped()
		{
			Signal.FireOnce(typeof(ProcessStoppedArgs));
		}
		/// <summary>
		/// Start if not yet.
		/// </summary>
		protected virtual void Start()
		{
			// Waits up to 2000 ms for the activity lock; when already active, it just marks the
			// activity active again and returns.
			if (!_act.Lock(2000))
				throw new TimeoutException("Timeout when starting up!");
			if (IsActive)
			{
				_act.SetActive();
				return;
			}

			// Broken is cleared before plug-ins initiate; if any of them throws, Broken is set,
			// the activity falls back to stopped and the exception propagates, so later plug-ins
			// are not initiated.
			Exclude(ProcessStatus.Broken);
			try
			{
				foreach (IPlugin plugin in _actList)
					plugin.Initiate(This);
			}
			catch (Exception)
			{
				Combine(ProcessStatus.Broken);
				_act.SetStopped();
				throw;
			}
			Combine(ProcessStatus.Active);
			// The Initial and Started signals fire only after Active is set, and the hold is
			// released even if a handler throws.
			_act.SetActive(1);

			try
			{
				Signal.FireOnce(typeof(ProcessInitialArgs));
				OnStarted();
			}
			finally
			{
				_act.ReleaseHold();
			}
		}
		/// <summary>
		/// Shutdown if not yet.
		/// </summary>
		protected virtual void Stop()
		{
			// Stopping fires before the lock is taken, so its handlers run even when the process
			// turns out to be stopped already; the shutdown wait is 20000 ms.
			Signal.FireOnce(typeof(StopProcessingArgs));

			if (!_act.Lock(20000))
				throw new TimeoutException("Timeout when shutting down!");
			if (!IsActive)
			{
				_act.SetStopped();
				return;
			}

			try
			{
				foreach (IPlugin plugin in _actList)
					plugin.Shutdown(This);
			}
			catch (Exception)
			{
				// A failing Shutdown still clears Active and marks the activity stopped before
				// rethrowing, which skips OnStopped.
				Exclude(ProcessStatus.Active);
				_act.SetStopped();
				throw;
			}

			Exclude(ProcessStatus.Active);
			_act.SetStopped(1);

			try
			{
				OnStopped();
			}
			finally
			{
				_act.ReleaseHold();
			}
		}
		#endregion

		#region IProcessHost Members

		public ProcessStatus Status
		{
			get { lock (this) return _status; }
		}

		[WatchUpdate]
		public void Initiate()
		{
			// ref-count
			if (_act.HoldActive())
			{
				// An active hold succeeding means the process is already running, so this probe
				// hold is released and Start is skipped.
				_act.ReleaseHold();
			}
			else Start();
		}
		[WatchUpdate]
		public void Shutdown()
		{
			if (_act.HoldStopped())
			{
				_act.ReleaseHold();
			}
			else Stop();
		}

		[WatchUpdate]
		public void Destroy() { }



		public event EventHandler Starting
		{
			[PersistIrrelevant]
			add { _signal.Connect(typeof(ProcessInitialArgs), value); }
			[PersistIrrelevant]
			remove { _signal.Disconnect(typeof(ProcessInitialArgs), value); }
		}
		public event EventHandler Started
		{
			[PersistIrrelevant]
			add { _signal.Connect(typeof(ProcessStartedArgs), value); }
			[PersistIrrelevant]
			remove { _signal.Disconnect(typeof(ProcessStartedArgs), value); }
		}
		public event EventHandler Stopped
		{
			[PersistIrrelevant]
			add { _signal.Connect(typeof(ProcessStoppedArgs), value); }
			[PersistIrrelevant]
			remove { _signal.Disconnect(typeof(ProcessStoppedArgs), value); }
		}
		public event EventHandler Stopping
		{
			[PersistIrrelevant]
			add { _signal.Connect(typeof(StopProcessingArgs), value); }
			[PersistIrrelevant]
			remove { _signal.Disconnect(typeof(StopProcessingArgs), value); }
		}

		#endregion
		#region IFeatures Members

		[Updating]
		public void Feature(Type type, object obj)
		{
			_feat.Feature(type, obj);
		}
		public object Find(Type feature)
		{
			return _feat.Find(feature);
		}
		public ICollection Features()
		{
			return _feat.Features();
		}
		[Updating]
		public void RemoveFeature(Type type)
		{
			_feat.RemoveFeature(type);
		}
		#endregion
	}
}
