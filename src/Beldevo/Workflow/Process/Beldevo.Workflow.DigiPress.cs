/*
 * Connects workflow objects to the Ghost persistence layer. DocOrigin groups a document adapter
 * with the work item it came from, and resolves that item's root exec item and log once, at
 * construction. ProductItem holds one IDocData and a lazily created property bag, and it tells
 * each property value that implements IDocItemProperty when its data is replaced or destroyed.
 * Each activator class builds a persist cloak around a live object, sometimes with a mini host in
 * between, and registers it through ProxyInit; WrapSave then calls Update on the proxy's
 * PersistCloak. Persist cloaks put state-changing calls inside Enter, Update and Leave, while the
 * load and save cloaks call Enter and then forward the call.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Beldevo.Ghost;
using Beldevo.Ghost.MiniCloak;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;

namespace Beldevo.Workflow.Process {
#line 35 "DocOrigin.cs"
/// <summary>
/// Holds, for one document adapter, the work item that asked for it, the root exec item found above
/// that work item, and that root's log. DocType, DataPath and Overwrite are plain settable values
/// that are not checked here.
/// </summary>
public class DocOrigin : IDocOrigin {
  IDocAdapter2	_doc;
  IWorkItem		_origin;
  /// <summary>
  /// Set once by the constructor. Bound and Scope both read this stored value, so the ancestor
  /// lookup is not repeated later.
  /// </summary>
  IExecItem		_root;
  /// <summary>
  /// Starts out as the root's log, but the Log setter can replace it without changing the root.
  /// </summary>
  IExecLog		_log;
  System.Type 	_docType;
  string		_dataPath;
  bool			_overwrite;

  /// <summary>
  /// work must not be null. If FindAncestor returns something that is not an IExecItem, the cast
  /// throws InvalidCastException. If it returns null, the cast succeeds, and the Log() call on the
  /// next line then throws NullReferenceException.
  /// </summary>
  public DocOrigin(IDocAdapter2 doc, IWorkItem work)
  {
	_doc = doc;
	_origin = work;
	_root = (IExecItem)work.FindAncestor();
	_log = _root.Log();
  }

  public Beldevo.Workflow.Workspace.IBound Bound
  {
	// Asked of the root on every read; the value is not cached in this object.
	get { return _root.Bound(); }
  }

  public System.Type DocType
  {
	get { return _docType;  }
	set { _docType = value; }
  }
  
  public string DataPath
  {
	get { return _dataPath;  }
	set { _dataPath = value; }
  }
  
  public bool Overwrite
  {
	get { return _overwrite;  }
	set { _overwrite = value; }
  }

  public IExecLog Log
  {
	get { return _log; }
	set { _log = value; }
  }
  
  public string DocName
  {
	// Read from the adapter each time, so a name change in the adapter shows up here.
	get { return _doc.DocumentName; }
  }

  public IExecItem Scope
  {
	get { return _root; }
  }

  public IWorkItem Origin
  {
	get { return _origin; }
  }

  public IDocAdapter Adapter
  {
	// Returns the IDocAdapter2 given to the constructor, seen through its IDocAdapter base
	// interface.
	get { return _doc; }
  }
}
}//End of namespace Beldevo.Workflow.Process
#line default

namespace Beldevo.Workflow.Document {
#line 15 "ProductItem.cs"
/// <summary>
/// The item is its own Product, Latest version and Tags set. A new version replaces the data inside
/// this same item instead of creating another one, and properties attached to the item are told
/// through IDocItemProperty.
/// </summary>
[Beldevo.Ghost.MasterInterface(typeof(IDocItem2))]
[Beldevo.Ghost.PersistAttribute]
[System.Serializable]
public class ProductItem : Beldevo.Ghost.Platformed<IDocItem2>
  , IDocItem2, IDocItem, IProperties
{
  #region Private Fields

  /// <summary>
  /// Written by NewVersion and read by Data, both inside lock(this).
  /// </summary>
  IDocData		_data;
  /// <summary>
  /// Null until Property first creates it; nothing sets it back to null.
  /// </summary>
  PropertyImp	_prop;
  #endregion

  #region Methods of Itself

  [BornSave]
  public ProductItem(IDocData data)
  {
	// data is not checked. A null value passes through here and makes Stamp, ItemType, Invalid,
	// Outdated and Destroy throw NullReferenceException when they use it.
	_data = data;
  }
  #endregion

  #region Implementing IProperties

  public PropertyImp Property
  {
	get
	{
	  // Fast path without a lock for every access after the first.
	  if(_prop != null) 
		return _prop;

	  // The null check is repeated inside the lock, so two threads that both reach the first
	  // access still end up sharing one PropertyImp. This uses the same lock as Data and
	  // NewVersion.
	  lock(this) { if(_prop == null)  _prop = new PropertyImp(); }

	  return _prop; 
	}
  }

  #endregion

  #region Implementing IDocItem2

  public IDocData Data
  {
	get { lock(this){ return _data;} }
  }

  public object Stamp
  {
	get { return Data.Stamp; }
  }

  /// <summary>
  /// Compares the current data's stamp with the given one using Equals. For example, a stamp taken
  /// before NewVersion replaced the data gives true if the new data's stamp is not equal to it. A
  /// null current stamp throws.
  /// </summary>
  public bool IsOutdated(object stamp)
  { 
	return !Stamp.Equals(stamp);
  }

  /// <summary>
  /// The cast throws InvalidCastException for a value that is not IDocData. A null value passes the
  /// cast and is stored, so later Data readers fail.
  /// </summary>
  [Updating]
  public IDocItem2 NewVersion(object data)
  {
	lock(this)
	  _data = (IDocData)data;

	// Listeners are told after the lock on this is released. Property values that are not
	// IDocItemProperty are skipped, and each listener receives This, not the raw data.
	foreach(object item in Property.CopyValues())
	{
	  IDocItemProperty ip = item as IDocItemProperty;

	  if(ip != null) ip.ItemUpdated(This);
	}

	return This;
  }
  #endregion

  #region Implementing IDocItem

  public System.Type ItemType
  {
	get { return Data.DataType; }
  }

  public object ItemData
  {
	get { return Data; }
  }

  public IDocItem Product
  {
	get { return This; }
  }

  public Beldevo.Workflow.Document.IProperties Tags
  {
	// This comes from the Platformed base. The cast assumes that object implements IProperties.
	get { return (IProperties)This; }
  }

  public bool Invalid
  {
	get { return Data.Invalid; }
  }

  public bool Outdated
  {
	get { return Data.Outdated; }
  }

  [Updating]
  public void Destroy()
  {
	// The values are taken out as an array before the loop, so the loop runs over that array and
	// not over the live property bag.
	object[]  items = Property.CopyValues();

	//Watch out this maybe dead lock
	foreach(object item in items)
	{
	  IDocItemProperty ip = item as IDocItemProperty;

	  if(ip != null) ip.ItemDestroy(This);
	}

	// The data is destroyed only after every IDocItemProperty value has had ItemDestroy, so
	// listeners still see the old data while they handle the event.
	Data.Destroy();
  }

  public IDocItem Latest()
  { 
	return This;
  }
  #endregion

  #region Implementing ICommonIndexer (I.e. IProperties)

  public System.Collections.ICollection Properties
  {
	get { return Property.Properties; }
  }

  public object SyncRoot
  {
	get { return Property.SyncRoot; }
  }

  public object this[object inx]
  {
	get { return Property[inx]; }
	[Updating]
	set	{ Property[inx] = value; }
  }

  public bool ContainsKey(object key)
  {
	return Property.ContainsKey(key);
  }

  [WatchUpdate]
  public void Add(object key, object val)
  {
	// Update runs only after Add returns. If Property.Add throws, for example on a key it rejects,
	// Update is not called.
	Property.Add(key, val);  
	Update();
  }

  public bool Find(object key, ref object val)
  {
	return Property.Find(key, ref val);
  }

  [WatchUpdate]
  public object Remove(object key)
  {
	// When the key is absent, the method returns null and Update is not called. When the key is
	// present, Update runs before the removal, so Update is still called even if Remove throws.
	if(Property.ContainsKey(key))
	{
	  Update();
	  return Property.Remove(key);
	}
	
	return null;
  }
  #endregion
}
}//End of namespace Beldevo.Workflow.Document
#line default

namespace Beldevo.Workflow.Process {
#line 9 "cloaks//ExecLogAct.cs"
/// <summary>
/// Builds ExecLog_persist proxies, either around a live log or from saved data. Every path
/// registers the proxy with ProxyInit before returning it.
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class ExecLogAct
{
  public static IExecLog Wrapping(IExecLog ghost)
  {
	// The persist cloak wraps the live log directly; there is no mini host in this chain.
	IExecLog proxy = new Beldevo.Workflow.Process.Cloaks.ExecLog_persist(ghost);
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	return proxy; 
  }
  
  /// <summary>
  /// Same as Wrapping, followed by Update on the PersistCloak reached through IPersistable.Persist.
  /// If the proxy's Persist is not a PersistCloak, the cast throws.
  /// </summary>
  public static IExecLog WrapSave(IExecLog ghost)
  {
	IExecLog proxy = new Beldevo.Workflow.Process.Cloaks.ExecLog_persist(ghost);
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
	return proxy; 
  }

  public static IExecLog Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	// Rebuilds the proxy from a stream and formatter. There is no live inner object yet, so
	// ProxyInit gets null as the first argument.
	IExecLog proxy = new Beldevo.Workflow.Process.Cloaks.ExecLog_persist(s, f);
    Beldevo.Ghost.ProxyInit.Init(null, proxy);
	return proxy; 
  }
  public static IExecLog Activate()
  {
	// Wraps a new ExecLog through Wrapping, so this path has no initial Update, unlike WrapSave.
	IExecLog inner = new ExecLog();
	return Wrapping(inner);
  }
}
}//End of namespace Beldevo.Workflow.Process
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//ExecLog_persist.cs"
  /// <summary>
  /// Cloak type of ExecLog that providing persistent support.
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.DebuggerStepThrough]
public class ExecLog_persist : Beldevo.Ghost.Persist.PersistCloak<IExecLog>, IExecLog
{ 
  public ExecLog_persist(IExecLog next)
  {
	// The inner log is used in three places: the forwarding target, the next cloak given to
	// InitNextCloak, and the inner object of the save cloak.
	_inner = next;
	base.InitNextCloak(next);
	base.Saving = new ExecLog_save(next);
  }

  public ExecLog_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	// The load cloak gets this persist cloak as its outer cloak, together with the stream and
	// formatter. The save cloak created next gets null as its inner object.
	ExecLog_load inner = new ExecLog_load(this, s, f);
	_inner = inner;
	base.InitLoad(inner);
	base.Saving = new ExecLog_save(null);
  }

  public override System.Type ActivatorType
  {
	// Returns ExecLogAct, the class whose Activate(Stream, IFormatter) rebuilds this cloak from
	// saved data.
	get { return typeof(ExecLogAct); }
  }

  IList<LogEntry> IExecLog.Entries
  {
	// Reading the entries calls neither Enter, Update nor Leave.
	get { return _inner.Entries; }
  }

  public void WriteLog(LogEntry entry)
  {
	Enter();
	try
	{
		// Update comes before the inner write and inside the Enter/Leave pair. Leave is in
		// finally, so it also runs when Update or WriteLog throws.
		Update();
		_inner.WriteLog(entry);
	}
	finally { Leave(); } 
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//ExecLog_load.cs"
  /// <summary>
  /// Cloak type of ExecLog that for loading.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class ExecLog_load : Beldevo.Ghost.Persist.LoadingCloak<IExecLog>, IExecLog
{ 
  public ExecLog_load(IExecLog next)
  {
	// Stores the inner log directly. The other constructor hands loading to LoadingCloak instead.
	_inner = next;
  }

  public ExecLog_load(Beldevo.Ghost.Persist.PersistCloak<IExecLog> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
	 : base(outer, s, f)
  {}

  IList<LogEntry> IExecLog.Entries
  {
	// Each member of this cloak calls Enter before forwarding and has no matching Leave.
	get { Enter();  return _inner.Entries; }
  }

  public void WriteLog(LogEntry entry)
  {
	Enter();
	_inner.WriteLog(entry);
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//ExecLog_save.cs"
  /// <summary>
  /// Cloak type of ExecLog that for saving.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class ExecLog_save : Beldevo.Ghost.Persist.SavingCloak<IExecLog>, IExecLog
{ 
  public ExecLog_save(IExecLog next)
  {
	// Stores the inner log. The loading path of ExecLog_persist passes null here.
	_inner = next;
  }

  IList<LogEntry> IExecLog.Entries
  {
	// As in the load cloak, Enter comes before forwarding and there is no Leave.
	get { Enter();  return _inner.Entries; }
  }

  public void WriteLog(LogEntry entry)
  {
	Enter();
	_inner.WriteLog(entry);
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process {
#line 9 "cloaks//DefaultDocAdapterAct.cs"
/// <summary>
/// Builds DefaultDocAdapter_persist proxies around a live adapter or from saved data, and registers
/// each proxy with ProxyInit.
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class DefaultDocAdapterAct
{
  public static IDocAdapter2 Wrapping(IDocAdapter2 ghost)
  {
	IDocAdapter2 proxy = new Beldevo.Workflow.Process.Cloaks.DefaultDocAdapter_persist(ghost);
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	return proxy; 
  }
  
  public static IDocAdapter2 WrapSave(IDocAdapter2 ghost)
  {
	IDocAdapter2 proxy = new Beldevo.Workflow.Process.Cloaks.DefaultDocAdapter_persist(ghost);
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
	return proxy; 
  }

  public static IDocAdapter2 Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	IDocAdapter2 proxy = new Beldevo.Workflow.Process.Cloaks.DefaultDocAdapter_persist(s, f);
    // Null is passed as the inner object because the adapter exists only after the load cloak
    // reads it.
    Beldevo.Ghost.ProxyInit.Init(null, proxy);
	return proxy; 
  }
  public static IDocAdapter2 Activate(string name, IDocItem defItem)
  {
	// Unlike ExecLogAct.Activate(), a new adapter goes through WrapSave, so it gets the initial
	// Update.
	IDocAdapter2 inner = new DefaultDocAdapter(name, defItem);
	return WrapSave(inner);
  }
}
}//End of namespace Beldevo.Workflow.Process
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//DefaultDocAdapter_persist.cs"
  /// <summary>
  /// Cloak type of IDocAdpater2 that providing persistent support.
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.DebuggerStepThrough]
public class DefaultDocAdapter_persist : Beldevo.Ghost.Persist.PersistCloak<IDocAdapter2>, IDocAdapter2, IDocAdapter
{ 
  public DefaultDocAdapter_persist(IDocAdapter2 next)
  {
	_inner = next;
	base.InitNextCloak(next);
	// The save cloak shares the same inner adapter that calls are forwarded to.
	base.Saving = new DefaultDocAdapter_save(next);
  }

  public DefaultDocAdapter_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	// The load cloak is built with this persist cloak as its outer cloak. The save cloak gets
	// null.
	DefaultDocAdapter_load inner = new DefaultDocAdapter_load(this, s, f);
	_inner = inner;
	base.InitLoad(inner);
	base.Saving = new DefaultDocAdapter_save(null);
  }

  public override System.Type ActivatorType
  {
	get { return typeof(DefaultDocAdapterAct); }
  }

  string IDocAdapter.DocumentName
  {
	get { return _inner.DocumentName; }
  }

  public IDocItem this[int inx]
  {
	get { return _inner[inx]; }
  }

  int IDocAdapter.Count
  {
	get { return _inner.Count; }
  }

  bool IDocAdapter.Completed
  {
	get { return _inner.Completed; }
  }

  public event System.EventHandler<DocItemAvailArgs> Available
  {
	// Handlers are attached to the inner adapter directly, with no Enter; the inner adapter is the
	// one that raises the event.
	add { AddEvent0(value); }
	remove { RemoveEvent0(value); }
  }

  private void AddEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	_inner.Available += e;
  }
  private void RemoveEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	_inner.Available -= e;
  }

  public void Ready(int inx, IDocItem item)
  {
	Enter();
	try
	{
		// Ready, Complete and ReadyNoFire are the only members here that call Update. Each does so
		// inside Enter, with Leave in finally.
		Update();
		_inner.Ready(inx, item);
	}
	finally { Leave(); } 
  }

  public void Complete()
  {
	Enter();
	try
	{
		Update();
		_inner.Complete();
	}
	finally { Leave(); } 
  }

  public void ReadyNoFire(int inx, IDocItem item)
  {
	Enter();
	try
	{
		Update();
		_inner.ReadyNoFire(inx, item);
	}
	finally { Leave(); } 
  }

  public void FireReady(int inx)
  {
	// Goes straight to the inner adapter, with no Enter and no Update. The same holds for the
	// two-argument overload and for IsReady.
	_inner.FireReady(inx);
  }

  public void FireReady(int inx, int count)
  {
	_inner.FireReady(inx, count);
  }

  public bool IsReady(int inx)
  {
	return _inner.IsReady(inx);
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//DefaultDocAdapter_load.cs"
  /// <summary>
  /// Cloak type of IDocAdpater2 that for loading.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class DefaultDocAdapter_load : Beldevo.Ghost.Persist.LoadingCloak<IDocAdapter2>, IDocAdapter2, IDocAdapter
{ 
  public DefaultDocAdapter_load(IDocAdapter2 next)
  {
	_inner = next;
  }

  public DefaultDocAdapter_load(Beldevo.Ghost.Persist.PersistCloak<IDocAdapter2> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
	 : base(outer, s, f)
  {}

  string IDocAdapter.DocumentName
  {
	// Every member of this cloak calls Enter first, including the event subscription helpers, and
	// none calls Leave.
	get { Enter();  return _inner.DocumentName; }
  }

  public IDocItem this[int inx]
  {
	get { Enter();  return _inner[inx]; }
  }

  int IDocAdapter.Count
  {
	get { Enter();  return _inner.Count; }
  }

  bool IDocAdapter.Completed
  {
	get { Enter();  return _inner.Completed; }
  }

  public event System.EventHandler<DocItemAvailArgs> Available
  {
	add { AddEvent0(value); }
	remove { RemoveEvent0(value); }
  }

  private void AddEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	// Enter runs before the handler is attached, which differs from the persist cloak.
	Enter();
	_inner.Available += e;
  }
  private void RemoveEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	Enter();
	_inner.Available -= e;
  }

  public void Ready(int inx, IDocItem item)
  {
	Enter();
	_inner.Ready(inx, item);
  }

  public void Complete()
  {
	Enter();
	_inner.Complete();
  }

  public void ReadyNoFire(int inx, IDocItem item)
  {
	Enter();
	_inner.ReadyNoFire(inx, item);
  }

  public void FireReady(int inx)
  {
	Enter();
	_inner.FireReady(inx);
  }

  public void FireReady(int inx, int count)
  {
	Enter();
	_inner.FireReady(inx, count);
  }

  public bool IsReady(int inx)
  {
	Enter();
	return _inner.IsReady(inx);
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process.Cloaks {
#line 9 "cloaks//DefaultDocAdapter_save.cs"
  /// <summary>
  /// Cloak type of IDocAdpater2 that for saving.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class DefaultDocAdapter_save : Beldevo.Ghost.Persist.SavingCloak<IDocAdapter2>, IDocAdapter2, IDocAdapter
{ 
  public DefaultDocAdapter_save(IDocAdapter2 next)
  {
	// Stores the inner adapter. The loading path of DefaultDocAdapter_persist passes null here.
	_inner = next;
  }

  string IDocAdapter.DocumentName
  {
	get { Enter();  return _inner.DocumentName; }
  }

  public IDocItem this[int inx]
  {
	get { Enter();  return _inner[inx]; }
  }

  int IDocAdapter.Count
  {
	get { Enter();  return _inner.Count; }
  }

  bool IDocAdapter.Completed
  {
	get { Enter();  return _inner.Completed; }
  }

  public event System.EventHandler<DocItemAvailArgs> Available
  {
	add { AddEvent0(value); }
	remove { RemoveEvent0(value); }
  }

  private void AddEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	// Enter comes before the subscription, as in the load cloak.
	Enter();
	_inner.Available += e;
  }
  private void RemoveEvent0(System.EventHandler<DocItemAvailArgs> e)
  {
	Enter();
	_inner.Available -= e;
  }

  public void Ready(int inx, IDocItem item)
  {
	Enter();
	_inner.Ready(inx, item);
  }

  public void Complete()
  {
	Enter();
	_inner.Complete();
  }

  public void ReadyNoFire(int inx, IDocItem item)
  {
	Enter();
	_inner.ReadyNoFire(inx, item);
  }

  public void FireReady(int inx)
  {
	Enter();
	_inner.FireReady(inx);
  }

  public void FireReady(int inx, int count)
  {
	Enter();
	_inner.FireReady(inx, count);
  }

  public bool IsReady(int inx)
  {
	Enter();
	return _inner.IsReady(inx);
  }
}
}//End of namespace Beldevo.Workflow.Process.Cloaks
#line default

namespace Beldevo.Workflow.Process.Divide {
#line 9 "cloaks//DividedDocInputAct.cs"
/// <summary>
/// Builds a chain where the persist cloak wraps DividedDocInput_miniP, and the mini host wraps the
/// live object. Unlike the other activators, there is no method here that creates a new object.
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class DividedDocInputAct
{
  public static IDividedInput Wrapping(IDividedInput ghost)
  {
	IDividedInput proxy = new Beldevo.Workflow.Process.Divide.Cloaks.DividedDocInput_persist(
		new Beldevo.Workflow.Process.Divide.Cloaks.DividedDocInput_miniP(ghost));
	// The ghost given to Init is the live object, not the mini host between it and the proxy.
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	return proxy; 
  }
  
  public static IDividedInput WrapSave(IDividedInput ghost)
  {
	IDividedInput proxy = new Beldevo.Workflow.Process.Divide.Cloaks.DividedDocInput_persist(
		new Beldevo.Workflow.Process.Divide.Cloaks.DividedDocInput_miniP(ghost));
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
	return proxy; 
  }

  public static IDividedInput Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	// The saved-data path builds the persist cloak directly from the stream; no
	// DividedDocInput_miniP is built on this path.
	IDividedInput proxy = new Beldevo.Workflow.Process.Divide.Cloaks.DividedDocInput_persist(s, f);
    Beldevo.Ghost.ProxyInit.Init(null, proxy);
	return proxy; 
  }
}
}//End of namespace Beldevo.Workflow.Process.Divide
#line default

namespace Beldevo.Workflow.Process.Divide.Cloaks {
#line 9 "cloaks//DividedDocInput_persist.cs"
  /// <summary>
  /// Cloak type of IDividedInput that providing persistent support.
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.DebuggerStepThrough]
public class DividedDocInput_persist : Beldevo.Ghost.Persist.PersistCloak<IDividedInput>, IDividedInput, Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem>, Beldevo.Ghost.IMethodProxy
{ 
  public DividedDocInput_persist(IDividedInput next)
  {
	// next is the mini host when the object is built by DividedDocInputAct.Wrapping or WrapSave.
	_inner = next;
	base.InitNextCloak(next);
	base.Saving = new DividedDocInput_save(next);
  }

  public DividedDocInput_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	DividedDocInput_load inner = new DividedDocInput_load(this, s, f);
	_inner = inner;
	base.InitLoad(inner);
	// The save cloak gets null as its inner object, as in the other persist cloaks built from a
	// stream.
	base.Saving = new DividedDocInput_save(null);
  }

  public override System.Type ActivatorType
  {
	get { return typeof(DividedDocInputAct); }
  }

  IList<IDividedWorkItem> IDividedInput.Divided
  {
	get { return _inner.Divided; }
  }

  IWorkItem IDividedInput.Input
  {
	get { return _inner.Input; }
  }

  IProcessHost IDividedInput.Host
  {
	get { return _inner.Host; }
  }

  public void StartDivide(IProcessHost host)
  {
	Enter();
	try
	{
		// StartDivide is the only member here that calls Update, inside Enter with Leave in
		// finally.
		Update();
		_inner.StartDivide(host);
	}
	finally { Leave(); } 
  }

  public void Loaded(IWorkItem source)
  {
	Enter();
	try
	{
		// If the inner cloak does not implement ILoadNotify<IWorkItem>, the 'as' cast yields null
		// and the call throws NullReferenceException; Leave still runs. Update is not called.
		ILoadNotify<IWorkItem> to = _inner as ILoadNotify<IWorkItem>;
		to.Loaded(source);
	}
	finally { Leave(); } 
  }

  public void EventProxy<TEventArg>(System.EventHandler<TEventArg> call, object src, TEventArg arg)
		  where TEventArg : System.EventArgs
  {
	Enter();
	try
	{
		// The proxy calls go to the inner cloak inside Enter/Leave without Update. When the mini
		// host is inside, the calls end in its MethodProxyImp.
		IMethodProxy to = _inner as IMethodProxy;
		to.EventProxy<TEventArg>(call, src, arg);
	}
	finally { Leave(); } 
  }

  public void AsyncProxy(System.AsyncCallback call, System.IAsyncResult ar)
  {
	Enter();
	try
	{
		IMethodProxy to = _inner as IMethodProxy;
		to.AsyncProxy(call, ar);
	}
	finally { Leave(); } 
  }

  public void WaitProxy(System.Threading.WaitCallback call, object state)
  {
	Enter();
	try
	{
		IMethodProxy to = _inner as IMethodProxy;
		to.WaitProxy(call, state);
	}
	finally { Leave(); } 
  }

  public void EventProxy(System.EventHandler call, object source, System.EventArgs arg)
  {
	Enter();
	try
	{
		IMethodProxy to = _inner as IMethodProxy;
		to.EventProxy(call, source, arg);
	}
	finally { Leave(); } 
  }

  public object DynamicProxy(System.Delegate call, object[] args)
  {
	Enter();
	try
	{
		IMethodProxy to = _inner as IMethodProxy;
		// The inner result is returned after Leave runs in finally.
		return to.DynamicProxy(call, args);
	}
	finally { Leave(); } 
  }
}
}//End of namespace Beldevo.Workflow.Process.Divide.Cloaks
#line default

namespace Beldevo.Workflow.Process.Divide.Cloaks {
#line 9 "cloaks//DividedDocInput_load.cs"
  /// <summary>
  /// Cloak type of IDividedInput that for loading.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class DividedDocInput_load : Beldevo.Ghost.Persist.LoadingCloak<IDividedInput>, IDividedInput, Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem>, Beldevo.Ghost.IMethodProxy
{ 
  public DividedDocInput_load(IDividedInput next)
  {
	// Stores the inner object. The other constructor hands loading to LoadingCloak.
	_inner = next;
  }

  public DividedDocInput_load(Beldevo.Ghost.Persist.PersistCloak<IDividedInput> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
	 : base(outer, s, f)
  {}

  IList<IDividedWorkItem> IDividedInput.Divided
  {
	// Each member calls Enter before forwarding and has no Leave.
	get { Enter();  return _inner.Divided; }
  }

  IWorkItem IDividedInput.Input
  {
	get { Enter();  return _inner.Input; }
  }

  IProcessHost IDividedInput.Host
  {
	get { Enter();  return _inner.Host; }
  }

  public void StartDivide(IProcessHost host)
  {
	Enter();
	_inner.StartDivide(host);
  }

  public void Loaded(IWorkItem source)
  {
	Enter();
	// A null from the 'as' cast makes the call throw after Enter has already run.
	ILoadNotify<IWorkItem> to = _inner as ILoadNotify<IWorkItem>;
	to.Loaded(source);
  }

  public void EventProxy<TEventArg>(System.EventHandler<TEventArg> call, object src, TEventArg arg)
		  where TEventArg : System.EventArgs
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.EventProxy<TEventArg>(call, src, arg);
  }

  public void AsyncProxy(System.AsyncCallback call, System.IAsyncResult ar)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.AsyncProxy(call, ar);
  }

  public void WaitProxy(System.Threading.WaitCallback call, object state)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.WaitProxy(call, state);
  }

  public void EventProxy(System.EventHandler call, object source, System.EventArgs arg)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.EventProxy(call, source, arg);
  }

  public object DynamicProxy(System.Delegate call, object[] args)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	return to.DynamicProxy(call, args);
  }
}
}//End of namespace Beldevo.Workflow.Process.Divide.Cloaks
#line default

namespace Beldevo.Workflow.Process.Divide.Cloaks {
#line 9 "cloaks//DividedDocInput_save.cs"
  /// <summary>
  /// Cloak type of IDividedInput that for saving.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
public class DividedDocInput_save : Beldevo.Ghost.Persist.SavingCloak<IDividedInput>, IDividedInput, Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem>, Beldevo.Ghost.IMethodProxy
{ 
  public DividedDocInput_save(IDividedInput next)
  {
	// Stores the inner object; null on the persist cloak's loading path.
	_inner = next;
  }

  IList<IDividedWorkItem> IDividedInput.Divided
  {
	// As in the load cloak, each member calls Enter first and has no Leave.
	get { Enter();  return _inner.Divided; }
  }

  IWorkItem IDividedInput.Input
  {
	get { Enter();  return _inner.Input; }
  }

  IProcessHost IDividedInput.Host
  {
	get { Enter();  return _inner.Host; }
  }

  public void StartDivide(IProcessHost host)
  {
	Enter();
	_inner.StartDivide(host);
  }

  public void Loaded(IWorkItem source)
  {
	Enter();
	// The cast result is used without a null check.
	ILoadNotify<IWorkItem> to = _inner as ILoadNotify<IWorkItem>;
	to.Loaded(source);
  }

  public void EventProxy<TEventArg>(System.EventHandler<TEventArg> call, object src, TEventArg arg)
		  where TEventArg : System.EventArgs
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.EventProxy<TEventArg>(call, src, arg);
  }

  public void AsyncProxy(System.AsyncCallback call, System.IAsyncResult ar)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.AsyncProxy(call, ar);
  }

  public void WaitProxy(System.Threading.WaitCallback call, object state)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.WaitProxy(call, state);
  }

  public void EventProxy(System.EventHandler call, object source, System.EventArgs arg)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	to.EventProxy(call, source, arg);
  }

  public object DynamicProxy(System.Delegate call, object[] args)
  {
	Enter();
	IMethodProxy to = _inner as IMethodProxy;
	return to.DynamicProxy(call, args);
  }
}
}//End of namespace Beldevo.Workflow.Process.Divide.Cloaks
#line default

namespace Beldevo.Workflow.Process.Divide.Cloaks {
#line 9 "cloaks//DividedDocInput_miniP.cs"
  /// <summary>
  /// Cloak type of IDividedInput that providing persistent support.
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.DebuggerStepThrough]
public class DividedDocInput_miniP : Beldevo.Ghost.MiniCloak.PersistMiniHost<IDividedInput>, IDividedInput, Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem>, Beldevo.Ghost.IMethodProxy
{ 
  /// <summary>
  /// Forwards the IDividedInput members and Loaded to the wrapped object. The five IMethodProxy
  /// calls go to MethodProxyImp instead, so the wrapped object is never asked to be an
  /// IMethodProxy.
  /// </summary>
  public DividedDocInput_miniP(IDividedInput next)
  {
	_inner = next;
  }

  IList<IDividedWorkItem> IDividedInput.Divided
  {
	get { return _inner.Divided; }
  }

  IWorkItem IDividedInput.Input
  {
	get { return _inner.Input; }
  }

  IProcessHost IDividedInput.Host
  {
	get { return _inner.Host; }
  }

  public void StartDivide(IProcessHost host)
  {
	// No Enter or Update here; those belong to the persist cloak outside this one.
	_inner.StartDivide(host);
  }

  public void Loaded(IWorkItem source)
  {
	// Unlike the proxy calls, this one still needs the wrapped object to implement
	// ILoadNotify<IWorkItem>; otherwise the call throws NullReferenceException.
	ILoadNotify<IWorkItem> to = _inner as ILoadNotify<IWorkItem>;
	to.Loaded(source);
  }

  public void EventProxy<TEventArg>(System.EventHandler<TEventArg> call, object src, TEventArg arg)
		  where TEventArg : System.EventArgs
  {
	// Handled by MethodProxyImp rather than the wrapped object, as are the four proxy calls below.
	MethodProxyImp.EventProxy<TEventArg>(call, src, arg);
  }

  public void AsyncProxy(System.AsyncCallback call, System.IAsyncResult ar)
  {
	MethodProxyImp.AsyncProxy(call, ar);
  }

  public void WaitProxy(System.Threading.WaitCallback call, object state)
  {
	MethodProxyImp.WaitProxy(call, state);
  }

  public void EventProxy(System.EventHandler call, object source, System.EventArgs arg)
  {
	MethodProxyImp.EventProxy(call, source, arg);
  }

  public object DynamicProxy(System.Delegate call, object[] args)
  {
	return MethodProxyImp.DynamicProxy(call, args);
  }
}
}//End of namespace Beldevo.Workflow.Process.Divide.Cloaks
#line default

namespace Beldevo.Workflow.Process {
#line 13 "cloaks//UnitedProductAct.cs"
/// <summary>
/// T must implement IProductWithDA and is passed on to the persist cloak and the mini host. The
/// chain has the same shape as the one DividedDocInputAct builds: persist cloak, then mini host,
/// then the object.
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public class UnitedProductAct<T> where T:IProductWithDA
{
  public static IUnitedProduct Wrapping(IUnitedProduct ghost)
  {
	IUnitedProduct proxy = new Beldevo.Workflow.Process.Cloaks.UnitedProduct_persist<T>(
		new Beldevo.Workflow.Process.Cloaks.UnitedProduct_miniP<T>(ghost));
	// The live object, not the mini host, is what ProxyInit gets with the proxy.
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	return proxy; 
  }
  
  public static IUnitedProduct WrapSave(IUnitedProduct ghost)
  {
	IUnitedProduct proxy = new Beldevo.Workflow.Process.Cloaks.UnitedProduct_persist<T>(
		new Beldevo.Workflow.Process.Cloaks.UnitedProduct_miniP<T>(ghost));
	Beldevo.Ghost.ProxyInit.Init(ghost, proxy);
	((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
	return proxy; 
  }

  public static IUnitedProduct Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
  {
	// The saved-data path builds only the persist cloak from the stream, with null as the ghost
	// given to Init.
	IUnitedProduct proxy = new Beldevo.Workflow.Process.Cloaks.UnitedProduct_persist<T>(s, f);
    Beldevo.Ghost.ProxyInit.Init(null, proxy);
	return proxy; 
  }
  public static IUnitedProduct Activate(IWorkItem item)
  {
	// A new UnitedProduct<T> is built for the work item and goes through WrapSave, so it gets the
	// initial Update.
	IUnitedProduct inner = new UnitedProduct<T>(item);
	return WrapSave(inner);
  }
}
}//End of namespace Beldevo.Workflow.Process
#line default
