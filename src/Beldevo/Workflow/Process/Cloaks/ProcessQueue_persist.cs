/*
 * Outer, serializable persistence wrapper for a process queue that groups its members by how they
 * are guarded. SyncRoot, Items, NextWork, Snapshot and Uninstall forward straight to _inner.
 * Delete, Loaded and the IMethodProxy calls are bracketed by Enter() and a Leave() in finally.
 * Enqueue and Install also call Update() before forwarding. One constructor wraps a live queue
 * with a ProcessQueue_save on it, and the other reads a queue back through ProcessQueue_load.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.Ghost.MiniCloak;
using Debug = System.Diagnostics.Debug;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class ProcessQueue_persist : Beldevo.Ghost.Persist.PersistCloak<IProcessQueue>, 
										IProcessQueue,
										IEnqueue,
										IPluginInit,
										ILoadNotify<IWorkItem>,
										IMethodProxy
	{

		#region Cloak infrastructures

		/// <summary>
		/// Names ProcessQueueAct, whose static Activate(Stream, IFormatter) builds this wrapper
		/// through its stream constructor.
		/// </summary>
		public override Type ActivatorType
		{
			get { return typeof(ProcessQueueAct); }
		}

		public ProcessQueue_persist(IProcessQueue next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new ProcessQueue_save(next);
		}

		public ProcessQueue_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IProcessQueue next = new ProcessQueue_load(this, s, f);
			_inner = next;
			InitLoad(next);
			// The save wrapper is given null, not the load wrapper created just above.
			Saving = new ProcessQueue_save(null);
		}

		#endregion // Cloak infrastructures

		#region Surface cloaking methods


		object IProcessQueue.SyncRoot
		{
			get
			{
				return _inner.SyncRoot;
			}
		}

		IList<IWorkItem> IProcessQueue.Items
		{
			get
			{
				return _inner.Items;
			}
		}
		
		/// <summary>
		/// Goes straight to the inner queue with no Enter(), Update() or Leave(), as do Snapshot
		/// and the two property getters.
		/// </summary>
		public IWorkItem NextWork()
		{
			return _inner.NextWork();
		}
		
		public IWorkItem [] Snapshot()
		{
			return _inner.Snapshot();
		}
		
		public void Delete(IWorkItem  item)
		{
			// Enter() and Leave() surround the removal, but no Update() call precedes it.
			Enter();
			try
			{
				_inner.Delete(item);
			}
			finally
			{
				Leave();
			}
		}
		
		public void Enqueue(IWorkItem  item)
		{
			Enter();
			try
			{
				// Update() is called before the item reaches the inner queue. The finally block
				// keeps Leave() paired with Enter() even if the inner Enqueue throws.
				Update();
				_inner.Enqueue(item);
			}
			finally
			{
				Leave();
			}
		}
		
		public void Install(IPlugSite  site)
		{
			Enter();
			try
			{
				Update();
				(_inner as IPluginInit).Install(site);
			}
			finally
			{
				Leave();
			}
		}
		
		/// <summary>
		/// Unlike Install, no Enter(), Update() or Leave() is called. The as cast fails with
		/// NullReferenceException if the inner object lacks IPluginInit.
		/// </summary>
		public void Uninstall(IPlugSite  site)
		{
			(_inner as IPluginInit).Uninstall(site);
		}
		
		public void Loaded(IWorkItem  source)
		{
			Enter();
			try
			{
				(_inner as ILoadNotify<IWorkItem>).Loaded(source);
			}
			finally
			{
				Leave();
			}
		}
		
		/// <summary>
		/// Each proxy call is bracketed by Enter() and Leave() without Update(), and Leave() runs
		/// even if the delegate call throws.
		/// </summary>
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object  src, TEventArg  arg)
			where
				TEventArg : EventArgs 
		{
			Enter();
			try
			{
				(_inner as IMethodProxy).EventProxy<TEventArg>(call, src, arg);
			}
			finally
			{
				Leave();
			}
		}
		
		public void AsyncProxy(AsyncCallback  call, IAsyncResult  ar)
		{
			Enter();
			try
			{
				(_inner as IMethodProxy).AsyncProxy(call, ar);
			}
			finally
			{
				Leave();
			}
		}
		
		public void WaitProxy(System.Threading.WaitCallback  call, object  state)
		{
			Enter();
			try
			{
				(_inner as IMethodProxy).WaitProxy(call, state);
			}
			finally
			{
				Leave();
			}
		}
		
		public void EventProxy(EventHandler  call, object  source, EventArgs  arg)
		{
			Enter();
			try
			{
				(_inner as IMethodProxy).EventProxy(call, source, arg);
			}
			finally
			{
				Leave();
			}
		}
		
		public object  DynamicProxy(Delegate  call, object []  args)
		{
			Enter();
			try
			{
				return (_inner as IMethodProxy).DynamicProxy(call, args);
			}
			finally
			{
				Leave();
			}
		}
		#endregion // Surface cloaking methods

	}
}
