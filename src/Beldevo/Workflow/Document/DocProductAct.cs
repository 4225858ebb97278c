/*
 * Wraps document objects in persistence cloaks and rebuilds them from streams. DocProductAct is
 * the factory. Wrapping builds a DocProduct_persist around an existing IDocument and registers it
 * through ProxyInit.Init, and WrapSave does the same and then calls Update on the cloak's persist
 * object. Activate either reads a cloak back from a stream and formatter, or wraps a new
 * DocProduct built from a DocumentImp. DocProduct_persist keeps the wrapped document in _inner and
 * a DocProduct_save in Saving; when it is built from a stream, _inner is a DocProduct_load
 * instead. All three cloaks implement IDocument by forwarding each member to _inner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Document
{
	[DebuggerStepThrough]
	public class DocProductAct
	{
		/// <summary>
		/// Wraps ghost without the Update call that WrapSave adds; the returned cloak is the object
		/// that forwards to ghost.
		/// </summary>
		static public IDocument Wrapping(IDocument ghost)
		{
			IDocument p = new Cloaks.DocProduct_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			return p;
		}
		/// <summary>
		/// Same steps as Wrapping, then reaches the cloak's Persist object through IPersistable,
		/// casts it to PersistCloak and calls Update; either cast throws InvalidCastException if
		/// the object does not have that type.
		/// </summary>
		static public IDocument WrapSave(IDocument ghost)
		{
			IDocument p = new Cloaks.DocProduct_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			((PersistCloak)((IPersistable)p).Persist).Update();
			return p;
		}
		/// <summary>
		/// The cloak is built from s and f rather than around an existing document, so
		/// ProxyInit.Init receives null as the wrapped object.
		/// </summary>
		static public IDocument Activate(System.IO.Stream s, IFormatter f)
		{
			IDocument p = new Cloaks.DocProduct_persist(s, f);
			ProxyInit.Init(null, (IProxy)p);
			return p;
		}
		/// <summary>
		/// A new product goes through WrapSave, so it gets the Update call that plain Wrapping
		/// skips.
		/// </summary>
		static public IDocument Activate(DocumentImp doc)
		{
			IDocument product = new DocProduct(doc);
			return WrapSave(product);
		}
	}
}

namespace Beldevo.Workflow.Document.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class DocProduct_persist : PersistCloak<IDocument>, IDocument
	{
		/// <summary>
		/// Wrapping constructor: next becomes _inner, InitNextCloak links the cloak to next, and
		/// the saving cloak forwards to the same next.
		/// </summary>
		public DocProduct_persist(IDocument next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new DocProduct_save(next);
		}
		/// <summary>
		/// Loading constructor: the loader gets this cloak as its outer and reads through s and f,
		/// then becomes _inner, so every forwarded call reaches the loader; the saving cloak starts
		/// with a null inner.
		/// </summary>
		public DocProduct_persist(System.IO.Stream s, IFormatter f)
		{
			DocProduct_load l = new DocProduct_load(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new DocProduct_save(null);
		}

		public override System.Type ActivatorType { get { return typeof(DocProductAct); } }
		#region IDocument 接口
		bool IDocument.IsProduct { get { return _inner.IsProduct; } }

		string IDocument.DataPath { get { return _inner.DataPath; } }

		string IDocument.Name { get { return _inner.Name; } set { _inner.Name = value; } }

		string IDocument.Tag { get { return _inner.Tag; } }

		/// <summary>
		/// Reads forward directly; the setter is bracketed by Enter and Leave, with Leave in
		/// finally so it runs even when the inner setter throws.
		/// </summary>
		public IDocItem this[int inx] { get { return _inner[inx]; } set { Enter(); try { _inner[inx] = value; } finally { Leave(); } } }

		IList<IDocItem> IDocument.Elements { get { return _inner.Elements; } }

		public void Destroy() { _inner.Destroy(); }
		#endregion // IDocument 接口
	}

	/// <summary>
	/// Every IDocument member calls the base Enter before forwarding to _inner; the three-argument
	/// constructor hands outer, s and f to LoadingCloak.
	/// </summary>
	[DebuggerStepThrough]
	public class DocProduct_load : LoadingCloak<IDocument>, IDocument
	{
		public DocProduct_load(IDocument next)
		{
			_inner = next;
		}
		public DocProduct_load(PersistCloak<IDocument> outer, System.IO.Stream s, IFormatter f)
			: base(outer, s, f)
		{
		}
		#region IDocument 接口
		bool IDocument.IsProduct { get { Enter(); return _inner.IsProduct; } }

		string IDocument.DataPath { get { Enter(); return _inner.DataPath; } }

		string IDocument.Name { get { Enter(); return _inner.Name; } set { Enter(); _inner.Name = value; } }

		string IDocument.Tag { get { Enter(); return _inner.Tag; } }

		public IDocItem this[int inx] { get { Enter(); return _inner[inx]; } set { Enter(); _inner[inx] = value; } }

		IList<IDocItem> IDocument.Elements { get { Enter(); return _inner.Elements; } }

		public void Destroy() { Enter(); _inner.Destroy(); }
		#endregion // IDocument 接口
	}

	/// <summary>
	/// Same forwarding shape as DocProduct_load but on the SavingCloak base; DocProduct_persist
	/// stores one in Saving.
	/// </summary>
	[DebuggerStepThrough]
	public class DocProduct_save : SavingCloak<IDocument>, IDocument
	{
		public DocProduct_save(IDocument next)
		{
			_inner = next;
		}
		#region IDocument 接口
		bool IDocument.IsProduct { get { Enter(); return _inner.IsProduct; } }

		string IDocument.DataPath { get { Enter(); return _inner.DataPath; } }

		string IDocument.Name { get { Enter(); return _inner.Name; } set { Enter(); _inner.Name = value; } }

		string IDocument.Tag { get { Enter(); return _inner.Tag; } }

		public IDocItem this[int inx] { get { Enter(); return _inner[inx]; } set { Enter(); _inner[inx] = value; } }

		IList<IDocItem> IDocument.Elements { get { Enter(); return _inner.Elements; } }

		public void Destroy() { Enter(); _inner.Destroy(); }
		#endregion // IDocument 接口
	}
} // end of namespace Beldevo.Workflow.Document.Cloaks
