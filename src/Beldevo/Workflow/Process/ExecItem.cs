/*
 * A work item bound at construction to its step and origin, which cannot change afterwards.
 * Caption, Input and Priority are settable, with setters marked Updating. Priority reads and
 * writes lock the item.
 */
namespace Beldevo.Workflow.Process
{
using System;


using Ghost;
using Ghost.Persist;

/// <summary>
/// 工作项
/// </summary>
[Serializable]
[MasterInterface(typeof(IExecItem))]
[MapLike(3)]
[Persist]
public class ExecItem : WorkItemBase, IExecItem
{

/// <summary>
/// `[BornSave]` marks the constructor; ExecItemAct.Activate calls it and then saves through
/// WrapSave.
/// </summary>
[BornSave]
public ExecItem(IExecStep step, object origin)
{
	_step = step;
	_origin = origin;
}

#region IProcessItem 成员

/// <summary>
/// 执行步骤
/// </summary>
public IExecStep Step
{
	get
	{
		return _step;
	}
}

/// <summary>
/// 描述字或简短说明文字
/// </summary>
public virtual string Caption
{
	get
	{
		return _caption;
	}

	[Updating]
	set
	{
		_caption = value;
	}
}

/// <summary>
/// 被派遣对象
/// </summary>
public object Origin
{
	get
	{
		return _origin;
	}
}

/// <summary>
/// 数据包
/// </summary>
public object Input
{
	get
	{
		return _input;
	}

	[Updating]
	set
	{
		// Input is meant to be set once: in debug builds, assigning while a value is already
		// present fails the assertion, and in release builds the new value overwrites the old.
		System.Diagnostics.Debug.Assert(_input==null);
		_input = value;
	}
}

/// <summary>
/// 获取或设置优先级
/// </summary>
public virtual int Priority
{
	get
	{
		lock (this)
		{
			return _prior;
		}
	}

	[Updating]
	set
	{
		lock (this)
		{
			_prior = value;
		}
	}
}

#endregion //IProcessItem 成员

private IExecStep _step;
private string _caption;
private object _origin;
private object _input;
private int _prior;

}

}
