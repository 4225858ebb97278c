/*
 * Serializable queue wrapper built on PersistMiniHost. It forwards IProcessQueue, IEnqueue,
 * IPluginInit and ILoadNotify<IWorkItem> calls straight to _inner with no Enter() call.
 * IMethodProxy calls are not forwarded to the inner object but go to the inherited MethodProxyImp.
 * ProcessQueueAct places it directly around the plain queue, beneath ProcessQueue_persist.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Ghost.MiniCloak;
using Debug = System.Diagnostics.Debug;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class ProcessQueue_miniP : Beldevo.Ghost.MiniCloak.PersistMiniHost<IProcessQueue>, 
										IProcessQueue,
										IEnqueue,
										IPluginInit,
										ILoadNotify<IWorkItem>,
										IMethodProxy
	{

		#region Cloak infrastructures

		/// <summary>
		/// This is the only constructor, with no stream-based one. After a stream load,
		/// ProcessQueue_persist's inner object is therefore a ProcessQueue_load rather than this
		/// class.
		/// </summary>
		public ProcessQueue_miniP(IProcessQueue next)
		{
			_inner = next;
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
			_inner.Delete(item);
		}
		
		public void Enqueue(IWorkItem  item)
		{
			_inner.Enqueue(item);
		}
		
		/// <summary>
		/// Install, Uninstall and Loaded cast _inner with as and throw NullReferenceException if it
		/// lacks the interface.
		/// </summary>
		public void Install(IPlugSite  site)
		{
			(_inner as IPluginInit).Install(site);
		}
		
		public void Uninstall(IPlugSite  site)
		{
			(_inner as IPluginInit).Uninstall(site);
		}
		
		public void Loaded(IWorkItem  source)
		{
			(_inner as ILoadNotify<IWorkItem>).Loaded(source);
		}
		
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object  src, TEventArg  arg)
			where
				TEventArg : EventArgs 
		{
			// Handled by MethodProxyImp rather than _inner, so any IMethodProxy implementation on
			// the inner queue is not called from here. The other four proxy members below follow
			// the same routing.
			MethodProxyImp.EventProxy<TEventArg>(call, src, arg);
		}
		
		public void AsyncProxy(AsyncCallback  call, IAsyncResult  ar)
		{
			MethodProxyImp.AsyncProxy(call, ar);
		}
		
		public void WaitProxy(System.Threading.WaitCallback  call, object  state)
		{
			MethodProxyImp.WaitProxy(call, state);
		}
		
		public void EventProxy(EventHandler  call, object  source, EventArgs  arg)
		{
			MethodProxyImp.EventProxy(call, source, arg);
		}
		
		public object  DynamicProxy(Delegate  call, object []  args)
		{
			return MethodProxyImp.DynamicProxy(call, args);
		}
		#endregion // Surface cloaking methods

	}
}
