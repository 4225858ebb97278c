/*
 * The same four-layer wrapping, applied to IExecution. The persist wrapper brackets the step
 * indexer with Enter/Leave and reads Tree and SubmitTime directly. Its slot writes run Update
 * inside Enter/Leave. The load and save wrappers call Enter before each forwarded access. The
 * miniP wrapper holds slots locally. ExecutionAct stacks persist over miniP over the bare
 * Execution.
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
[System.Diagnostics.DebuggerStepThrough]
public class Execution_persist : PersistCloak<IExecution>, IExecution, IMapLike
{

/// <summary>
/// Wraps a live layer, registers it through InitNextCloak and keeps a save wrapper over it in
/// `Saving`.
/// </summary>
public Execution_persist(IExecution next)
{
	_inner = next;
	InitNextCloak(next);
	Saving = new Execution_save(next);
}

/// <summary>
/// Stream path: a load wrapper reading through this object becomes `_inner`, and `Saving` wraps no
/// layer.
/// </summary>
public Execution_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
{
	Execution_load loader = new Execution_load(this, s, f);
	_inner = loader;
	InitLoad(loader);
	Saving = new Execution_save(null);
}


/// <summary>
/// Names ExecutionAct, which rebuilds this wrapper from a stream.
/// </summary>
public override Type ActivatorType
{
	get
	{
		return typeof(ExecutionAct);
	}
}

///////////////////////////////////////////////////////////////////////////////
//                    I M P L E M E N T A T I O N
///////////////////////////////////////////////////////////////////////////////

public IExecStep this[int inx]
{
	// Leave is in finally, so it runs even if the inner indexer throws; on Execution that indexer
	// may also create and store a new step.
	get
	{
		Enter();
		try
		{
			return _inner[inx];
		}
		finally
		{
			Leave();
		}
	}
}

/// <summary>
/// Tree and SubmitTime forward without Enter/Leave or a lock.
/// </summary>
IWorkflow IExecution.Tree
{
	get
	{
		return _inner.Tree;
	}
}
DateTime IExecution.SubmitTime
{
	get
	{
		return _inner.SubmitTime;
	}
}

#region IMapLike 成员

/// <summary>
/// Unlike the item wrapper, which calls Save with no bracketing, slot writes here call Update
/// inside Enter/Leave.
/// </summary>
public void AddSlot(object key, object val)
{
	Enter();
	try
	{
		Update();
		(_inner as IMapLike).AddSlot(key, val);
	}
	finally
	{
		Leave();
	}
}

/// <summary>
/// Slot reads forward without Enter.
/// </summary>
public object GetSlot(object key)
{
	return (_inner as IMapLike).GetSlot(key);
}

public void SetSlot(object key, object val)
{
	Enter();
	try
	{
		Update();
		(_inner as IMapLike).SetSlot(key, val);
	}
	finally
	{
		Leave();
	}
}
	
public bool FindSlot(object key, out object val)
{
	return (_inner as IMapLike).FindSlot(key, out val);
}
	
public System.Collections.ICollection Data()
{
	return (_inner as IMapLike).Data();
}

#endregion
}

///////////////////////////////////////////////////////////////////////////////
//                    L O A D   C L O A K
///////////////////////////////////////////////////////////////////////////////

[System.Diagnostics.DebuggerStepThrough]
public class Execution_load : LoadingCloak<IExecution>, IExecution, IMapLike
{

public Execution_load(IExecution next)
{
	_inner = next;
}

/// <summary>
/// The LoadingCloak base receives the outer wrapper, stream and formatter and supplies the inner
/// target.
/// </summary>
public Execution_load(PersistCloak<IExecution> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) : base(outer, s, f) { }

public IExecStep this[int inx]
{
	get
	{
		Enter();
		return _inner[inx];
	}
}

IWorkflow IExecution.Tree
{
	get
	{
		Enter();
		return _inner.Tree;
	}
}

DateTime IExecution.SubmitTime
{
	get
	{
		Enter();
		return _inner.SubmitTime;
	}
}


#region IMapLike 成员

public void AddSlot(object key, object val)
{
	Enter();
	(_inner as IMapLike).AddSlot(key, val);
}

public object GetSlot(object key)
{
	Enter();
	return (_inner as IMapLike).GetSlot(key);
}

public void SetSlot(object key, object val)
{
	Enter();
	(_inner as IMapLike).SetSlot(key, val);
}
	
public bool FindSlot(object key, out object val)
{
	Enter();
	return (_inner as IMapLike).FindSlot(key, out val);
}
	
public System.Collections.ICollection Data()
{
	Enter();
	return (_inner as IMapLike).Data();
}

#endregion
}

///////////////////////////////////////////////////////////////////////////////
//                    S A V E   C L O A K
///////////////////////////////////////////////////////////////////////////////

[System.Diagnostics.DebuggerStepThrough]
public class Execution_save : SavingCloak<IExecution>, IExecution, IMapLike
{

public Execution_save(IExecution next)
{
	_inner = next;
}

public IExecStep this[int inx]
{
	get
	{
		Enter();
		return _inner[inx];
	}
}

IWorkflow IExecution.Tree
{
	get
	{
		Enter();
		return _inner.Tree;
	}
}

DateTime IExecution.SubmitTime
{
	get
	{
		Enter();
		return _inner.SubmitTime;
	}
}


#region IMapLike 成员

public void AddSlot(object key, object val)
{
	Enter();
	(_inner as IMapLike).AddSlot(key, val);
}

public object GetSlot(object key)
{
	Enter();
	return (_inner as IMapLike).GetSlot(key);
}

public void SetSlot(object key, object val)
{
	Enter();
	(_inner as IMapLike).SetSlot(key, val);
}
	
public bool FindSlot(object key, out object val)
{
	Enter();
	return (_inner as IMapLike).FindSlot(key, out val);
}
	
public System.Collections.ICollection Data()
{
	Enter();
	return (_inner as IMapLike).Data();
}

#endregion
}


///////////////////////////////////////////////////////////////////////////////
//                 M I N I P   C L O A K
///////////////////////////////////////////////////////////////////////////////

[Serializable]
[System.Diagnostics.DebuggerStepThrough]
public class Execution_miniP : Ghost.MiniCloak.PersistMiniHost<IExecution>, IExecution, IMapLike
{

/// <summary>
/// Forwards the indexer, Tree and SubmitTime straight to `_inner`.
/// </summary>
public Execution_miniP(IExecution next)
{
	_inner = next ;
}

public IExecStep this[int inx]
{
	get
	{
		return _inner[inx];
	}
}

IWorkflow IExecution.Tree
{
	get
	{
		return _inner.Tree;
	}
}

DateTime IExecution.SubmitTime
{
	get
	{
		return _inner.SubmitTime;
	}
}


/// <summary>
/// Built with 2, matching the MapLike(2) attribute on Execution; slots stay in this wrapper and
/// never reach `_inner`.
/// </summary>
private MapLikeImp _mapLike = new MapLikeImp(2);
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
