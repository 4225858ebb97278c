using System;
using System.Collections;
using Beldevo.Collections;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Process host's plug-in to allocate resources.
	/// </summary>
	[Serializable]
	public class ResourceAllocator
		: IPlugin, IPluginInit
	{
		#region IPlugin Members
		private IProcessHost _site;
		[NonSerialized]
		private IAcquire _request;
		[NonSerialized]
		private IResCluster _cluster;
		/// <summary>
		/// Be plug-in.
		/// </summary>
		public virtual void Install(IPlugSite site)
		{
			_site = site;
			// This plug-in is not registered as removable, so the host's Uninstall returns before
			// reaching this Uninstall.
			site.RegisterActSink(this);
		}
		/// <summary>
		/// Save request & resource list.
		/// </summary>
		public virtual void Initiate(IProcessHost host)
		{
			_request = PluginHelper.Request<IAcquire>(host);
			_cluster = PluginHelper.Request<IResCluster>(host);
			// Stopping fires before plug-in Shutdown, so Request and Cluster are still set when
			// unregistering.
			host.Stopping += delegate(object s, EventArgs e)
			{
				Unregister();
			};
		}
		/// <summary>
		/// Release the refs.
		/// </summary>
		public virtual void Shutdown(IProcessHost host)
		{
			// Until the next Initiate, Request and Cluster are null, so ReadList, Register and
			// Unregister cannot be used.
			_request = null;
			_cluster = null;
		}
		/// <summary>
		/// Do nothing.
		/// </summary>
		public virtual void Uninstall(IPlugSite site)
		{
		}
		#endregion
		#region IResourceMan Members
		/// <summary>
		/// Gets the owner of the process.
		/// </summary>
		public IProcessHost Owner { get { return _site; } }
		/// <summary>
		/// Gets the resource request receptor.
		/// </summary>
		protected IAcquire Request { get { return _request; } }
		/// <summary>
		/// Gets the reference of resource list.
		/// </summary>
		protected IResCluster Cluster { get { return _cluster; } }

		/// <summary>
		/// Resource list to read without duplication of container.
		/// </summary>
		public ICollection ReadList { get { return Cluster.Items; } }

		/// <summary>
		/// 令所有资源轮循一次。
		/// 对资源自身而言，轮循不是轮循请求，资源不需要对全体请求者一视同仁。
		/// Each instance polls once.
		/// </summary>
		/// <remarks>
		/// 会在任何地方随时调用（每工作项入队时，或零星非正式的调用尾首的几次轮循）。
		/// 由于管理器进程调度的启动操作，如果当前处于停止状态则什么都不做。
		/// </remarks>
		public void Poll()
		{
			// Nothing is polled unless the process is active; the hold is kept for the whole loop
			// so the process cannot stop mid-poll.
			if (_site.Activity.HoldActive())
			{
				try
				{
					foreach (IResInst instance in ReadList)
						instance.Resource.Poll();
				}
				finally { _site.Activity.ReleaseHold(); }
			}
		}

		/// <summary>
		/// 向所有的资源实例注册。
		/// Registers for each resource instance.
		/// </summary>
		public void Register()
		{
			foreach (IResInst instance in ReadList)
				instance.Resource.Register(Request);
		}
		/// <summary>
		/// 向所有的资源实例取消注册。
		/// Unregister for each resource instance.
		/// </summary>
		public void Unregister()
		{
			foreach (IResInst instance in ReadList)
				instance.Resource.Unregister(Request);
		}

		#endregion
	}
}
