/*
 * Builds the persistable wrappers and runtime handles for two workflow resources: one backed by an
 * out-of-process COM host and one local worker. Each *Act class creates or restores an instance,
 * wraps it in a *_persist cloak and links the two through ProxyInit. The persist cloak forwards
 * reads to its inner object and brackets recorded setters with Enter, Update and Leave. It also
 * keeps a *_save cloak over the same object, or reads through a *_load cloak when rebuilt from a
 * stream. COMHostHandle owns the live COM host, creating, probing, switching and shutting it down
 * under a lock on itself. AutoRecycled counts registrations on a shared resource and, at zero,
 * recycles it on the thread pool; SharedHost applies this to a preloaded COM host.
 */
using System;
using System.Diagnostics;
using Beldevo.Ghost;
using Beldevo.Interop;
using Beldevo.Ghost.Persist;
using System.Runtime.Serialization;
using System.IO;
using System.Threading;
using System.Security;
using System.Security.Cryptography;

namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// Static factories for COMHostRes proxies; COMHostRes_persist names this type as its
	/// ActivatorType.
	/// </summary>
	[DebuggerStepThrough()]
	public class COMHostResAct
	{
		/// <summary>
		/// Returns the cloak, not the ghost; only writes made through the returned proxy get the
		/// cloak's Enter/Update/Leave bracket.
		/// </summary>
		public static IResInstIA Wrapping(IResInstIA ghost)
		{
			IResInstIA wrapped = new Beldevo.Workflow.Resource.Cloaks.COMHostRes_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}
		/// <summary>
		/// Same as Wrapping, then reaches the PersistCloak through IPersistable.Persist and calls
		/// Update once right after wrapping, as each setter does before a change.
		/// </summary>
		public static IResInstIA WrapSave(IResInstIA ghost)
		{
			IResInstIA wrapped = new Beldevo.Workflow.Resource.Cloaks.COMHostRes_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((Beldevo.Ghost.Persist.PersistCloak)(((Beldevo.PlatformServices.Persist.IPersistable)(wrapped)).Persist)).Update();
			return wrapped;
		}
		/// <summary>
		/// Rebuilds a proxy from serialized data; there is no ghost yet, so ProxyInit receives null
		/// and the cloak reads through the loading cloak its constructor creates.
		/// </summary>
		public static IResInstIA Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IResInstIA proxy = new Beldevo.Workflow.Resource.Cloaks.COMHostRes_persist(s, f);
			ProxyInit.Init(null, (IProxy)proxy);
			return proxy;
		}
		/// <summary>
		/// Creates a fresh COMHostRes and wraps it without the extra Update that WrapSave performs.
		/// </summary>
		public static IResInstIA Activate()
		{
			IResInstIA ghost = new COMHostRes();
			return Wrapping(ghost);
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Outer cloak: getters pass straight to _inner, while Name, Host, Description and IdleTime
	/// setters run Enter, Update, the assignment and Leave, with Leave in finally so it runs even
	/// if the inner setter throws.
	/// </summary>
	[DebuggerStepThrough()]
	[Serializable()]
	public class COMHostRes_persist : PersistCloak<IResInstIA>, Beldevo.Workflow.Resource.IResInstIA, Beldevo.Workflow.Resource.IResInst
	{
		/// <summary>
		/// Wrapping constructor: _inner is the live object, and the Saving cloak is built over that
		/// same object.
		/// </summary>
		public COMHostRes_persist(Beldevo.Workflow.Resource.IResInstIA next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new COMHostRes_save(next);
		}
		/// <summary>
		/// Stream constructor: _inner becomes a COMHostRes_load that reads from s with f and knows
		/// this cloak as its outer; Saving is built with a null inner reference.
		/// </summary>
		public COMHostRes_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			COMHostRes_load l = new COMHostRes_load(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new COMHostRes_save(null);
		}
		/// <summary>
		/// Points back to COMHostResAct, whose Activate(Stream, IFormatter) builds this cloak from
		/// a stream.
		/// </summary>
		public override Type ActivatorType
		{
			get
			{
				return typeof(COMHostResAct);
			}
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				return _inner.Name;
			}
			set
			{
				// Update runs inside the Enter/Leave bracket and before the assignment, so it has
				// already been called if the inner setter throws.
				Enter();
				try
				{
					Update();
					_inner.Name = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				return _inner.Host;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Host = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				return _inner.Description;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Description = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		System.TimeSpan Beldevo.Workflow.Resource.IResInstIA.IdleTime
		{
			get
			{
				return _inner.IdleTime;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.IdleTime = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		/// <summary>
		/// Load and Unload forward without Enter or Update, unlike the setters.
		/// </summary>
		public bool Load()
		{
			return _inner.Load();
		}
		public void Unload()
		{
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Every member calls the base Enter before forwarding to _inner, and there is no matching
	/// Leave here, unlike the persist cloak's setters.
	/// </summary>
	[DebuggerStepThrough()]
	public class COMHostRes_load : LoadingCloak<IResInstIA>, Beldevo.Workflow.Resource.IResInstIA, Beldevo.Workflow.Resource.IResInst
	{
		public COMHostRes_load(Beldevo.Workflow.Resource.IResInstIA next)
		{
			_inner = next;
		}
		/// <summary>
		/// LoadingCloak receives the outer cloak, stream and formatter; this constructor leaves
		/// _inner to the base.
		/// </summary>
		public COMHostRes_load(PersistCloak<IResInstIA> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) : 
				base(outer, s, f)
		{
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				Enter();
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				Enter();
				return _inner.Name;
			}
			set
			{
				Enter();
				_inner.Name = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				Enter();
				return _inner.Host;
			}
			set
			{
				Enter();
				_inner.Host = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				Enter();
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				Enter();
				return _inner.Description;
			}
			set
			{
				Enter();
				_inner.Description = value;
			}
		}
		System.TimeSpan Beldevo.Workflow.Resource.IResInstIA.IdleTime
		{
			get
			{
				Enter();
				return _inner.IdleTime;
			}
			set
			{
				Enter();
				_inner.IdleTime = value;
			}
		}
		public bool Load()
		{
			Enter();
			return _inner.Load();
		}
		public void Unload()
		{
			Enter();
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Same forwarding shape as the load cloak but over SavingCloak; the persist cloak builds it
	/// over the live inner object, or over null when loading from a stream.
	/// </summary>
	[DebuggerStepThrough()]
	public class COMHostRes_save : SavingCloak<IResInstIA>, Beldevo.Workflow.Resource.IResInstIA, Beldevo.Workflow.Resource.IResInst
	{
		public COMHostRes_save(Beldevo.Workflow.Resource.IResInstIA next)
		{
			_inner = next;
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				Enter();
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				Enter();
				return _inner.Name;
			}
			set
			{
				Enter();
				_inner.Name = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				Enter();
				return _inner.Host;
			}
			set
			{
				Enter();
				_inner.Host = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				Enter();
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				Enter();
				return _inner.Description;
			}
			set
			{
				Enter();
				_inner.Description = value;
			}
		}
		System.TimeSpan Beldevo.Workflow.Resource.IResInstIA.IdleTime
		{
			get
			{
				Enter();
				return _inner.IdleTime;
			}
			set
			{
				Enter();
				_inner.IdleTime = value;
			}
		}
		public bool Load()
		{
			Enter();
			return _inner.Load();
		}
		public void Unload()
		{
			Enter();
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// Static factories for WorkerRes proxies, mirroring COMHostResAct.
	/// </summary>
	[DebuggerStepThrough()]
	public class WorkerResAct
	{
		public static IResInst Wrapping(IResInst ghost)
		{
			IResInst wrapped = new Beldevo.Workflow.Resource.Cloaks.WorkerRes_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}
		public static IResInst WrapSave(IResInst ghost)
		{
			IResInst wrapped = new Beldevo.Workflow.Resource.Cloaks.WorkerRes_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((Beldevo.Ghost.Persist.PersistCloak)(((Beldevo.PlatformServices.Persist.IPersistable)(wrapped)).Persist)).Update();
			return wrapped;
		}
		public static IResInst Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IResInst proxy = new Beldevo.Workflow.Resource.Cloaks.WorkerRes_persist(s, f);
			ProxyInit.Init(null, (IProxy)proxy);
			return proxy;
		}
		/// <summary>
		/// Unlike COMHostResAct.Activate, this goes through WrapSave, so a new WorkerRes gets the
		/// extra Update at creation.
		/// </summary>
		public static IResInst Activate()
		{
			IResInst ghost = new WorkerRes();
			return WrapSave(ghost);
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Also implements IResourceImp; those members cast _inner to IResourceImp, so an inner object
	/// without that interface makes them throw InvalidCastException.
	/// </summary>
	[DebuggerStepThrough()]
	[Serializable()]
	public class WorkerRes_persist : PersistCloak<IResInst>, Beldevo.Workflow.Resource.IResInst, Beldevo.Workflow.Resource.IResourceImp
	{
		public WorkerRes_persist(Beldevo.Workflow.Resource.IResInst next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new WorkerRes_save(next);
		}
		public WorkerRes_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			WorkerRes_load l = new WorkerRes_load(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new WorkerRes_save(null);
		}
		public override Type ActivatorType
		{
			get
			{
				return typeof(WorkerResAct);
			}
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				return _inner.Name;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Name = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				return _inner.Host;
			}
			// Forwards without the Enter/Update/Leave bracket; on a WorkerRes the inner setter
			// throws NotSupportedException.
			set
			{
				_inner.Host = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				return _inner.Description;
			}
			set
			{
				Enter();
				try
				{
					Update();
					_inner.Description = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Available
		{
			get
			{
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Available;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Suspend
		{
			get
			{
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend;
			}
			// Bracketed like Name: Update runs before the inner Suspend changes, and Leave runs in
			// finally.
			set
			{
				Enter();
				try
				{
					Update();
					((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend = value;
				}
				finally
				{
					Leave();
				}
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Unusable
		{
			get
			{
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Unusable;
			}
		}
		bool Beldevo.Workflow.Resource.IResInst.Load()
		{
			return _inner.Load();
		}
		void Beldevo.Workflow.Resource.IResInst.Unload()
		{
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Load cloak for WorkerRes: Enter on every member, including the IResourceImp ones, before
	/// forwarding.
	/// </summary>
	[DebuggerStepThrough()]
	public class WorkerRes_load : LoadingCloak<IResInst>, Beldevo.Workflow.Resource.IResInst, Beldevo.Workflow.Resource.IResourceImp
	{
		public WorkerRes_load(Beldevo.Workflow.Resource.IResInst next)
		{
			_inner = next;
		}
		public WorkerRes_load(PersistCloak<IResInst> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) : 
				base(outer, s, f)
		{
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				Enter();
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				Enter();
				return _inner.Name;
			}
			set
			{
				Enter();
				_inner.Name = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				Enter();
				return _inner.Host;
			}
			set
			{
				Enter();
				_inner.Host = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				Enter();
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				Enter();
				return _inner.Description;
			}
			set
			{
				Enter();
				_inner.Description = value;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Available
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Available;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Suspend
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend;
			}
			set
			{
				Enter();
				((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend = value;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Unusable
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Unusable;
			}
		}
		bool Beldevo.Workflow.Resource.IResInst.Load()
		{
			Enter();
			return _inner.Load();
		}
		void Beldevo.Workflow.Resource.IResInst.Unload()
		{
			Enter();
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource.Cloaks
{
	/// <summary>
	/// Save cloak for WorkerRes with the same Enter-then-forward shape as WorkerRes_load.
	/// </summary>
	[DebuggerStepThrough()]
	public class WorkerRes_save : SavingCloak<IResInst>, Beldevo.Workflow.Resource.IResInst, Beldevo.Workflow.Resource.IResourceImp
	{
		public WorkerRes_save(Beldevo.Workflow.Resource.IResInst next)
		{
			_inner = next;
		}
		Beldevo.Workflow.Resource.IResource Beldevo.Workflow.Resource.IResInst.Resource
		{
			get
			{
				Enter();
				return _inner.Resource;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Name
		{
			get
			{
				Enter();
				return _inner.Name;
			}
			set
			{
				Enter();
				_inner.Name = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Host
		{
			get
			{
				Enter();
				return _inner.Host;
			}
			set
			{
				Enter();
				_inner.Host = value;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.ResType
		{
			get
			{
				Enter();
				return _inner.ResType;
			}
		}
		string Beldevo.Workflow.Resource.IResInst.Description
		{
			get
			{
				Enter();
				return _inner.Description;
			}
			set
			{
				Enter();
				_inner.Description = value;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Available
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Available;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Suspend
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend;
			}
			set
			{
				Enter();
				((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Suspend = value;
			}
		}
		bool Beldevo.Workflow.Resource.IResourceImp.Unusable
		{
			get
			{
				Enter();
				return ((Beldevo.Workflow.Resource.IResourceImp)(_inner)).Unusable;
			}
		}
		bool Beldevo.Workflow.Resource.IResInst.Load()
		{
			Enter();
			return _inner.Load();
		}
		void Beldevo.Workflow.Resource.IResInst.Unload()
		{
			Enter();
			_inner.Unload();
		}
	}
}
namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// c and _clrHost change together under lock(this); _clrHost is cleared whenever the COM host
	/// changes, so it is derived from the current host again on the next read.
	/// </summary>
	public class COMHostHandle : ResHandleIdleAware, Beldevo.Workflow.Resource.IResCOMHost, Beldevo.Workflow.Resource.IResInst, Beldevo.Workflow.Resource.IResSwitchHost
	{
		private Beldevo.Interop.IClrHost _clrHost;
		private IComHost c;
		public IComHost COMHost
		{
			get
			{
				return c;
			}
			set
			{
				c = value;
			}
		}
		/// <summary>
		/// Double-checked lazy read: the unlocked fast path returns a cached value, and the lock
		/// makes COMActivator.CLRHost run once per COM host even with concurrent callers.
		/// </summary>
		public Beldevo.Interop.IClrHost CLRHost
		{
			get
			{
				Interop.IClrHost l = _clrHost;
				if (l != null)
					return l;
				lock (this)
				{
					//double check
					if (_clrHost == null)
						_clrHost = COMActivator.CLRHost(COMHost);
					return _clrHost;
				}
			}
		}
		/// <summary>
		/// Starts a new executable host on the same Host without touching the current one; the
		/// result travels in a private NewHost token, so Switch can only accept values returned
		/// from here.
		/// </summary>
		public object PrepareNew()
		{
			IComHost newHost = COMActivator.CreateExeHost(Host);
			return new NewHost()
				{
					ComHost = newHost
				};
		}
		public void Switch(object newHost)
		{
			// Any other object passed in makes this cast throw InvalidCastException before
			// anything changes.
			NewHost n = (NewHost)newHost;
			IComHost old;
			// The swap and the _clrHost reset happen together under the lock, so CLRHost never
			// pairs the new COM host with the old CLR host.
			lock (this)
			{
				old = COMHost;
				_clrHost = null;
				COMHost = n.ComHost;
			}
			if (old == null)
				return;
			// The old host is shut down on a pool thread, so Switch returns without waiting:
			// TimedKill is armed with 2613 first, Shutdown errors are only logged, and TimedNow
			// runs in finally whatever Shutdown did.
			ThreadPool.UnsafeQueueUserWorkItem(s =>
			{
				COMActivator.TimedKill(old, 2613);
				try
				{
					old.Shutdown();
				}
				catch (Exception xe)
				{
					Debug.WriteLine(xe);
				}
				finally
				{
					COMActivator.TimedNow(old);
				}
			}, null);
		}
		/// <summary>
		/// Loaded means a host is set and its Probe call returns; any exception from Probe counts
		/// as not loaded.
		/// </summary>
		public override bool IsLoaded
		{
			get
			{
				IComHost ch = COMHost;
				if (ch == null)
					return false;
				try
				{
					ch.Probe();
					return true;
				}
				catch
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Checks IsLoaded before and after taking the lock, so concurrent callers create at most
		/// one host; a failing CreateExeHost is logged and reported as false rather than thrown.
		/// </summary>
		public override bool DoLoad()
		{
			if(IsLoaded) return true;
			lock (this)
			{
				if (IsLoaded) return true;
				{
					IComHost ch;
					try
					{
						ch = Beldevo.Interop.COMActivator.CreateExeHost(this.Host);
					}
					catch (Exception xe)
					{
						Debug.WriteLine(xe);
						return false;
					}
					this.COMHost = ch;
				}
			}
			return true;

		}
		/// <summary>
		/// Clears both fields before shutting down, so later readers of COMHost see null; unlike
		/// Switch, the shutdown runs synchronously while the lock is held, and a null host makes
		/// this a no-op.
		/// </summary>
		public override void DoUnload()
		{
			lock (this)
			{
				IComHost ch = COMHost;
				if (ch == null)
					return;
				COMHost = null;
				_clrHost = null;
				COMActivator.TimedKill(ch, 2613);
				try
				{
					ch.Shutdown();
				}
				catch (Exception xe)
				{
					Debug.WriteLine(xe);
				}
				finally
				{
					COMActivator.TimedNow(ch);
				}
			}
		}
		public override string ResType
		{
			get
			{
				// Reports the full name of the IResCOMHost interface, not of this class.
				return typeof(IResCOMHost).FullName;
			}
		}
		/// <summary>
		/// Opaque token carried from PrepareNew to Switch.
		/// </summary>
		private class NewHost
		{
			public IComHost ComHost;
		}
	}
	/// <summary>
	/// Runtime-only COM host resource: the constructor gives the handle this as its Outer and a
	/// 20-second idle time, then puts it behind a ResHoldSync; IdleTime reads and writes the value
	/// on Inner.
	/// </summary>
	public class ResCOMHost : ResInstMean<COMHostHandle>, Beldevo.Workflow.Resource.IResInstIA, Beldevo.Workflow.Resource.IResInst
	{
		public ResCOMHost()
		{
			COMHostHandle h = new COMHostHandle();
			h.Outer = this;
			h.IdleTime = TimeSpan.FromSeconds(20);
			this.Resource = new ResHoldSync(h);
		}
		public TimeSpan IdleTime
		{
			get
			{
				return Inner.IdleTime;
			}
			set
			{
				Inner.IdleTime = value;
			}
		}
	}
	/// <summary>
	/// Persisted form of the COM host resource: only _idleTime is stored here, and CreateResource
	/// builds a new handle from it.
	/// </summary>
	[Serializable, Beldevo.Ghost.Persist()]
	public class COMHostRes : Beldevo.Workflow.Resource.ResInstImp<IResInstIA>, Beldevo.Workflow.Resource.IResInstIA, Beldevo.Workflow.Resource.IResInst
	{
		private TimeSpan _idleTime;
		protected override IResource CreateResource()
		{
			COMHostHandle h = new COMHostHandle();
			// Outer is set to base.Skin rather than this, unlike ResCOMHost.
			h.Outer = base.Skin;
			h.IdleTime = this.IdleTime;
			IResource res = new ResHoldSync(h);
			return res;
		}
		public TimeSpan IdleTime
		{
			get
			{
				lock (this)
				{
					return _idleTime;
				}
			}
			[Beldevo.Updating()]
			set
			{
				// The live handle is updated before _idleTime, so an exception there leaves the
				// stored value unchanged.
				COMHostHandle h = Resource.InstAs<COMHostHandle>();
				h.IdleTime = value;
				lock (this)
				{
					_idleTime = value;
				}
			}
		}
	}
	/// <summary>
	/// Persisted local worker resource: the host is always this machine, Load and Unload do
	/// nothing, and the only mutable state is Name, Description and Suspend.
	/// </summary>
	[Serializable, Beldevo.BornSave()]
	[Beldevo.Ghost.Persist()]
	public class WorkerRes : Beldevo.Ghost.Platformed, Beldevo.Workflow.Resource.IResInst, Beldevo.Workflow.Resource.IResourceImp
	{
		/// <summary>
		/// Not serialized, so after deserialization it is null until Resource first builds it
		/// again.
		/// </summary>
		[NonSerialized]
		private ResHoldSync _res;
		private bool _suspend;
		/// <summary>
		/// Double-checked lazy creation of one ResHoldSync per instance, wrapping this object.
		/// </summary>
		public IResource Resource
		{
			get
			{
				if (this._res != null)
					return this._res;
				lock (this)
				{
					//Double Lock Check
					if (this._res == null)
						this._res = new ResHoldSync(this);
					return _res;
				}
			}
		}
		/// <summary>
		/// 资源名称
		/// </summary>
		public string Name
		{
			get { return this._name; }
			[Beldevo.Updating()]
			set { this._name = value; }
		}
		private string _name = "Worker";
		/// <summary>
		/// 目标主机名
		/// </summary>
		public string Host
		{
			// Always the current machine's name; the setter always throws.
			get { return Environment.MachineName; }
			set { throw new NotSupportedException("Workder resources are always local !"); }
		}
		public string ResType
		{
			get { return "Task Scheduler"; }
		}
		/// <summary>
		/// 资源类别说明
		/// </summary>
		public string Description
		{
			get { return this._desc; }
			[Beldevo.Updating()]
			set { this._desc = value; }
		}
		private string _desc = string.Empty;

		/// <summary>
		/// Always succeeds, since there is nothing to load.
		/// </summary>
		bool IResInst.Load()
		{
			return true;
		}
		void IResInst.Unload()
		{
		}

		public bool Available
		{
			get { return true; }
		}
		public bool Suspend
		{
			get
			{
				lock (this)
				{
					return this._suspend;
				}
			}
			[Beldevo.Updating()]
			set
			{
				lock (this)
				{
					this._suspend = value;
				}
			}
		}
		/// <summary>
		/// Mirrors Suspend, while Available is always true, so a worker becomes unusable only by
		/// being suspended.
		/// </summary>
		public bool Unusable
		{
			get { return this.Suspend; }
		}
	}

	/// <summary>
	/// Wraps a ResShared and counts down one step per Register; when the count reaches exactly
	/// zero, a recycle is queued on the thread pool and the counter is reset once the recycle
	/// completes.
	/// </summary>
	public class AutoRecycled : Beldevo.Workflow.Resource.IResShared
	{
		ResShared _res;
		/// <summary>
		/// _times is the live countdown; _limit is the value it restarts from.
		/// </summary>
		int _times;
		int _limit;
		public AutoRecycled(ResShared res, int recycleTimes)
		{
			this._res = res;
			this.RecycleTimes = recycleTimes;
		}
		public AutoRecycled(ResShared res)
			: this(res, 425)
		{
		}
		public AutoRecycled(IResource res, int recycleTimes)
			: this(new ResShared(res), recycleTimes)
		{
		}

		public IResShared Resource
		{
			get { return this; }
		}
		public int RecycleTimes
		{
			get
			{
				lock (this)
				{
					return this._limit;
				}
			}
			// Setting the limit also restarts the countdown; with 3, registrations leave 2, 1 and
			// then 0, queuing a recycle, and a fourth call before the reset leaves -1 with no
			// further trigger.
			set
			{
				lock (this)
				{
					this._limit = value;
				}
				Interlocked.Exchange(ref this._times, value);
			}
		}

		/// <summary>
		/// Optional recycle callback; it receives the resource and ResetRecycleTimes, which it must
		/// call itself to restart the countdown.
		/// </summary>
		Action<IResource, Action> d;
		public Action<IResource, Action> OnRecycle
		{
			get { return d; }
			set { d = value; }
		}
		void ResetRecycleTimes()
		{
			Interlocked.Exchange(ref this._times, this.RecycleTimes);
		}

		void RaiseReloadFail()
		{
			throw new ApplicationException("Fail reloading resource, Unexpected !");
		}
		/// <summary>
		/// Reloads the instance inside the hold; success restarts the countdown, failure throws
		/// ApplicationException, and Release runs in finally either way.
		/// </summary>
		void Reload(IResHold hold)
		{
			try
			{
				IResInst inst = (IResInst)hold.Instance;
				if (inst.Reload())
				{
					this.ResetRecycleTimes();
					return;
				}
				this.RaiseReloadFail();
			}
			finally
			{
				hold.Release();
			}
		}
		/// <summary>
		/// Hosts that implement IResSwitchHost get a new host swapped in; any other instance is
		/// reloaded in place.
		/// </summary>
		void DefaultRecycle(IResource res)
		{
			IResSwitchHost sw = res.Instance as IResSwitchHost;
			if (sw == null)
			{
				// Registers with the same constant as the switch branch below.
				res.Register(2147483583, this.Reload);
			}
			else
			{
				try
				{
					// The new host is created here, before registering and outside the hold, so
					// only the swap itself runs when the registered callback gets the hold.
					Object newHost = sw.PrepareNew();
					res.Register(2147483583, hold => {
						try
						{
							IResSwitchHost h = (IResSwitchHost)hold.Instance;
							h.Switch(newHost);
							this.ResetRecycleTimes();
						}
						finally{
						hold.Release();
						}
					});
				}
				catch(Exception xe)
				{
					Debug.WriteLine(xe);
					this.RaiseReloadFail();
				}
			}
		}
		/// <summary>
		/// Runs on a pool thread when queued by Register; a set OnRecycle callback takes precedence
		/// over DefaultRecycle.
		/// </summary>
		public void Recycle()
		{
			IResource r = _res.Resource;
			Action<IResource, Action> rc = this.OnRecycle;
			if (rc != null)
			{
				rc(r, this.ResetRecycleTimes);
			}
			else
				DefaultRecycle(r);
		}
		ResShared Inner
		{
			get { return this._res; }
		}
		public IResourceImp Instance
		{
			get { return Inner.Instance; }
		}
		IResource Beldevo.Workflow.Resource.IResShared.Resource
		{
			get { return Inner.Resource; }
		}
		/// <summary>
		/// Registers first, then decrements; only the call that brings the counter to exactly zero
		/// queues Recycle, so a limit of 0 or less never triggers it.
		/// </summary>
		public void Register(Action<IResHold> call)
		{
			Inner.Register(call);

			//Recycle if needed
			if (Interlocked.Decrement(ref this._times) == 0)
				ThreadPool.QueueUserWorkItem(o => this.Recycle());
		}
	}

	/// <summary>
	/// Shared COM host recycled every 425 registrations with a two-minute idle time unless other
	/// values are given.
	/// </summary>
	public class SharedHost : AutoRecycled
	{
		public SharedHost(int recycleTimes, TimeSpan idleTime)
			: base(CreateRes(idleTime), recycleTimes)
		{
		}
		public SharedHost(int recycleTimes)
			: this(recycleTimes, TimeSpan.FromMinutes(2))
		{
		}
		public SharedHost()
			: this(425)
		{
		}
		/// <summary>
		/// The object initializer replaces the handle's 20-second default idle time, and a failed
		/// Load throws instead of returning an unloaded resource.
		/// </summary>
		static ResShared CreateRes(TimeSpan idleTime)
		{
			ResCOMHost h = new ResCOMHost()
			{
				IdleTime = idleTime
			};
			if (!h.Load())
				throw new System.Exception("Fail loading COMHost");
			return new ResShared(h.Resource);
		}
	}

	/// <summary>
	/// Resource instance that exposes its COM host and the CLR host derived from it.
	/// </summary>
	public interface IResCOMHost : IResInst
	{
		IComHost COMHost { get; }
		IClrHost CLRHost { get; }
	}
	/// <summary>
	/// Two-step host replacement: PrepareNew returns an opaque token that only Switch on the same
	/// implementation consumes.
	/// </summary>
	public interface IResSwitchHost
	{
		Object PrepareNew();
		void Switch(object newHost);
	}
}
