/*
 * Event argument types for the host lifecycle, extension helpers, and a host that keeps services
 * and events in a keyed packager and tracks Active and Broken as status flags. Initiate and
 * Shutdown return at once when the activity is already in the wanted state. Otherwise, under an
 * activity lock, Start fires Host2InitialArgs and Stop fires Host2ShutdownArgs, and plugins wired
 * through Plugin react to those events. Install runs a plugin only while the host is held stopped.
 */
using System;
using System.Collections.Generic;
using Beldevo.Collections;

namespace Beldevo.Workflow.Process
{
	#region arguments
	[Serializable]
	public abstract class Host2EventArgs : EventArgs
	{
		public IProcessHost2 Host { get; set; }
	}

	[Serializable]
	public class Host2InitialArgs : Host2EventArgs
	{
	}

	[Serializable]
	public class Host2StartedArgs : Host2EventArgs
	{
	}

	[Serializable]
	public class Host2PreStopArgs : Host2EventArgs
	{
	}

	[Serializable]
	public class Host2ShutdownArgs : Host2EventArgs
	{
	}

	[Serializable]
	public class Host2StoppedArgs : Host2EventArgs
	{
	}
	#endregion


	#region helpers

	public static class ProcessHostExtension
	{
		public static void Install(this IProcessHost2 obj, IPluginInit2 init)
		{
			IActivity activity = obj.Activity;
			// A host that cannot be held stopped throws InvalidOperationException; the hold is
			// released even if Install throws.
			if (activity.HoldStopped())
			{
				try
				{
					init.Install(obj);
				}
				finally
				{
					activity.ReleaseHold();
				}
			}
			else
			{ throw new InvalidOperationException(); }
		}

		public static void Plugin(this IProcessHost2 obj, IPlugin2 svc)
		{
			obj.Signal.Connect<Host2InitialArgs>(
				delegate(object o, Host2InitialArgs a)
				{
					svc.Initiate(a.Host);
				});
			obj.Signal.Connect<Host2ShutdownArgs>(
				delegate(object o, Host2ShutdownArgs a)
				{
					svc.Shutdown(a.Host);
				});
		}

		public static IProcessQueue Queue(this IProcessHost2 obj)
		{
			return obj.Services.Find<IProcessQueue>();
		}

		/// <summary>
		/// Enqueue an argument to process.
		/// </summary>
		public static void Process(this IProcessHost2 obj, object input)
		{
			// Both services are made from the registry on every call; input that the wrapper
			// declines raises ArgumentException.
			IWrapInput wrap = obj.Services.Make<IWrapInput>();
			IEnqueue enq = obj.Services.Make<IEnqueue>();

			if (wrap.Wrap(input, enq))
				return;
			throw new ArgumentException("unrecognized input", "input");
		}
	}


	#endregion

	public class ProcessHost2 : IProcessHost2
	{
		[NonSerialized]
		ProcessStatus _status;
		Activity _act = new Activity();
		KeyedPackager<Type, object> _hub = new KeyedPackager<Type, object>();

		public ProcessHost2()
		{
			_hub.Register<IActivity>(_act);
		}

		#region props


		public IActivity Activity { get { return _act; } }

		public bool IsActive
		{
			get { return Contain(ProcessStatus.Active); }
		}

		public bool IsBroken
		{
			get { return Contain(ProcessStatus.Broken); }
			set { if (value) Combine(ProcessStatus.Broken); else Exclude(ProcessStatus.Broken); }
		}

		public IKeyedPackager<Type, object> Services
		{
			get { return _hub; }
		}

		public IEventHub Signal
		{
			get { return _hub.Events(); }
		}

		#endregion

		#region IProcessHost2 Members

		public ProcessStatus Status
		{
			get
			{
				lock (this) return _status;
			}
		}

		protected bool Contain(ProcessStatus status)
		{
			lock (this) return 0 != (_status & status);
		}

		protected void Combine(ProcessStatus status)
		{
			lock (this) _status |= status;
		}

		protected void Exclude(ProcessStatus status)
		{
			lock (this) _status &= ~status;
		}

		protected virtual void OnStarted()
		{
			Signal.Blast(this, new Host2StartedArgs { Host = this });
		}

		protected virtual void OnStopped()
		{
			Signal.Blast(this, new Host2StoppedArgs { Host = this });
		}

		protected virtual void Start()
		{
			// Waits up to 2000 ms for the activity lock; a host that is already active only sets
			// the activity active again.
			if (!_act.Lock(2000))
				throw new TimeoutException("Timeout when starting up!");

			if (IsActive)
			{
				_act.SetActive();
				return;
			}

			Exclude(ProcessStatus.Broken);

			try
			{
				// If an initial handler throws, the host is marked Broken and the activity stopped
				// before rethrowing, so Active is never set.
				Signal.Fire(this, new Host2InitialArgs { Host = this });
			}
			catch (Exception) 
			{
				Combine(ProcessStatus.Broken);
				_act.SetStopped();
				throw;
			}

			Combine(ProcessStatus.Active);

			_act.SetActive(1);
			try
			{
				// OnStarted runs only after Active is set, and the hold is released even if a
				// Started handler throws.
				OnStarted();
			}
			finally
			{
				_act.ReleaseHold();
			}
		}
		protected virtual void Stop()
		{
			// PreStop is blasted before the lock is taken, and this lock wait is 20000 ms rather
			// than Start's 2000.
			Signal.Blast(this, new Host2PreStopArgs { Host = this });

			if (!_act.Lock(20000))
				throw new TimeoutException("Timeout when shutting down!");

			if (!IsActive)
			{
				_act.SetStopped();
				return;
			}

			try
			{
				Signal.Fire(this, new Host2ShutdownArgs { Host = this });
			}
			catch (Exception) 
			{
				// When a shutdown handler fails, Active is still cleared; Start marks Broken in
				// the matching case instead.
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

		public void Initiate()
		{
			// A call that finds the host already in the wanted state releases its hold and fires
			// no events.
			if (_act.HoldActive())
			{
				_act.ReleaseHold();
				return;
			}
			Start();
		}

		public void Shutdown()
		{
			if (_act.HoldStopped())
			{
				_act.ReleaseHold();
				return;
			}
			Stop();
		}

		public static ProcessHost2 Default()
		{
			ProcessHost2 host = new ProcessHost2();
			// Each Install goes through the extension above, which needs HoldStopped to succeed on
			// the new host.
			host.Install(new ComputingDef2());
			host.Install(new ProcessQueue2());
			host.Install(new EnqueueTrigger2());
			host.Install(new AcquireInstall2());
			return host;
		}
	}

}
