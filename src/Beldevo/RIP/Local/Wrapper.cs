using System;
using System.Runtime.InteropServices;

using Beldevo.RIP;

namespace Beldevo.RIP.Local
{
	#region Decorators

	/// <summary>
	/// 封装某个<see cref="IRipPageBmp"/>对象提供基础功能.
	/// </summary>
	public abstract class PageWrap: IRipPageBmp
	{
		/// <summary>
		/// 返回被包装对象
		/// </summary>
		protected abstract IRipPageBmp Wrapped { get; }

		#region IRipPageBmp Members

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		public virtual int InitPage(ref PageBmpInfo info)
		{
			// Wrapped is read on every call, so a derived class may change the target between
			// calls.
			return Wrapped.InitPage(ref info);
		}

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		public virtual int InitPane(string name)
		{
			return Wrapped.InitPane(name);
		}

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		public virtual int UninitPane(string name)
		{
			return Wrapped.UninitPane(name);
		}

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		public virtual int UninitPage(int pageNo)
		{
			return Wrapped.UninitPage(pageNo);
		}

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		unsafe public virtual int Write(ref PageBmpBlock block)
		{
			return Wrapped.Write(ref block);
		}

		/// <summary>
		/// 转发调用到<see cref="Wrapped"/>属性提供的对象
		/// </summary>
		public virtual void Dispose()
		{
			Wrapped.Dispose();
		}
		#endregion
	}


	/// <summary>
	/// 封装某个<see cref="IRipPageBmp"/>对象提供基础功能.
	/// 内部数据作为显式类型提供.
	/// </summary>
	public class PageWrap<T> : IRipPageBmp
		where T : IRipPageBmp
	{
		[NonSerialized]
		T _inner;

		/// <summary/>
		public PageWrap()
		{ }

		/// <summary/>
		public PageWrap(T inner)
		{
			// inner is not checked. A null surfaces as NullReferenceException on the first
			// forwarded call.
			_inner = inner;
		}

		/// <summary/>
		public T Inner
		{
			get { return _inner; }
			protected set { _inner = value; }
		}

		/// <summary>
		/// 返回被包装对象
		/// </summary>
		public IRipPageBmp Wrapped
		{
			get { return _inner; }
		}

		#region IRipPageBmp Members

		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		public virtual int InitPage(ref PageBmpInfo info)
		{
			return Inner.InitPage(ref info);
		}

		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		public virtual int InitPane(string name)
		{
			return Inner.InitPane(name);
		}

		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		public virtual int UninitPane(string name)
		{
			return Inner.UninitPane(name);
		}
		
		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		public virtual int UninitPage(int pageNo)
		{
			return Inner.UninitPage(pageNo);
		}

		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		unsafe public virtual int Write(ref PageBmpBlock block)
		{
			return Inner.Write(ref block);
		}

		/// <summary>
		/// 转发操作到<see cref="Wrapped"/>属性.
		/// </summary>
		public virtual void Dispose()
		{
			Inner.Dispose();
		}
		#endregion
	}


	/// <summary>
	/// 向指定的事件通道分发页面更新事件.
	/// </summary>
	public class PageEventAgent : PageWrap<IRipPageBmp>
	{
		IPageDotEvents _event;

		/// <summary/>
		public PageEventAgent(IPageDotEvents callback, IRipPageBmp inner)
			: base(inner)
		{
			_event = callback;
		}

		#region IRipPageBmp Members
		
		/// <summary>
		/// 关闭页面, 释放所有资源.
		/// </summary>
		public override void Dispose()
		{
			// Panes are closed before the host hears DotCompleted. After the release below, the
			// callback cannot be used again from this agent.
			base.Dispose();

			// 额外处理: 通知事件关闭, 引用计数清零
			_event.DotCompleted(null);
			// Only a runtime-callable wrapper can be released. ReleaseComObject rejects a managed
			// callback, so one is left alone.
			if (Marshal.IsComObject(_event))
				Marshal.ReleaseComObject(_event);
		}

		/// <summary>
		/// 初始化页面.
		/// </summary>
		public override int InitPage(ref PageBmpInfo info)
		{
			PageBmpInfo2 info2;
			info.ToInfo2(out info2);			
			// IPageDotEvents lacks PreserveSig, so through a COM object a failed HRESULT arrives
			// as an exception. Here only the returned int is checked, and a nonzero value vetoes
			// the page before the inner InitPage runs.
			int r = _event.InitPage(ref info2, info.Color, null);
			return 0 != r ? r :  base.InitPage(ref info);
		}

		/// <summary>
		/// 初始化页面上的某个颜色治具.
		/// </summary>
		public override int InitPane(string name)
		{
			// The host is asked before the pane is initialised. A nonzero answer skips the inner
			// InitPane.
			int r = _event.PaneStart(name, null);
			return r != 0 ? r : base.InitPane(name);
		}

		/// <summary>
		/// 通知主程序页面释放.
		/// </summary>
		public override int UninitPage(int pageNo)
		{
			// This runs in the opposite order to InitPage: the inner page closes first, and the
			// host hears UninitPage only if that returned 0.
			int r = base.UninitPage(pageNo);
			return r != 0 ? r : _event.UninitPage(pageNo, null);
		}

		/// <summary>
		/// 通知主程序页面治具释放.
		/// </summary>
		public override int UninitPane(string name)
		{
			// PaneReady is sent only after the inner pane closed with 0. Otherwise the inner
			// failure code is returned.
			int r = base.UninitPane(name);
			return r != 0 ? r : _event.PaneReady(name, null);
		}
		#endregion
	}

	#endregion
}
