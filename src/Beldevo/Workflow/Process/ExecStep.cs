/*
 * One step of an execution, tied to a workflow node by index. It holds the submitted work items,
 * an optional parameter override and an abort flag. Submit creates and records an item, then
 * either aborts it or passes it to the node's host. Commit becomes true once any item exists; from
 * then on the parameter is frozen and Abort cascades to items and downstream steps. `_item` serves
 * as the lock for the item list, and `this` guards the parameter and the flag.
 */
namespace Beldevo.Workflow.Process
{
using System;
using System.Collections.Generic;

using PlatformServices;
using PlatformServices.Persist;
using Ghost;
using Ghost.Persist;

/// <summary>
/// 执行步骤
/// </summary>
[Serializable]
[MasterInterface(typeof(IExecStep))]
[Persist]
public class ExecStep : Platformed<IExecStep>, IExecStep
{

private IExecution _exec;
private bool _abort;
private int _index;
private object _param;
/// <summary>
/// Also returned by ItemSync, so this list is the lock object for Item, Submit and Commit.
/// </summary>
private List<IExecItem> _item = new List<IExecItem>(2);

[BornSave]
public ExecStep(IExecution exec, int index)
{
	_exec = exec;
	_index = index;
}

/// <summary>
/// 流程树
/// </summary>
public IWorkflow Tree
{
	get
	{
		return Parent.Tree;
	}
}

/// <summary>
/// 工作项存储的同步对象
/// </summary>
public object ItemSync
{
	get
	{
		return _item;
	}
}

/// <summary>
/// 获取工作项
/// </summary>
public IExecItem[] Item
{
	get
	{
		lock (ItemSync)
		{
			return _item.ToArray();
		}
	}
}

/// <summary>
/// 宿主容器（流程）
/// </summary>
public IExecution Parent
{
	get
	{
		return _exec;
	}
}

/// <summary>
/// 节点唯一号
/// </summary>
public int NodeID
{
	get
	{
		return _index;
	}
}

/// <summary>
/// 工作项的派遣代理
/// </summary>
public IProcessHost Slave
{
	get
	{
		// Looked up in the tree on every call; a node index missing from the tree makes the
		// SortedList indexer throw KeyNotFoundException.
		return Tree[_index].Slave;
	}
}

/// <summary>
/// 获取或设参数
/// </summary>
public object Parameter
{
	get
	{
		lock (this)
		{
			// A non-null override wins; with a null override the node's Param is returned, and
			// that tree read happens outside the lock.
			if (_param!=null) return _param;
		}
		return Tree[_index].Param;
	}

	[Updating]
	set
	{
		lock (this)
		{
			// Once any item has been submitted, setting the parameter throws
			// InvalidOperationException.
			if (Commit) throw new InvalidOperationException(); // 已经操作的工艺步骤不能改参
			_param = value;
		}
	}
}

/// <summary>
/// 表示步骤是否需要终止
/// 线程安全：是
/// 
/// 工艺步骤终止且不可恢复
/// </summary>
public bool IsAbort
{
	get
	{
		lock (this)
		{
			return _abort;
		}
	}
}

/// <summary>
/// 提交执行对象；线程安全
/// </summary>
[Updating]
public IExecItem Submit(object input)
{
	// The submitted object is passed as the new item's origin, not its Input, and the item is
	// saved before it is added to the list.
	IExecItem item = ExecItemAct.Activate(This, input);
	lock (ItemSync)
	{
		_item.Add(item);
	}
	// IsAbort is checked after the add, so an item submitted to an aborted step is aborted instead
	// of processed; the Slave must implement IProcessing or the cast throws.
	if (IsAbort) item.Abort(); else ((IProcessing)Slave).Process(item);
	// 提交时如果步骤已经终止，则新加入的对象都为终止状态
	return item;
}

/// <summary>
/// 设置终止标记
/// 线程安全：是
/// </summary>
[Updating]
public void Abort()
{
	lock (this)
	{
		// A repeated call returns here, so the cascade below runs at most once per step.
		if (_abort) return;
		_abort = true;
	}

	// An uncommitted step only sets the flag; any later Submit sees IsAbort and aborts its item.
	if (Commit==false) return; // 未提交工艺， 无需终止发布操作

	foreach (IExecItem item in Item)
		item.Abort();

	// Downstream steps come from the Parent indexer, which creates any step not yet recorded.
	foreach (int succ in Tree.Downstream(NodeID))
		Parent[succ].Abort();
}

/// <summary>
/// 表示步骤是否已经提交并开始执行
/// </summary>
public bool Commit
{
	get
	{
		lock (ItemSync)
		{
			return _item.Count>0;
		}
	}
}

}

}
