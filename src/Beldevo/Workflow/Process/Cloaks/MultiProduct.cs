/*
 * Cloaks for IMultiProduct<T>, an indexed collection of T with Count and Snapshot.
 * MultiProduct_persist<T> either wraps an existing collection or loads one from a stream through
 * MultiProduct_load<T>. It keeps a MultiProduct_save<T> in Saving and names MultiProductAct<T> as
 * its factory. Only its indexer setter goes through Enter, Update and Leave; reads, Count and
 * Snapshot forward unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class MultiProduct_persist<T> : PersistCloak<IMultiProduct<T>>, IMultiProduct<T>
	{
		public MultiProduct_persist(IMultiProduct<T> next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new MultiProduct_save<T>(next);
		}
		/// <summary>
		/// _inner is the loader built on s and f with this cloak as its outer; the saving cloak
		/// starts with a null inner.
		/// </summary>
		public MultiProduct_persist(System.IO.Stream s, IFormatter f)
		{
			MultiProduct_load<T> l = new MultiProduct_load<T>(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new MultiProduct_save<T>(null);
		}

		public override System.Type ActivatorType { get { return typeof(MultiProductAct<T>); } }
		#region IMultiProduct<T> 接口
		/// <summary>
		/// Leave runs in finally, so it follows Enter even when Update or the inner setter throws.
		/// </summary>
		public T this[int inx] { get { return _inner[inx]; } set { Enter(); try { Update(); _inner[inx] = value; } finally { Leave(); } } }

		int IMultiProduct<T>.Count { get { return _inner.Count; } }

		public T[] Snapshot() { return _inner.Snapshot(); }
		#endregion // IMultiProduct<T> 接口
	}

	/// <summary>
	/// Each member calls Enter before forwarding to _inner; the three-argument constructor passes
	/// outer, s and f to LoadingCloak.
	/// </summary>
	[DebuggerStepThrough]
	public class MultiProduct_load<T> : LoadingCloak<IMultiProduct<T>>, IMultiProduct<T>
	{
		public MultiProduct_load(IMultiProduct<T> next)
		{
			_inner = next;
		}
		public MultiProduct_load(PersistCloak<IMultiProduct<T>> outer, System.IO.Stream s, IFormatter f)
			: base(outer, s, f)
		{
		}
		#region IMultiProduct<T> 接口
		public T this[int inx] { get { Enter(); return _inner[inx]; } set { Enter(); _inner[inx] = value; } }

		int IMultiProduct<T>.Count { get { Enter(); return _inner.Count; } }

		public T[] Snapshot() { Enter(); return _inner.Snapshot(); }
		#endregion // IMultiProduct<T> 接口
	}

	/// <summary>
	/// Same forwarding as MultiProduct_load&lt;T&gt;, on the SavingCloak base.
	/// </summary>
	[DebuggerStepThrough]
	public class MultiProduct_save<T> : SavingCloak<IMultiProduct<T>>, IMultiProduct<T>
	{
		public MultiProduct_save(IMultiProduct<T> next)
		{
			_inner = next;
		}
		#region IMultiProduct<T> 接口
		public T this[int inx] { get { Enter(); return _inner[inx]; } set { Enter(); _inner[inx] = value; } }

		int IMultiProduct<T>.Count { get { Enter(); return _inner.Count; } }

		public T[] Snapshot() { Enter(); return _inner.Snapshot(); }
		#endregion // IMultiProduct<T> 接口
	}
} // end of namespace
