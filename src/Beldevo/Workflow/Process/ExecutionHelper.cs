/*
 * Extension methods for walking an execution over its workflow graph and for detecting or waiting
 * for completion. Heads picks nodes with no predecessors, and Downward walks successors level by
 * level. FinishTime combines the completion times of items and steps. The OnComplete variants find
 * the first unfinished item or step. They run the action at once if there is none, and otherwise
 * re-check each time an item completes.
 */
namespace Beldevo.Workflow.Process
{
using System;
using System.Collections.Generic;
using System.Linq;

public static class ExecutionHelper
{

public static void Abort(this IExecution exec)
{
	// Goes through the indexer, so a step is created for every node that has none yet, and each
	// one is aborted.
	foreach (int n in exec.Tree.Nodes)
		exec[n].Abort();
}

/// <summary>
/// 获取完结时间
/// </summary>
/// <param name="step">执行步骤</param>
/// <returns>返回完结时间</returns>
public static DateTime FinishTime(this IExecStep step)
{
	// A step with no items returns MinValue, and any unfinished item returns MaxValue. Example:
	// items completed at 10:00 and 10:05 give 10:05, and adding one pending item gives MaxValue.
	DateTime time = DateTime.MinValue;
	foreach (IExecItem e in step.Item)
		if (WorkItem.IsCompleted(e))
			{if (e.CompleteTime>time) time = e.CompleteTime;}
		else
		{
			time = DateTime.MaxValue; break;
		}
	return time;
}

/// <summary>
/// 流程的完结时间
/// </summary>
/// <param name="exec">执行对象</param>
/// <returns>返回时间值</returns>
public static DateTime FinishTime(this IExecution exec)
{
	// Starts from SubmitTime, so an execution whose steps have no items reports its submit time;
	// one pending item anywhere makes the result MaxValue.
	DateTime time = exec.SubmitTime;
	foreach (int node in exec.Tree.Nodes)
	{
		DateTime t = exec[node].FinishTime();
		if (t>time) time = t;
	}
	return time;
}	

/// <summary>
/// 获取执行树的最开始步骤
/// </summary>
/// <param name="exec">执行器</param>
/// <returns>返回</returns>
public static IEnumerable<IExecStep> Heads(this IExecution exec)
{
	IWorkflow flow = exec.Tree;
	// A deferred query: nodes and predecessors are read, and steps created, only when the result
	// is enumerated.
	return
		from n in flow.Nodes 
		where flow.Upstream(n).Length == 0
		select exec[n];
}

/// <summary>
/// 获取执行步骤的所有执行步骤
/// </summary>
/// <param name="exec"></param>
/// <returns></returns>
public static IEnumerable<IExecStep> Steps(this IExecution exec)
{
	// Concatenates each head's Downward walk, so a node reachable from two heads or by two paths
	// appears more than once.
	return	
		from step in Heads(exec)
		from s in Downward(step)
		select s;
}

/// <summary>
/// 判断步骤是否已经完成
/// </summary>
public static bool IsCompleted(this IExecStep step)
{
	// True for a step with no items.
	return step.Item.FirstOrDefault(e => !WorkItem.IsCompleted(e))==null;
}

/// <summary>
/// 判断像下递推是否完成
/// </summary>
/// <param name="step">步骤</param>
/// <returns></returns>
public static bool IsPathCompleted(this IExecStep step)
{
	return step.Downward().FirstOrDefault(e => !e.IsCompleted())==null;
}

/// <summary>
/// 步骤及其后续步骤集合
/// </summary>
/// <returns></returns>
public static IEnumerable<IExecStep> Downward(this IExecStep step)
{
	// Walks level by level with no visited set. For edges 1→2, 1→3, 2→4 and 3→4 it yields 1, 2, 3,
	// 4, 4. It ends when a level has no successors, so it relies on the graph being acyclic.
	int[] dns = new int[]{ step.NodeID };
	IExecution exec = step.Parent;
	IWorkflow flow = exec.Tree;
	while (dns.Length>0)
	{
		foreach (int dn in dns)
			yield return exec[dn];
		dns = dns.SelectMany(id => flow.Downstream(id)).ToArray();
	}
}

/// <summary>
/// 挂载完成逻辑
/// </summary>
/// <param name="step">执行步骤</param>
/// <param name="act">待挂逻辑</param>
public static void OnComplete(this IExecStep step, Action<IExecStep> act)
{
	// With no unfinished item, the action runs synchronously on the calling thread. Otherwise a
	// handler is attached to the first unfinished item, and when that item completes OnComplete
	// runs again and moves on to the next unfinished one.
	IExecItem item = 
		step.Item.FirstOrDefault(e=>!WorkItem.IsCompleted(e));
	if (item==null)
	{
		act(step);
	}
	else item.StatusChanged += 
		(o, b)=>
			{
				// Only a change to a completed state triggers the re-check.
				if (WorkItem.IsCompleted(b.Changed))
					step.OnComplete(act);
			};
}

/// <summary>
/// 挂接路径完成的逻辑
/// </summary>
/// <param name="step">执行步骤</param>
/// <param name="act">待挂逻辑</param>
public static void OnPathComplete(this IExecStep step, Action<IExecStep> act)
{
	// Waits for the first unfinished step on the downward path, then re-evaluates the whole path
	// from this step.
	IExecStep unflat = 
		step.Downward().FirstOrDefault(s=>!s.IsCompleted());
	if (unflat==null)
	{
		act(step);
	}
	else unflat.OnComplete(s=>step.OnPathComplete(act));
}

/// <summary>
/// 挂载完成逻辑
/// </summary>
/// <param name="exec">执行对象</param>
/// <param name="act">待挂逻辑</param>
public static void OnComplete(this IExecution exec, Action<IExecution> act)
{
	// Same retry pattern at execution level: wait for the first unfinished step's path, then
	// re-check every step.
	IExecStep unflat = 
		exec.Steps().FirstOrDefault(s=>!s.IsCompleted());
	if (unflat==null)
	{
		act(exec);
	}
	else unflat.OnPathComplete(s=>exec.OnComplete(act));
}

}

}
