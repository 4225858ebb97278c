/*
 * Abstract bases for resource implementations. ResHandle forwards Resource, Name, Host and
 * Description to its Outer instance, so Outer must be set before these are used; it is Unusable
 * when suspended or unavailable. ResHandleIdleAware adds an IdleAware: after a successful Load it
 * attaches idle tracking, unloads through DoUnload when the idle time expires, and reloads through
 * DoLoad when the resource is occupied again. Unload unloads and detaches.
 */
using System;



namespace Beldevo.Workflow.Resource
{ 
	/// <summary>
	/// Built-in Resources take advantage of this as container resource architecture
	/// 内置资源解释为容器资源架构
	/// </summary>
	public abstract class ResHandle : IResourceImp, IResInst
	{
		#region IResInst Members
		/// <summary>
		/// 资源是否可用
		/// </summary>
		public abstract bool Available { get; }
		/// <summary>
		/// 资源是我们的规范过的资源类型
		/// </summary>
		public abstract string ResType { get; }

		public abstract bool Load();
		public abstract void Unload();
		public virtual bool Suspend{get;set;}
		public virtual bool Unusable
		{
			get { return Suspend || !Available; }
		}

		/// <summary>
		/// 通过外层对象访问的资源
		/// </summary>
		public IResource Resource
		{
			get { return Outer.Resource; }
		}
		public string Name
		{
			get { return Outer.Name; }
			set { Outer.Name = value; }
		}

		public string Host
		{
			get { return Outer.Host; }
			set { Outer.Host = value; }
		}
		public string Description
		{
			get { return Outer.Description; }
			set { Outer.Description = value; }
		}

		/// <summary>
		/// 外层资源实例
		/// </summary>
		public IResInst Outer { get; set; }
		#endregion
	}

	public abstract class ResHandleIdleAware : ResHandle
	{
		private IdleAware Idle;
		public ResHandleIdleAware()
		{
			Idle = new IdleAware()
			{
				BusyCall = res => LoadOnBusy(),
				IdleCall = res => UnloadOnIdle()
			};
		}
		public TimeSpan IdleTime
		{
			get { return Idle.IdleTime; }
			set { Idle.IdleTime = value; }
		}

		public abstract bool IsLoaded
		{
			get;
		}

		/// <summary>
		/// restores to load 参考基类的Load()方法
		/// </summary>
		/// <returns></returns>
		public abstract bool DoLoad();
		/// <summary>
		/// restored the default unload 参考基类的Unload()方法
		/// </summary>
		public abstract void DoUnload();


		protected virtual void UnloadOnIdle()
		{
			DoUnload();
		}

		protected virtual void LoadOnBusy()
		{
			DoLoad();
		}

		public override bool Available
		{
			// An idle-unloaded resource still counts as available, so it can be acquired and then
			// reloaded by LoadOnBusy.
			get { return Idle.IsIdle || IsLoaded; }
		}

		#region implement override

		public override bool Load()
		{
			if (DoLoad())
			{
				// Idle tracking starts only if loading succeeded.
				Idle.Attach((IResource2)Resource);
				return true;
			}
			return false;
		}

		public override void Unload()
		{
			DoUnload();
			Idle.Detach((IResource2)Resource);
		}

		#endregion
	}
}
