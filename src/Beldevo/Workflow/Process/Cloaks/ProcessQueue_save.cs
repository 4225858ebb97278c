/*
 * Saving-stage wrapper for a process queue with the same five interfaces as ProcessQueue_load.
 * Every member, including Uninstall and the IMethodProxy calls, first calls the inherited Enter()
 * and then forwards to _inner. ProcessQueue_persist creates it as its Saving object and gives it
 * the live inner queue, or null after a stream load. When the queue comes from ProcessQueueAct,
 * that live inner queue is a ProcessQueue_miniP.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[DebuggerStepThrough]
	public class ProcessQueue_save : SavingCloak<IProcessQueue>, 
										IProcessQueue,
										IEnqueue,
										IPluginInit,
										ILoadNotify<IWorkItem>,
										IMethodProxy
	{

		#region Cloak infrastructures

		/// <summary>
		/// With next null, any member that reaches _inner throws NullReferenceException. The as
		/// casts to IPluginInit, ILoadNotify&lt;IWorkItem&gt; and IMethodProxy also throw if the
		/// inner object lacks that interface.
		/// </summary>
		public ProcessQueue_save(IProcessQueue next)
		{
			_inner = next;
		}


		#endregion // Cloak infrastructures

		#region Surface cloaking methods


		object IProcessQueue.SyncRoot
		{
			get
			{
				Enter();
				return _inner.SyncRoot;
			}
		}

		IList<IWorkItem> IProcessQueue.Items
		{
			get
			{
				Enter();
				return _inner.Items;
			}
		}
		
		/// <summary>
		/// NextWork and Snapshot return the inner queue's results as they are, with no copying or
		/// filtering in this wrapper.
		/// </summary>
		public IWorkItem NextWork()
		{
			Enter();
			return _inner.NextWork();
		}
		
		public IWorkItem [] Snapshot()
		{
			Enter();
			return _inner.Snapshot();
		}
		
		public void Delete(IWorkItem  item)
		{
			Enter();
			_inner.Delete(item);
		}
		
		public void Enqueue(IWorkItem  item)
		{
			Enter();
			_inner.Enqueue(item);
		}
		
		public void Install(IPlugSite  site)
		{
			Enter();
			(_inner as IPluginInit).Install(site);
		}
		
		public void Uninstall(IPlugSite  site)
		{
			Enter();
			(_inner as IPluginInit).Uninstall(site);
		}
		
		public void Loaded(IWorkItem  source)
		{
			Enter();
			(_inner as ILoadNotify<IWorkItem>).Loaded(source);
		}
		
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object  src, TEventArg  arg)
			where
				TEventArg : EventArgs 
		{
			Enter();
			(_inner as IMethodProxy).EventProxy<TEventArg>(call, src, arg);
		}
		
		public void AsyncProxy(AsyncCallback  call, IAsyncResult  ar)
		{
			Enter();
			(_inner as IMethodProxy).AsyncProxy(call, ar);
		}
		
		public void WaitProxy(System.Threading.WaitCallback  call, object  state)
		{
			Enter();
			(_inner as IMethodProxy).WaitProxy(call, state);
		}
		
		public void EventProxy(EventHandler  call, object  source, EventArgs  arg)
		{
			Enter();
			(_inner as IMethodProxy).EventProxy(call, source, arg);
		}
		
		/// <summary>
		/// The inner DynamicProxy result is returned unchanged.
		/// </summary>
		public object  DynamicProxy(Delegate  call, object []  args)
		{
			Enter();
			return (_inner as IMethodProxy).DynamicProxy(call, args);
		}
		#endregion // Surface cloaking methods

	}
}
