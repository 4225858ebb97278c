/*
 * Builds IMultiProduct<T> cloaks and defines the cloaks for IUnitedProduct. MultiProductAct<T> can
 * wrap a collection, wrap and update it, or read one back; its other Activate overloads create a
 * MultiProduct<T> and wrap it without an update. The united-product cloaks expose the
 * IUnitedProduct adapter together with indexed T access, the part and item notifications, load
 * notification and the IMethodProxy delegate calls. UnitedProduct_persist<T> brackets changes and
 * notifications with Enter and Leave and calls Update only in the indexer setter. The load and
 * save cloaks call Enter before each forward, and UnitedProduct_miniP<T> forwards plainly and
 * hands delegate calls to MethodProxyImp.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.Ghost.MiniCloak;
using Beldevo.Ghost.Persist;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process
{
	#region 成品 factory

	/// <summary>
	/// Factory for IMultiProduct&lt;T&gt; cloaks, named by
	/// MultiProduct_persist&lt;T&gt;.ActivatorType.
	/// </summary>
	[DebuggerStepThrough]
	public class MultiProductAct<T>
	{
		static public IMultiProduct<T> Wrapping(IMultiProduct<T> ghost)
		{
			IMultiProduct<T> p = new Cloaks.MultiProduct_persist<T>(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			return p;
		}
		/// <summary>
		/// Adds the Update call on the cloak's PersistCloak after ProxyInit.Init.
		/// </summary>
		static public IMultiProduct<T> WrapSave(IMultiProduct<T> ghost)
		{
			IMultiProduct<T> p = new Cloaks.MultiProduct_persist<T>(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			((PersistCloak)((IPersistable)p).Persist).Update();
			return p;
		}
		static public IMultiProduct<T> Activate(System.IO.Stream s, IFormatter f)
		{
			IMultiProduct<T> p = new Cloaks.MultiProduct_persist<T>(s, f);
			ProxyInit.Init(null, (IProxy)p);
			return p;
		}
		/// <summary>
		/// The three overloads that create a collection build a MultiProduct&lt;T&gt; and return it
		/// through Wrapping, not WrapSave, so no Update is made at creation; capacity and def go to
		/// the MultiProduct&lt;T&gt; constructor as given.
		/// </summary>
		static public IMultiProduct<T> Activate(int capacity, T def)
		{
			IMultiProduct<T> proc = new MultiProduct<T>(capacity, def);
			return Wrapping(proc);
		}
		static public IMultiProduct<T> Activate(int capacity)
		{
			IMultiProduct<T> proc = new MultiProduct<T>(capacity);
			return Wrapping(proc);
		}
		static public IMultiProduct<T> Activate()
		{
			IMultiProduct<T> proc = new MultiProduct<T>();
			return Wrapping(proc);
		}
	} // end of class
	#endregion // 成品 factory
}

namespace Beldevo.Workflow.Process.Cloaks
{
	#region 联合成品 UnitedProduct

	/// <summary>
	/// Holds an IUnitedProduct in _inner but also answers as IMultiProduct&lt;T&gt;,
	/// ILoadNotify&lt;IWorkItem&gt; and IMethodProxy by casting _inner to those interfaces. The
	/// wrapped object must therefore implement all of them, or a cast throws InvalidCastException.
	/// T is limited to IProductWithDA.
	/// </summary>
	[Serializable]
	[DebuggerStepThrough]
	public class UnitedProduct_persist<T> : PersistCloak<IUnitedProduct>, IUnitedProduct, ILoadNotify<IWorkItem>, IMultiProduct<T>, IMethodProxy where T : IProductWithDA
	{
		public UnitedProduct_persist(IUnitedProduct next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new UnitedProduct_save<T>(next);
		}
		/// <summary>
		/// Loading constructor: _inner is an UnitedProduct_load&lt;T&gt; reading from s with f, and
		/// Saving gets an UnitedProduct_save&lt;T&gt; with a null inner.
		/// </summary>
		public UnitedProduct_persist(System.IO.Stream s, IFormatter f)
		{
			UnitedProduct_load<T> l = new UnitedProduct_load<T>(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new UnitedProduct_save<T>(null);
		}

		/// <summary>
		/// Names UnitedProductAct&lt;T&gt; as the factory for this cloak.
		/// </summary>
		public override System.Type ActivatorType { get { return typeof(UnitedProductAct<T>); } }

		#region 联合成品接口
		IDocAdapter IUnitedProduct.UnitedAdapter { get { return _inner.UnitedAdapter; } }
		#endregion // 联合成品接口

		#region 成品接口
		/// <summary>
		/// Only the setter calls Update; the getter, Count and Snapshot forward without Enter.
		/// </summary>
		public T this[int inx] { get { return ((IMultiProduct<T>)_inner)[inx]; } set { Enter(); try { Update(); ((IMultiProduct<T>)_inner)[inx] = value; } finally { Leave(); } } }

		int IMultiProduct<T>.Count { get { return ((IMultiProduct<T>)_inner).Count; } }

		public T[] Snapshot() { return ((IMultiProduct<T>)_inner).Snapshot(); }
		#endregion // 成品接口

		#region 联合成品接口

		/// <summary>
		/// PartStart, ItemReady, PartReady and Loaded run the inner call between Enter and Leave,
		/// with no Update; Leave in finally runs even if the inner call throws.
		/// </summary>
		public void PartStart(int inx, IDocAdapter doc)
		{
			Enter(); try { _inner.PartStart(inx, doc); } finally { Leave(); }
		}
		public void ItemReady(int inx, IDocItem docItem, int itemInx)
		{
			Enter(); try { _inner.ItemReady(inx, docItem, itemInx); } finally { Leave(); }
		}
		public void PartReady(int inx, IDocAdapter doc)
		{
			Enter(); try { _inner.PartReady(inx, doc); } finally { Leave(); }
		}
		public void Loaded(IWorkItem source)
		{
			Enter(); try { ((ILoadNotify<IWorkItem>)_inner).Loaded(source); } finally { Leave(); }
		}
		/// <summary>
		/// The IMethodProxy members hand the delegate to the inner object between Enter and Leave;
		/// DynamicProxy returns whatever the inner call returns.
		/// </summary>
		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter(); try { ((IMethodProxy)_inner).AsyncProxy(call, ar); } finally { Leave(); }
		}
		public void WaitProxy(System.Threading.WaitCallback call, object state)
		{
			Enter(); try { ((IMethodProxy)_inner).WaitProxy(call, state); } finally { Leave(); }
		}
		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter(); try { ((IMethodProxy)_inner).EventProxy(call, source, arg); } finally { Leave(); }
		}
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter(); try { ((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg); } finally { Leave(); }
		}
		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter(); try { return ((IMethodProxy)_inner).DynamicProxy(call, args); } finally { Leave(); }
		}
		#endregion // 联合成品接口
	}

	/// <summary>
	/// Every member calls Enter and then forwards to _inner, casting it the same way the persist
	/// cloak does; the stream constructor passes outer, s and f to LoadingCloak.
	/// </summary>
	[DebuggerStepThrough]
	public class UnitedProduct_load<T> : LoadingCloak<IUnitedProduct>, IUnitedProduct, ILoadNotify<IWorkItem>, IMultiProduct<T>, IMethodProxy where T : IProductWithDA
	{
		public UnitedProduct_load(IUnitedProduct next)
		{
			_inner = next;
		}
		public UnitedProduct_load(PersistCloak<IUnitedProduct> outer, System.IO.Stream s, IFormatter f)
			: base(outer, s, f)
		{
		}
		#region 联合成品接口
		IDocAdapter IUnitedProduct.UnitedAdapter { get { Enter(); return _inner.UnitedAdapter; } }
		#endregion // 联合成品接口
		#region 成品接口
		public T this[int inx] { get { Enter(); return ((IMultiProduct<T>)_inner)[inx]; } set { Enter(); ((IMultiProduct<T>)_inner)[inx] = value; } }

		int IMultiProduct<T>.Count { get { Enter(); return ((IMultiProduct<T>)_inner).Count; } }

		public T[] Snapshot() { Enter(); return ((IMultiProduct<T>)_inner).Snapshot(); }
		#endregion // 成品接口
		#region 联合成品接口
		public void PartStart(int inx, IDocAdapter doc)
		{
			Enter(); _inner.PartStart(inx, doc);
		}
		public void ItemReady(int inx, IDocItem docItem, int itemInx)
		{
			Enter(); _inner.ItemReady(inx, docItem, itemInx);
		}
		public void PartReady(int inx, IDocAdapter doc)
		{
			Enter(); _inner.PartReady(inx, doc);
		}
		public void Loaded(IWorkItem source)
		{
			Enter(); ((ILoadNotify<IWorkItem>)_inner).Loaded(source);
		}
		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter(); ((IMethodProxy)_inner).AsyncProxy(call, ar);
		}
		public void WaitProxy(System.Threading.WaitCallback call, object state)
		{
			Enter(); ((IMethodProxy)_inner).WaitProxy(call, state);
		}
		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter(); ((IMethodProxy)_inner).EventProxy(call, source, arg);
		}
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter(); ((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg);
		}
		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter(); return ((IMethodProxy)_inner).DynamicProxy(call, args);
		}
		#endregion // 联合成品接口
	}

	/// <summary>
	/// Same forwarding as UnitedProduct_load&lt;T&gt;, on the SavingCloak base.
	/// </summary>
	[DebuggerStepThrough]
	public class UnitedProduct_save<T> : SavingCloak<IUnitedProduct>, IUnitedProduct, ILoadNotify<IWorkItem>, IMultiProduct<T>, IMethodProxy where T : IProductWithDA
	{
		public UnitedProduct_save(IUnitedProduct next)
		{
			_inner = next;
		}
		#region 联合成品接口
		IDocAdapter IUnitedProduct.UnitedAdapter { get { Enter(); return _inner.UnitedAdapter; } }
		#endregion // 联合成品接口
		#region 成品接口
		public T this[int inx] { get { Enter(); return ((IMultiProduct<T>)_inner)[inx]; } set { Enter(); ((IMultiProduct<T>)_inner)[inx] = value; } }

		int IMultiProduct<T>.Count { get { Enter(); return ((IMultiProduct<T>)_inner).Count; } }

		public T[] Snapshot() { Enter(); return ((IMultiProduct<T>)_inner).Snapshot(); }
		#endregion // 成品接口
		#region 联合成品接口
		public void PartStart(int inx, IDocAdapter doc)
		{
			Enter(); _inner.PartStart(inx, doc);
		}
		public void ItemReady(int inx, IDocItem docItem, int itemInx)
		{
			Enter(); _inner.ItemReady(inx, docItem, itemInx);
		}
		public void PartReady(int inx, IDocAdapter doc)
		{
			Enter(); _inner.PartReady(inx, doc);
		}
		public void Loaded(IWorkItem source)
		{
			Enter(); ((ILoadNotify<IWorkItem>)_inner).Loaded(source);
		}
		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			Enter(); ((IMethodProxy)_inner).AsyncProxy(call, ar);
		}
		public void WaitProxy(System.Threading.WaitCallback call, object state)
		{
			Enter(); ((IMethodProxy)_inner).WaitProxy(call, state);
		}
		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			Enter(); ((IMethodProxy)_inner).EventProxy(call, source, arg);
		}
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			Enter(); ((IMethodProxy)_inner).EventProxy<TEventArg>(call, src, arg);
		}
		public object DynamicProxy(Delegate call, object[] args)
		{
			Enter(); return ((IMethodProxy)_inner).DynamicProxy(call, args);
		}
		#endregion // 联合成品接口
	}

	/// <summary>
	/// Serializable variant on PersistMiniHost. It forwards the united-product, collection and
	/// load-notify members to _inner with no Enter, Leave or Update. It sends the IMethodProxy
	/// calls to the static MethodProxyImp instead of to the inner object.
	/// </summary>
	[Serializable]
	[DebuggerStepThrough]
	public class UnitedProduct_miniP<T> : PersistMiniHost<IUnitedProduct>, IUnitedProduct, ILoadNotify<IWorkItem>, IMultiProduct<T>, IMethodProxy where T : IProductWithDA
	{
		/// <summary>
		/// Stores next as _inner; unlike the other cloaks, it makes no InitNextCloak call and sets
		/// up no Saving cloak.
		/// </summary>
		public UnitedProduct_miniP(IUnitedProduct next)
		{
			_inner = next;
		}
		#region 联合成品接口
		IDocAdapter IUnitedProduct.UnitedAdapter { get { return _inner.UnitedAdapter; } }
		#endregion // 联合成品接口
		#region 成品接口
		/// <summary>
		/// The setter assigns straight through, whereas UnitedProduct_persist&lt;T&gt; calls Update
		/// first.
		/// </summary>
		public T this[int inx] { get { return ((IMultiProduct<T>)_inner)[inx]; } set { ((IMultiProduct<T>)_inner)[inx] = value; } }

		int IMultiProduct<T>.Count { get { return ((IMultiProduct<T>)_inner).Count; } }

		public T[] Snapshot() { return ((IMultiProduct<T>)_inner).Snapshot(); }
		#endregion // 成品接口
		#region 联合成品接口

		public void PartStart(int inx, IDocAdapter doc)
		{
			_inner.PartStart(inx, doc);
		}
		public void ItemReady(int inx, IDocItem docItem, int itemInx)
		{
			_inner.ItemReady(inx, docItem, itemInx);
		}
		public void PartReady(int inx, IDocAdapter doc)
		{
			_inner.PartReady(inx, doc);
		}
		public void Loaded(IWorkItem source)
		{
			((ILoadNotify<IWorkItem>)_inner).Loaded(source);
		}
		/// <summary>
		/// Delegates go to MethodProxyImp, so the wrapped object's own IMethodProxy implementation
		/// is not used by this cloak.
		/// </summary>
		public void AsyncProxy(AsyncCallback call, IAsyncResult ar)
		{
			MethodProxyImp.AsyncProxy(call, ar);
		}
		public void WaitProxy(System.Threading.WaitCallback call, object state)
		{
			MethodProxyImp.WaitProxy(call, state);
		}
		public void EventProxy(EventHandler call, object source, EventArgs arg)
		{
			MethodProxyImp.EventProxy(call, source, arg);
		}
		public void EventProxy<TEventArg>(EventHandler<TEventArg> call, object src, TEventArg arg) where TEventArg : EventArgs
		{
			MethodProxyImp.EventProxy<TEventArg>(call, src, arg);
		}
		public object DynamicProxy(Delegate call, object[] args)
		{
			return MethodProxyImp.DynamicProxy(call, args);
		}
		#endregion // 联合成品接口
	}
	#endregion // 联合成品 UnitedProduct
} // end of namespace
