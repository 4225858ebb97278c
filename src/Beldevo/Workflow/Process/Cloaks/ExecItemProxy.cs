/*
 * Four wrapper layers around an IExecItem, each forwarding the item properties and the IMapLike
 * slot calls to `_inner`. The persist wrapper sits on the outside. Built from a live object, it
 * chains to the next layer and keeps a save wrapper in `Saving`. Built from a stream, it routes
 * every call through a load wrapper. The load and save wrappers bracket each access with
 * Enter/Leave. The miniP wrapper forwards item properties but keeps slots in its own MapLikeImp.
 * ExecItemAct stacks persist over miniP over the bare ExecItem.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
using System;
using System.Collections;

using Ghost;
using Ghost.Persist;

///////////////////////////////////////////////////////////////////////////////
//                   P E R S I S T   C L O A K
///////////////////////////////////////////////////////////////////////////////

[Serializable]
public class ExecItem_persist : PersistCloak<IExecItem>, IExecItem, IMapLike
{

/// <summary>
/// Wraps a live layer: `_inner` is the next layer, InitNextCloak registers it with the base, and a
/// save wrapper over the same layer goes into `Saving`.
/// </summary>
public ExecItem_persist(IExecItem next)
{
	_inner = next;
	InitNextCloak(next);
	Saving = new ExecItem_save(next);
}

/// <summary>
/// Stream path: the load wrapper is built with this wrapper as its outer and becomes `_inner`, so
/// every forwarded call passes through its Enter/Leave; `Saving` gets a save wrapper with no inner
/// layer.
/// </summary>
public ExecItem_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
{
	ExecItem_load loader = new ExecItem_load(this, s, f);
	_inner = loader;
	InitLoad(loader);
	Saving = new ExecItem_save(null);
}


/// <summary>
/// Names ExecItemAct, the class whose static Activate(Stream, IFormatter) rebuilds this wrapper
/// from a stream.
/// </summary>
public override Type ActivatorType
{
	get
	{
		return typeof(ExecItemAct);
	}
}

///////////////////////////////////////////////////////////////////////////////
//                    I M P L E M E N T A T I O N
///////////////////////////////////////////////////////////////////////////////

string IProcessItem.Caption
{
	get
	{
		return _inner.Caption;
	}
	set
	{
		// Setters lock the wrapper and run Update before the inner value is assigned, both inside
		// the same lock; getters take no lock.
		lock(this)
		{
			Update();
			_inner.Caption = value;
		}
	}
}

object IProcessItem.Input
{
	get
	{
		return _inner.Input;
	}
	set
	{
		lock(this)
		{
			Update();
			_inner.Input = value;
		}
	}
}


IExecStep IExecItem.Step
{
	get
	{
		return _inner.Step;
	}
}
object IProcessItem.Origin
{
	get
	{
		return _inner.Origin;
	}
}

int IProcessItem.Priority
{
	get
	{
		return _inner.Priority;
	}
	set
	{
		lock(this)
		{
			Update();
			_inner.Priority = value;
		}
	}
}

#region IMapLike 成员

/// <summary>
/// Slot writes call Save instead of the Update used by property setters, and take no lock; the
/// as-cast needs the inner layer to implement IMapLike, otherwise it yields null.
/// </summary>
public void AddSlot(object key, object val)
{
	Save();
	(_inner as IMapLike).AddSlot(key, val);
}

public object GetSlot(object key)
{
	return (_inner as IMapLike).GetSlot(key);
}

public void SetSlot(object key, object val)
{
	Save();
	(_inner as IMapLike).SetSlot(key, val);
}
	
public bool FindSlot(object key, out object val)
{
	return (_inner as IMapLike).FindSlot(key, out val);
}
	
/// <summary>
/// Data is the only slot member here that holds the wrapper lock while it forwards.
/// </summary>
public System.Collections.ICollection Data()
{
	lock(this)
	{
	return (_inner as IMapLike).Data();
	}
}

#endregion //IMapLike 成员
}

///////////////////////////////////////////////////////////////////////////////
//                    L O A D   C L O A K
///////////////////////////////////////////////////////////////////////////////

[Serializable]
public class ExecItem_load : LoadingCloak<IExecItem>, IExecItem, IMapLike
{

/// <summary>
/// Wraps an existing layer directly, with no stream.
/// </summary>
public ExecItem_load(IExecItem next)
{
	_inner = next;
}

/// <summary>
/// Hands the outer persist wrapper, stream and formatter to the LoadingCloak base, which supplies
/// what `_inner` points at.
/// </summary>
public ExecItem_load(PersistCloak<IExecItem> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) : base(outer, s, f) { }

string IProcessItem.Caption
{
	get
	{
		// Enter runs before the forwarded read and Leave sits in finally, so Leave runs even when
		// the inner getter throws; every member of this class follows this pattern.
		Enter();
		try
		{
			return _inner.Caption;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		// Setters also lock the wrapper around the Enter/Leave pair; getters and slot members do
		// not lock.
		lock(this)
		{
			Enter();
			try
			{
				_inner.Caption = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}

object IProcessItem.Input
{
	get
	{
		Enter();
		try
		{
			return _inner.Input;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		lock(this)
		{
			Enter();
			try
			{
				_inner.Input = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}


IExecStep IExecItem.Step
{
	get
	{
		Enter();
		try
		{
			return _inner.Step;
		}
		finally
		{
			Leave();
		}
	}
}
object IProcessItem.Origin
{
	get
	{
		Enter();
		try
		{
			return _inner.Origin;
		}
		finally
		{
			Leave();
		}
	}
}

int IProcessItem.Priority
{
	get
	{
		Enter();
		try
		{
			return _inner.Priority;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		lock(this)
		{
			Enter();
			try
			{
				_inner.Priority = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}


#region IMapLike 成员

public void AddSlot(object key, object val)
{
	Enter();
	try
	{
		(_inner as IMapLike).AddSlot(key, val);
	}
	finally
	{
		Leave();
	}
}

public object GetSlot(object key)
{
	Enter();
	try
	{
		return (_inner as IMapLike).GetSlot(key);
	}
	finally
	{
		Leave();
	}
}

public void SetSlot(object key, object val)
{
	Enter();
	try
	{
		(_inner as IMapLike).SetSlot(key, val);
	}
	finally
	{
		Leave();
	}
}
	
public bool FindSlot(object key, out object val)
{
	Enter();
	try
	{
		return (_inner as IMapLike).FindSlot(key, out val);
	}
	finally
	{
		Leave();
	}
}
	
public System.Collections.ICollection Data()
{
	Enter();
	try
	{
		return (_inner as IMapLike).Data();
	}
	finally
	{
		Leave();
	}
}

#endregion
}

///////////////////////////////////////////////////////////////////////////////
//                    S A V E   C L O A K
///////////////////////////////////////////////////////////////////////////////

[Serializable]
public class ExecItem_save : SavingCloak<IExecItem>, IExecItem, IMapLike
{

/// <summary>
/// Same Enter/Leave bracketing as the load wrapper; the persist wrapper constructs one of these and
/// stores it in `Saving`.
/// </summary>
public ExecItem_save(IExecItem next)
{
	_inner = next;
}

string IProcessItem.Caption
{
	get
	{
		Enter();
		try
		{
			return _inner.Caption;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		lock(this)
		{
			Enter();
			try
			{
				_inner.Caption = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}

object IProcessItem.Input
{
	get
	{
		Enter();
		try
		{
			return _inner.Input;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		lock(this)
		{
			Enter();
			try
			{
				_inner.Input = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}


IExecStep IExecItem.Step
{
	get
	{
		Enter();
		try
		{
			return _inner.Step;
		}
		finally
		{
			Leave();
		}
	}
}
object IProcessItem.Origin
{
	get
	{
		Enter();
		try
		{
			return _inner.Origin;
		}
		finally
		{
			Leave();
		}
	}
}

int IProcessItem.Priority
{
	get
	{
		Enter();
		try
		{
			return _inner.Priority;
		}
		finally
		{
			Leave();
		}
	}
	set
	{
		lock(this)
		{
			Enter();
			try
			{
				_inner.Priority = value;
			}
			finally
			{
				Leave();
			}
		}
	}
}


#region IMapLike 成员

public void AddSlot(object key, object val)
{
	Enter();
	try
	{
		(_inner as IMapLike).AddSlot(key, val);
	}
	finally
	{
		Leave();
	}
}

public object GetSlot(object key)
{
	Enter();
	try
	{
		return (_inner as IMapLike).GetSlot(key);
	}
	finally
	{
		Leave();
	}
}

public void SetSlot(object key, object val)
{
	Enter();
	try
	{
		(_inner as IMapLike).SetSlot(key, val);
	}
	finally
	{
		Leave();
	}
}
	
public bool FindSlot(object key, out object val)
{
	Enter();
	try
	{
		return (_inner as IMapLike).FindSlot(key, out val);
	}
	finally
	{
		Leave();
	}
}
	
public System.Collections.ICollection Data()
{
	Enter();
	try
	{
		return (_inner as IMapLike).Data();
	}
	finally
	{
		Leave();
	}
}

#endregion
}


///////////////////////////////////////////////////////////////////////////////
//                 M I N I P   C L O A K
///////////////////////////////////////////////////////////////////////////////

[Serializable]
public class ExecItem_miniP : Ghost.MiniCloak.PersistMiniHost<IExecItem>, IExecItem, IMapLike
{

/// <summary>
/// Keeps the next layer in `_inner`; property setters lock the wrapper but call neither Update nor
/// Enter/Leave.
/// </summary>
public ExecItem_miniP(IExecItem next)
{
	_inner = next ;
}

string IProcessItem.Caption
{
	get
	{
		return _inner.Caption;
	}
	set
	{
		lock(this)
		{
			_inner.Caption = value;
		}
	}
}

object IProcessItem.Input
{
	get
	{
		return _inner.Input;
	}
	set
	{
		lock(this)
		{
			_inner.Input = value;
		}
	}
}


IExecStep IExecItem.Step
{
	get
	{
		return _inner.Step;
	}
}
object IProcessItem.Origin
{
	get
	{
		return _inner.Origin;
	}
}

int IProcessItem.Priority
{
	get
	{
		return _inner.Priority;
	}
	set
	{
		lock(this)
		{
			_inner.Priority = value;
		}
	}
}


/// <summary>
/// Slots live in this wrapper's own MapLikeImp, built with 3, the same number as the MapLike
/// attribute on ExecItem, so slot calls never reach `_inner`.
/// </summary>
MapLikeImp _mapLike = new MapLikeImp(3);
	public void AddSlot(object key, object val)
	{
		_mapLike.AddSlot(key, val);
	}
	public object GetSlot(object key)
	{
		return _mapLike.GetSlot(key);
	}
	public void SetSlot(object key, object val)
	{
		_mapLike.SetSlot(key, val);
	}
	public bool FindSlot(object key, out object val)
	{
		return _mapLike.FindSlot(key, out val);
	}
	public ICollection Data()
	{
		return _mapLike.Data();
	}
}

}
