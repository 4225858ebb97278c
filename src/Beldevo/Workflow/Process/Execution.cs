/*
 * One run of a workflow tree. It records the time it was created and creates each step lazily when
 * it is first asked for by node index. Created steps are kept in a map keyed by node index.
 */
namespace Beldevo.Workflow.Process
{
using System;
using System.Collections.Generic;

using Ghost;
using Ghost.Persist;

/// <summary>
/// 流程对象
/// </summary>
[Serializable]
[Persist]
[MapLike(2)]
[MasterInterface(typeof(IExecution))]
public class Execution : Ghost.Platformed<IExecution>, IExecution
{

private IWorkflow _flow;
private DateTime _submitTime = DateTime.Now;
/// <summary>
/// Step map keyed by node index and ordered by CompareInt; 6 is only the initial capacity.
/// </summary>
private SortedList<int, IExecStep> _record = 
	new SortedList<int, IExecStep>(6, new CompareInt());

[BornSave]
public Execution(IWorkflow tree) { _flow = tree; }

/// <summary>
/// 流程树
/// </summary>
public IWorkflow Tree
{
	get
	{
		return _flow;
	}
}

/// <summary>
/// 任务提交的时间
/// </summary>
public DateTime SubmitTime
{
	get
	{
		lock (this)
		{
			return _submitTime;
		}
	}
}

/// <summary>
/// 流程步骤
/// </summary>
/// <param name="inx">节点唯一号</param>
/// <returns></returns>
public IExecStep this[int inx]
{
	[WatchUpdate]
	get
	{
		// On a miss, a step is created through ExecStepAct, stored and followed by Update; later
		// calls return the same instance. For example, the first `exec[4]` creates step 4 and
		// `exec[4]` again returns it. The index is not checked against the tree's nodes.
		lock (_record)
		{
			IExecStep step;
			if (_record.TryGetValue(inx, out step)) return step;
			step = ExecStepAct.Activate(This, inx);
			_record[inx] = step;
			Update();
			return step;
		}
	}
}

}
}
