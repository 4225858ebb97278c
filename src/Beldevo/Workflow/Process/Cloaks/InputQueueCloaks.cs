/*
 * Wraps an input queue in layered cloaks so that calls to it pass through persistence bookkeeping.
 * InputQueue_persist is the outer layer. Built around a live queue, it creates an InputQueue_save
 * over that same queue. Built from a stream and formatter, it installs an InputQueue_load as its
 * inner object and a save cloak with no target. Enqueue runs Enter, Update, the inner call and
 * Leave in that order, the proxy methods bracket the inner call with Enter and Leave only, and
 * reads and plugin lifecycle calls go straight through. InputQueue_miniP forwards queue and plugin
 * calls but sends proxy calls to MethodProxyImp.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization;
using Beldevo.Ghost;
using Beldevo.Ghost.MiniCloak;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class InputQueue_persist : PersistCloak<IInputQueue>, IInputQueue, IPlugin, IPluginInit, IMethodProxy
	{
		/// <summary>
		/// Wraps an existing queue: InitNextCloak links this cloak to it, and Saving gets a
		/// separate save cloak pointing at the same object.
		/// </summary>
		public InputQueue_persist(IInputQueue next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new InputQueue_save(next);
		}

		/// <summary>
		/// Rebuilds from a stream: the loader reads through the formatter with this cloak as its
		/// owner and becomes _inner, so every forwarded call reaches the loader, whose members each
		/// call Enter before going on; Saving has a null target in this path.
		/// </summary>
		public InputQueue_persist(Stream s, IFormatter f)
		{
			InputQueue_load loader = new InputQueue_load(this, s, f);
			_inner = loader;
			InitLoad(loader);
			Saving = new InputQueue_save(null);
		}

		/// <summary>
		/// Names the static activator class paired with this cloak, in the same way
		/// ProcessingEx_persist names ProcessingExAct.
		/// </summary>
		public override Type ActivatorType
		{
			get { return typeof(InputQueueAct); }
		}

		/// <summary>
		/// Items, SyncRoot and Snapshot go to the inner object without Enter or Update; among the
		/// queue members only Enqueue calls Update.
		/// </summary>
		IList<IWorkItem> IInputQueue.Items
		{
			get { return _inner.Items; }
		}

		object IInputQueue.SyncRoot
		{
			get { return _inner.SyncRoot; }
		}

		public IWorkItem[] Snapshot()
		{
			return _inner.Snapshot();
		}

		/// <summary>
		/// Update runs inside the Enter/Leave bracket and before the inner Enqueue, so it has
		/// already happened if the enqueue then throws; the finally makes sure Leave runs either
		/// way.
		/// </summary>
		public void Enqueue(IWorkItem item)
		{
			Enter();
			try
			{
				Update();
				_inner.Enqueue(item);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// The four plugin lifecycle calls cast _inner to IPluginInit or IPlugin and forward with
		/// no Enter, so the inner object must implement both interfaces or the cast throws
		/// InvalidCastException.
		/// </summary>
		public void Install(IPlugSite site)
		{
			((IPluginInit)_inner).Install(site);
		}

		public void Initiate(IProcessHost host)
		{
			((IPlugin)_inner).Initiate(host);
		}

		public void Shutdown(IProcessHost host)
		{
			((IPlugin)_inner).Shutdown(host);
		}

		public void Uninstall(IPlugSite site)
		{
			((IPluginInit)_inner).Uninstall(site);
		}

		/// <summary>
		/// Each proxy method brackets the inner call in Enter and Leave, but none of them calls
		/// Update, unlike Enqueue.
		/// </summary>
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter();
			try
			{
				((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg);
			}
			finally
			{
				Leave();
			}
		}

		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter();
			try
			{
				((IMethodProxy)_inner).AsyncProxy(call, ar);
			}
			finally
			{
				Leave();
			}
		}

		public void WaitProxy(WaitCallback call, object state)
		{
			Enter();
			try
			{
				((IMethodProxy)_inner).WaitProxy(call, state);
			}
			finally
			{
				Leave();
			}
		}

		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter();
			try
			{
				((IMethodProxy)_inner).EventProxy(call, source, arg);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// The delegate's result is returned from inside the try; Leave still runs in the finally
		/// before the caller receives it.
		/// </summary>
		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter();
			try
			{
				return ((IMethodProxy)_inner).DynamicProxy(call, args);
			}
			finally
			{
				Leave();
			}
		}
	}

	/// <summary>
	/// Loading layer: every member, property getters included, calls Enter and then forwards to
	/// _inner, with no Leave afterwards and no try/finally as in the persist cloak.
	/// </summary>
	[DebuggerStepThrough]
	public class InputQueue_load : LoadingCloak<IInputQueue>, IInputQueue, IPlugin, IPluginInit, IMethodProxy
	{
		public InputQueue_load(IInputQueue next)
		{
			_inner = next;
		}

		/// <summary>
		/// Hands the owning persist cloak, stream and formatter to the LoadingCloak base; _inner is
		/// not assigned in this constructor.
		/// </summary>
		public InputQueue_load(PersistCloak<IInputQueue> outer, Stream s, IFormatter f) : base(outer, s, f)
		{
		}

		IList<IWorkItem> IInputQueue.Items
		{
			get
			{
				Enter();
				return _inner.Items;
			}
		}

		object IInputQueue.SyncRoot
		{
			get
			{
				Enter();
				return _inner.SyncRoot;
			}
		}

		public IWorkItem[] Snapshot()
		{
			Enter();
			return _inner.Snapshot();
		}

		public void Enqueue(IWorkItem item)
		{
			Enter();
			_inner.Enqueue(item);
		}

		public void Install(IPlugSite site)
		{
			Enter();
			((IPluginInit)_inner).Install(site);
		}

		public void Initiate(IProcessHost host)
		{
			Enter();
			((IPlugin)_inner).Initiate(host);
		}

		public void Shutdown(IProcessHost host)
		{
			Enter();
			((IPlugin)_inner).Shutdown(host);
		}

		public void Uninstall(IPlugSite site)
		{
			Enter();
			((IPluginInit)_inner).Uninstall(site);
		}

		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter();
			((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg);
		}

		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter();
			((IMethodProxy)_inner).AsyncProxy(call, ar);
		}

		public void WaitProxy(WaitCallback call, object state)
		{
			Enter();
			((IMethodProxy)_inner).WaitProxy(call, state);
		}

		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter();
			((IMethodProxy)_inner).EventProxy(call, source, arg);
		}

		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter();
			return ((IMethodProxy)_inner).DynamicProxy(call, args);
		}
	}

	/// <summary>
	/// Saving layer with the same Enter-then-forward shape as the loader; the persist cloak holds
	/// it in Saving, and in the stream path it is built with a null target.
	/// </summary>
	[DebuggerStepThrough]
	public class InputQueue_save : SavingCloak<IInputQueue>, IInputQueue, IPlugin, IPluginInit, IMethodProxy
	{
		public InputQueue_save(IInputQueue next)
		{
			_inner = next;
		}

		IList<IWorkItem> IInputQueue.Items
		{
			get
			{
				Enter();
				return _inner.Items;
			}
		}

		object IInputQueue.SyncRoot
		{
			get
			{
				Enter();
				return _inner.SyncRoot;
			}
		}

		public IWorkItem[] Snapshot()
		{
			Enter();
			return _inner.Snapshot();
		}

		public void Enqueue(IWorkItem item)
		{
			Enter();
			_inner.Enqueue(item);
		}

		public void Install(IPlugSite site)
		{
			Enter();
			((IPluginInit)_inner).Install(site);
		}

		public void Initiate(IProcessHost host)
		{
			Enter();
			((IPlugin)_inner).Initiate(host);
		}

		public void Shutdown(IProcessHost host)
		{
			Enter();
			((IPlugin)_inner).Shutdown(host);
		}

		public void Uninstall(IPlugSite site)
		{
			Enter();
			((IPluginInit)_inner).Uninstall(site);
		}

		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter();
			((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg);
		}

		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter();
			((IMethodProxy)_inner).AsyncProxy(call, ar);
		}

		public void WaitProxy(WaitCallback call, object state)
		{
			Enter();
			((IMethodProxy)_inner).WaitProxy(call, state);
		}

		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter();
			((IMethodProxy)_inner).EventProxy(call, source, arg);
		}

		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter();
			return ((IMethodProxy)_inner).DynamicProxy(call, args);
		}
	}

	/// <summary>
	/// Serializable lightweight host: queue and plugin members forward to _inner with no Enter,
	/// Leave or Update.
	/// </summary>
	[Serializable]
	[DebuggerStepThrough]
	public class InputQueue_miniP : PersistMiniHost<IInputQueue>, IInputQueue, IPlugin, IPluginInit, IMethodProxy
	{
		public InputQueue_miniP(IInputQueue next)
		{
			_inner = next;
		}

		IList<IWorkItem> IInputQueue.Items
		{
			get { return _inner.Items; }
		}

		object IInputQueue.SyncRoot
		{
			get { return _inner.SyncRoot; }
		}

		public IWorkItem[] Snapshot()
		{
			return _inner.Snapshot();
		}

		public void Enqueue(IWorkItem item)
		{
			_inner.Enqueue(item);
		}

		public void Install(IPlugSite site)
		{
			((IPluginInit)_inner).Install(site);
		}

		public void Initiate(IProcessHost host)
		{
			((IPlugin)_inner).Initiate(host);
		}

		public void Shutdown(IProcessHost host)
		{
			((IPlugin)_inner).Shutdown(host);
		}

		public void Uninstall(IPlugSite site)
		{
			((IPluginInit)_inner).Uninstall(site);
		}

		/// <summary>
		/// Proxy calls bypass _inner entirely and go to MethodProxyImp, so an inner object's own
		/// IMethodProxy implementation is not used by this host.
		/// </summary>
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			MethodProxyImp.EventProxy<TEventArg>(call, src, arg);
		}

		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			MethodProxyImp.AsyncProxy(call, ar);
		}

		public void WaitProxy(WaitCallback call, object state)
		{
			MethodProxyImp.WaitProxy(call, state);
		}

		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			MethodProxyImp.EventProxy(call, source, arg);
		}

		public object DynamicProxy(Delegate call, object[] args)
		{
			return MethodProxyImp.DynamicProxy(call, args);
		}
	}
}
