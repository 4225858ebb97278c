/*
 * Tracks which work items are running on which resource, and registers itself as the IRunMonitor
 * feature. Once initiated, each AssignResource broadcast records the item through Run, or aborts
 * it if the monitor is no longer tracking. Items leave the map when they complete. On host
 * Stopping the map is detached and set to null under the lock, then every item in it is aborted;
 * after that Run returns false and IsRunning reports false.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// This plug-in provides the mechanical of IRunMonitor, always need be installed.
	/// 提供监控工作流程实例是否执行结束的功能
	/// </summary>
	[Serializable]
	public class RunMonitor : IPlugin, IPluginInit, IRunMonitor
	{
		#region IPlugin Members
		public void Install(IPlugSite site)
		{
			site.RegisterRemovable(this);
			site.RegisterActSink(this);

			// feature IRunMonitor
			site.Plugins.Feature(typeof(IRunMonitor), this);
		}
		[System.NonSerialized]
		Dictionary<IWorkItem, IResource> _run;
		public void Initiate(IProcessHost host)
		{
			BroadcastHelper.Connect<AssignResourceArgs>(host, delegate(
				object src, EventArgs args)
			{
				AssignResourceArgs arg = (AssignResourceArgs)args;
				if (Run(arg.Assinged, arg.Resource))
					return;

				arg.Assinged.Abort();
			}
			);
			lock (this) _run = new Dictionary<IWorkItem, IResource>(2);
			host.Stopping += new EventHandler(Host_Stopping);
		}
		// 流程停止时，直接终止当前运行的任务
		private void Host_Stopping(object sender, EventArgs arg)
		{
			Dictionary<IWorkItem, IResource> run;
			lock (this)
			{
				if (_run == null)
					return;
				run = _run;
				_run = null;
			}
			foreach (IWorkItem item in run.Keys)
				item.Abort();
		}

		public void Shutdown(IProcessHost host)
		{
		}

		public void Uninstall(IPlugSite site)
		{
			PluginHelper.Remove<IRunMonitor>(site.Plugins);
		}
		#endregion
		#region IRunMonitor Members
		public bool Run(IWorkItem item, IResource res)
		{
			lock (this)
			{
				if (_run == null)
					return false;
				// Dictionary.Add throws if the same item is assigned again while it is still
				// tracked.
				_run.Add(item, res);
			}
			item.StatusChanged += new ItemStatusChanged(Item_StatusChanged);
			return true;
		}
		private void Item_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
		{
			if (WorkItem.IsCompleted(item))
				Remove(item);
		}
		private void Remove(IWorkItem item)
		{
			lock (this)
			{
				if (_run != null)
					_run.Remove(item);
			}
		}
		public bool IsRunning()
		{
			lock (this)
			{
				if (_run != null)
					return _run.Count > 0;
			}
			return false;
		}
		public bool Snapshot(out IWorkItem[] item, out IResource[] res)
		{
			lock (this)
			{
				// IsRunning re-enters the same lock, which Monitor allows; both arrays are filled
				// from one locked snapshot, so equal indexes pair each item with its resource.
				if (!IsRunning())
				{
					item = null;
					res = null;
					return false;
				}
				item = new IWorkItem[_run.Count];
				res = new IResource[_run.Count];
				_run.Keys.CopyTo(item, 0);
				_run.Values.CopyTo(res, 0);
			}
			return true;
		}
		#endregion
	}
}
