/*
 * Gives document items the same cloak treatment as documents. ProductItemAct builds a
 * ProductItem_persist around an IDocItem2, with or without a following Update, or rebuilds one
 * from a stream; Activate(IDocData) wraps a new ProductItem through WrapSave. The persist cloak
 * forwards the IDocItem, IDocItem2 and IProperties members to _inner. Read-only members forward
 * directly. NewVersion, Destroy, the property setter, Add and Remove run inside Enter and Leave
 * and call Update before touching the inner item.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Document
{
	[DebuggerStepThrough]
	public class ProductItemAct
	{
		static public IDocItem2 Wrapping(IDocItem2 ghost)
		{
			IDocItem2 p = new Cloaks.ProductItem_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			return p;
		}
		/// <summary>
		/// Unlike Wrapping, calls Update on the new cloak's PersistCloak before returning it.
		/// </summary>
		static public IDocItem2 WrapSave(IDocItem2 ghost)
		{
			IDocItem2 p = new Cloaks.ProductItem_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			((PersistCloak)((IPersistable)p).Persist).Update();
			return p;
		}
		static public IDocItem2 Activate(System.IO.Stream s, IFormatter f)
		{
			IDocItem2 p = new Cloaks.ProductItem_persist(s, f);
			ProxyInit.Init(null, (IProxy)p);
			return p;
		}
		/// <summary>
		/// A new item built from data goes through WrapSave, so it is updated once at creation.
		/// </summary>
		static public IDocItem2 Activate(IDocData data)
		{
			IDocItem2 item = new ProductItem(data);
			return WrapSave(item);
		}
	}
}

namespace Beldevo.Workflow.Document.Cloaks
{
	#region 节点产品 ProductDocItem
	[Serializable]
	[DebuggerStepThrough]
	public class ProductItem_persist : PersistCloak<IDocItem2>, IDocItem2, IDocItem, IProperties
	{
		public ProductItem_persist(IDocItem2 next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new ProductItem_save(next);
		}
		/// <summary>
		/// Loading constructor: _inner is the ProductItem_load reading from s with f, and the
		/// saving cloak starts with a null inner.
		/// </summary>
		public ProductItem_persist(System.IO.Stream s, IFormatter f)
		{
			ProductItem_load l = new ProductItem_load(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new ProductItem_save(null);
		}

		public override System.Type ActivatorType { get { return typeof(ProductItemAct); } }
		#region IDocItem 接口
		object IDocItem2.Stamp { get { return _inner.Stamp; } }

		Type IDocItem.ItemType { get { return _inner.ItemType; } }

		object IDocItem.ItemData { get { return _inner.ItemData; } }

		IDocItem IDocItem.Product { get { return _inner.Product; } }

		IProperties IDocItem.Tags { get { return _inner.Tags; } }

		bool IDocItem.Invalid { get { return _inner.Invalid; } }

		bool IDocItem.Outdated { get { return _inner.Outdated; } }
		#endregion // IDocItem 接口 

		#region IDocItem2 接口
		/// <summary>
		/// Read-only queries such as this one, Latest and the IDocItem getters skip Enter and
		/// Update.
		/// </summary>
		public bool IsOutdated(object stamp) { return _inner.IsOutdated(stamp); }

		/// <summary>
		/// Update runs inside the Enter/Leave bracket before the inner item creates the version;
		/// Leave sits in finally, so it runs even if Update or NewVersion throws.
		/// </summary>
		public IDocItem2 NewVersion(object data)
		{
			Enter(); try { Update(); return _inner.NewVersion(data); }
			finally { Leave(); }
		}

		public void Destroy()
		{
			Enter(); try { Update(); _inner.Destroy(); }
			finally { Leave(); }
		}

		public IDocItem Latest() { return _inner.Latest(); }
		#endregion // IDocItem2 接口

		#region IProperties 接口
		/// <summary>
		/// Each IProperties member casts _inner to IProperties, so the wrapped item must implement
		/// it or the cast throws InvalidCastException.
		/// </summary>
		ICollection IProperties.Properties { get { return ((IProperties)_inner).Properties; } }

		object IProperties.SyncRoot { get { return ((IProperties)_inner).SyncRoot; } }

		public object this[object inx]
		{
			get
			{
				return ((IProperties)_inner)[inx];
			}
			set
			{
				// Writes follow the same Enter, Update, Leave pattern as NewVersion; reads through
				// the getter do not.
				Enter();
				try { Update(); ((IProperties)_inner)[inx] = value; }
				finally { Leave(); }
			}
		}

		public bool ContainsKey(object key) { return ((IProperties)_inner).ContainsKey(key); }

		public void Add(object key, object val)
		{
			Enter(); try { Update(); ((IProperties)_inner).Add(key, val); }
			finally { Leave(); }
		}
		/// <summary>
		/// val is passed by ref straight through, so the inner Find decides what it holds on
		/// return.
		/// </summary>
		public bool Find(object key, ref object val) { return ((IProperties)_inner).Find(key, ref val); }

		public object Remove(object key)
		{
			Enter(); try { Update(); return ((IProperties)_inner).Remove(key); }
			finally { Leave(); }
		}
		#endregion // IProperties 接口
	}
	#endregion // 节点产品 ProductDocItem
} // end of namespace
