using System;
using System.Collections;
using Beldevo.Collections;
using Beldevo.Contexting;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Plug-in to manage a list of resource instances, 'ResMan' proxy.
	/// </summary>
	[Serializable]
	public class ResourceMan : WrapList, IPluginInit, IResCluster
	{
		#region Constructor
		public ResourceMan()
		{
		}
		#endregion

		#region members...
		/// <summary>
		/// The process instance which this object saved.
		/// </summary>
		private IProcessHost _site;

		#endregion
		#region IPluginInit Members

		/// <summary>
		/// Be plug-in of IProcessHost.
		/// </summary>
		public void Install(IPlugSite site)
		{
			_site = site;
			// ResourceAllocator fetches this feature in Initiate, so this plug-in must be
			// installed before the process starts.
			site.Plugins.Feature(typeof(IResCluster), this);
		}
		/// <summary>
		/// Do nothing.
		/// </summary>
		public void Uninstall(IPlugSite site)
		{
		}
		#endregion
		#region IResourceMan Members

		/// <summary>
		/// 资源集的所属进程。
		/// The process owned this resource list.
		/// </summary>
		public IProcessHost Owner
		{
			get { return _site; }
		}
		public override IList Inner { get { return _inner; } }


		public object SyncRoot
		{
			get { return ReadList.SyncRoot; }
		}
		public ICollection Items
		{
			get { return ReadList; }
		}

		/// <summary>
		/// Whether exist broken instance.
		/// </summary>
		public bool Broken
		{
			get
			{
				// True when no instance is available, including an empty list; one available
				// instance makes it false.
				lock (SyncRoot)
				{
					foreach (IResInst instance in ReadList)
					{
						IResource res = instance.Resource;
						if (res.Instance.Available)
							return false;
					}
				}
				return true;
			}
		}

		public void Add(IResInst instance)
		{
			// Instances may be added or removed only while the process is stopped; the hold keeps
			// it from starting during the change.
			if (!_site.Activity.HoldStopped())
				throw new InvalidOperationException();

			lock (SyncRoot)
			{
				// Adding an instance already in the list is ignored.
				if (!_inner.Contains(instance))
					_inner.Add(instance);
			}
			_site.Activity.ReleaseHold();
		}

		public void Remove(IResInst instance)
		{
			if (!_site.Activity.HoldStopped())
				throw new InvalidOperationException();

			lock (SyncRoot)
				_inner.Remove(instance);
			_site.Activity.ReleaseHold();
		}
		#endregion

		#region Inherited from WrapList
		/// <summary>
		/// Collection of resource instances.
		/// </summary>
		private BoundList _inner = new BoundList(2);
		#endregion
	}
}
