using System;

using Beldevo.Ghost;
using Beldevo.Ghost.Persist;


namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// 资源模块 
	/// * 如果需要插入fixup行为需要override ResInstImp的CreateResource
	/// </summary>
	[Serializable]
	public abstract class ResInstImp<T> : Platformed<T>, ILoadFixup, IResInst
	{
		#region ILoadFixup Members
		/// <summary>
		/// 填充方法复制后创建了新的资源
		/// </summary>
		/// <param name="skin"></param>
		/// <param name="persist"></param>
		/// <returns></returns>
		public object Fixup(IProxy skin, PersistCloak persist)
		{
			// Resource is rebuilt here rather than restored, and set before base.Fixup runs.
			// Subclasses add fixup work in CreateResource.
			Resource = CreateResource();
			return base.Fixup(skin, persist);
		}

		protected abstract IResource CreateResource();
		#endregion

		#region IResInst Members
		/// <summary>
		/// 返回资源中的IResInst实例
		/// </summary>
		public IResInst Inner
		{
			// Looked up through Resource on every access, so Resource must be set first. ResType,
			// Load and Unload all go through it.
			get { return Resource.InstAs<IResInst>(); }
		}

		/// <summary>
		/// resource wrapper
		/// </summary>
		public IResource Resource { get; set; }
		/// <summary>
		/// you may get this resource by Container["name"]
		/// </summary>
		public String Name
		{
			get;
			[Updating]
			set;
		}

		public String Host
		{
			get;
			[Updating]
			set;
		}

		public String Description
		{
			get;
			[Updating]
			set;
		}

		public string ResType
		{
			get { return Inner.ResType; }
		}

		public bool Load()
		{
			return Inner.Load();
		}

		public void Unload()
		{
			Inner.Unload();
		}
		#endregion
	}
	#region realized resource instance structure mode

	/// <summary>
	/// Realized resource which has native interface
	/// </summary>
	/// <typeparam name="T"></typeparam>
	[Serializable]
	public abstract class ResInstMean<T> : IResInst where T : IResInst
	{
		#region IResInst Members

		public T Inner
		{
			get { return Resource.InstAs<T>(); }
		}

		public IResource Resource
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string Host
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public string ResType
		{
			get { return Inner.ResType; }
		}

		public bool Load()
		{
			return Inner.Load();
		}

		public void Unload()
		{
			Inner.Unload();
		}
		#endregion
	}

	#endregion
}
