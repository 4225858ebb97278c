using System;
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Contexting;
using Beldevo.Threading;

namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// 代表多种资源类型构造出的资源实例。
	/// MultiResource instance.
	/// </summary>
	[Serializable]
	[Persist]
	public class MultiResource : PersistHost, IResInst, IResourceImp, Beldevo.Contexting.Persist.ILoadFixup
	{
		#region Constructor

		/// <summary>
		/// 初始化资源（实例）。
		/// </summary>
		/// <param name="list">资源名实例数组</param>
		[BornSave]
		public MultiResource(params IResInst[] list)
		{
			// The array is copied, so later changes by the caller do not affect this resource.
			_list = (IResInst[])list.Clone();
		}

		/// <summary>
		/// Persist...
		/// </summary>
		protected MultiResource()
		{
		}
		#endregion

		#region inner
		private string _name;
		private string _desc;
		private IResInst[] _list; // 实例列表
		/// <summary>
		/// Not serialized; CreateResource rebuilds it from _list.
		/// </summary>
		[NonSerialized]
		private ResourceWrapper _resource;
		private bool _suspend;
		#endregion

		#region PersistHost

		/// <summary>
		/// Host activating.
		/// </summary>
		protected override void Activated()
		{
			// A new host builds its resource here; a loaded one does so in PostLoaded, after its
			// fields are restored, and then loads.
			if (!Persist.IsLoad)
				CreateResource();
		}
		#endregion

		#region ILoadFixup
		/// <summary>
		/// Persist
		/// </summary>
		public void Fixup()
		{
		}
		/// <summary>
		/// Post load.
		/// </summary>
		public void PostLoaded()
		{
			CreateResource();
			InitialLoad();
		}

		#endregion
		/// <summary>
		/// Create MultiResource.
		/// </summary>
		protected void CreateResource()
		{
			// res[i] is always the resource of _list[i].
			IResource[] res = new IResource[_list.Length];
			for (int inx = 0; inx < _list.Length; inx++)
				res[inx] = _list[inx].Resource;
			_resource = ResourceWrapper.Activate(res, this);
		}
		/// <summary>
		/// The 1st time load.
		/// </summary>
		protected virtual void InitialLoad()
		{
			Load();
		}
		#region IResourceImp
		/// <summary>
		/// The real time Resource.
		/// </summary>
		public ResourceWrapper Resource
		{
			get { return _resource; }
		}
		/// <summary>
		/// Gets the list of instances.
		/// </summary>
		public IResInst[] List
		{
			get
			{
				IResInst[] ret;
				// A copy is returned so callers cannot alter the list.
				lock (this)
					ret = (IResInst[])_list.Clone();
				return ret;
			}
		}
		/// <summary>
		/// Gets the instance at specified index.
		/// </summary>
		public IResInst this[int inx]
		{
			get { return _list[inx]; }
		}
		#endregion

		#region IResInst

		IResource IResInst.Resource
		{
			get { return this.Resource; }
		}
		/// <summary>
		/// 资源名称。
		/// The Name (key) of resource.
		/// </summary>
		public string Name
		{
			get { lock (this) return _name; }
			[Updating]
			set { lock (this) _name = value; }
		}

		/// <summary>
		/// 资源所在的主机内部计算机名。
		/// The host name (computer name) of the resource.
		/// </summary>
		public string Host
		{
			// Always the current machine's name; the setter throws.
			get { return Environment.MachineName; }
			set { throw new NotSupportedException("Unexpected !"); }
		}
		/// <summary>
		/// 资源的描述。
		/// The description of the resource.
		/// </summary>
		public string Description
		{
			get { lock (this) return _desc; }
			[Updating]
			set { lock (this) _desc = value; }
		}

		/// <summary>
		/// 资源类型名称。
		/// The resource type name, maybe qualified with the assembly name.
		/// </summary>
		public string ResType
		{
			get
			{
				string[] res = new string[_list.Length];
				for (int inx = 0; inx < _list.Length; inx++)
					res[inx] = _list[inx].ResType;
				// Part types are joined with "+", e.g. parts of types A and B give "A+B".
				return string.Join("+", res);

			}
		}

		/// <summary>
		/// Turn on all.
		/// </summary>
		public virtual bool Load()
		{
			foreach (IResInst item in _list)
			{
				// Loading stops at the first failure; parts loaded before it stay loaded.
				if (!item.Load())
					return false;
			}
			return true;
		}
		/// <summary>
		/// Turn off all.
		/// </summary>
		public virtual void Unload()
		{
			foreach (IResInst item in _list)
				item.Unload();
		}
		/// <summary>
		/// 指何种状况违反了资源的规则，无法执行工作。
		/// </summary>
		public bool Available
		{
			get
			{
				// Available only if every part is; an empty list counts as available.
				foreach (IResInst item in _list)
				{
					if (!item.Resource.Instance.Available)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Manage access to a resource for particular work item.
		/// </summary>
		public bool Suspend
		{
			get { lock (this) return _suspend; }
			[Updating]
			set { lock (this) _suspend = value; }
		}
		/// <summary>
		/// 指不能处理待发资源请求。
		/// Indicates that the instance can not accept the request now.
		/// </summary>
		public bool Unusable
		{
			get
			{
				// Unusable when suspended or when any single part is held.
				if (Suspend)
					return true;
				foreach (IResInst item in _list)
				{
					if (item.Resource.Hold)
						return true;
				}
				return false;
			}
		}
		#endregion
	}
}
