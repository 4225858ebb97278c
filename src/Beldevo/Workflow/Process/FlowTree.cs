/*
 * A directed graph of workflow nodes keyed by integer IDs, with predecessor and successor lists
 * kept for each node. Reads take the reader lock and return copies; mutations take the writer lock
 * and call Update. IDs come from a counter that only grows. The lock is not serialized and is
 * recreated in Fixup after loading.
 */
namespace Beldevo.Workflow.Process
{
using System;
using System.Collections.Generic;
using System.Threading;

using Ghost;
using Ghost.Persist;

/// <summary>
/// With the non-negative IDs that Add hands out, x-y cannot overflow, so its sign orders keys
/// ascending; for example Compare(2,5) = -3.
/// </summary>
[Serializable]
public class CompareInt : Comparer<int>
{
public override int Compare(int x, int y)
{
	return x-y;
}
}

/// <summary>
/// 流程树（DAG）
/// </summary>
[Serializable]
[Persist]
public class FlowTree : Platformed, IWorkflow, ILoadFixup
{

#region ILoadFixup 成员

/// <summary>
/// 反序列化后调用 Fixup 方法
/// </summary>
/// <param name="skin">自己的代理</param>
/// <param name="persist">持久设施</param>
/// <returns>ghost交互对象</returns>
public new object Fixup(IProxy skin, PersistCloak persist)
{
	// The lock field is NonSerialized and therefore null after deserialization; it must be
	// recreated before any accessor runs, or each one throws NullReferenceException.
	_lock = new ReaderWriterLock();
	return base.Fixup(skin, persist);
}

#endregion //ILoadFixup 成员

[NonSerialized]
private ReaderWriterLock _lock;

/// <summary>
/// 树的读写锁
/// </summary>
public ReaderWriterLock Lock
{
	get
	{
		return _lock;
	}
}

/// <summary>
/// Next ID to hand out; it is serialized, so a loaded tree continues numbering where it stopped.
/// </summary>
private int _nodeID;
/// <summary>
/// `_pred` and `_succ` hold an entry for every key in `_nodes`; Add, Remove, Chain and Break keep
/// all three maps and both edge directions in step.
/// </summary>
private SortedList<int, FlowNode> _nodes = new SortedList<int, FlowNode>(new CompareInt());
private SortedList<int, List<int>> _pred = new SortedList<int, List<int>>(new CompareInt());
private SortedList<int, List<int>> _succ = new SortedList<int, List<int>>(new CompareInt());

/// <summary>
/// 按节点唯一号查找节点
/// </summary>
/// <param name="inx">节点唯一号</param>
/// <returns>返回节点</returns>
public FlowNode this[int inx]
{
	get
	{
		// A timeout of -1 waits indefinitely; an unknown ID throws KeyNotFoundException and the
		// finally still releases the lock.
		Lock.AcquireReaderLock(-1);
		try
		{
			return _nodes[inx];
		}
		finally
		{
			Lock.ReleaseReaderLock();
		}
	}
}

/// <summary>
/// 获取节点编号
/// </summary>
public int[] Nodes
{
	get
	{
		Lock.AcquireReaderLock(-1);
		try
		{
			// Copied under the read lock, so the caller gets a snapshot in ascending ID order.
			int[] r = new int[_nodes.Count];
			_nodes.Keys.CopyTo(r, 0);
			return r;
		}
		finally
		{
			Lock.ReleaseReaderLock();
		}
	}
}

/// <summary>
/// 获取节点数组
/// </summary>
public FlowNode[] Members
{
	get
	{
		Lock.AcquireReaderLock(-1);
		try
		{
			FlowNode[] r = new FlowNode[_nodes.Count];
			_nodes.Values.CopyTo(r, 0);
			return r;
		}
		finally
		{
			Lock.ReleaseReaderLock();
		}
	}
}

/// <summary>
/// 查询前置节点
/// </summary>
/// <param name="proc"></param>
/// <returns></returns>
public int[] Upstream(int proc)
{
	Lock.AcquireReaderLock(-1);
	try
	{
		// Returns a copy of the list; an unknown ID throws KeyNotFoundException.
		return _pred[proc].ToArray();
	}
	finally
	{
		Lock.ReleaseReaderLock();
	}
}

/// <summary>
/// 查询后置节点
/// </summary>
/// <param name="proc"></param>
/// <returns></returns>
public int[] Downstream(int proc)
{
	Lock.AcquireReaderLock(-1);
	try
	{
		return _succ[proc].ToArray();
	}
	finally
	{
		Lock.ReleaseReaderLock();
	}
}

/// <summary>
/// 加入节点
/// </summary>
/// <param name="proc">加入的源</param>
/// <param name="param">加入节点的处理参数</param>
/// <returns></returns>
[WatchUpdate]
public int Add(IProcessHost proc, object param)
{
	Lock.AcquireWriterLock(-1);
	try
	{
		// Post-increment: the first node gets 0, and removed IDs are never reused.
		int index = _nodeID ++;
		FlowNode node;
		// Fields are assigned to an unconstructed local, which compiles only because FlowNode is a
		// struct; `_nodes` stores that value.
		node.NodeID = index;
		node.Slave = proc;
		node.Param = param;
		_nodes[index] = node;
		_pred[index] = new List<int>(2);
		_succ[index] = new List<int>(2);
		Update();
		return index;
	}
	finally
	{
		Lock.ReleaseWriterLock();
	}
}

/// <summary>
/// 除掉节点
/// </summary>
/// <param name="proc">流程节点</param>
[WatchUpdate]
public void Remove(int proc)
{
	Lock.AcquireWriterLock(-1);
	try
	{
		// An unknown ID is ignored without Update. Neighbours' lists are cleaned before this
		// node's own entries are dropped, so no list keeps a dangling ID.
		if (_nodes.ContainsKey(proc))
		 {
			foreach (int p in _pred[proc]) _succ[p].Remove(proc);
			foreach (int s in _succ[proc]) _pred[s].Remove(proc);
			_pred.Remove(proc);
			_succ.Remove(proc);
			_nodes.Remove(proc);
			Update();
		}
	}
	finally
	{
		Lock.ReleaseWriterLock();
	}
}

/// <summary>
/// 连接节点
/// </summary>
/// <param name="pred">前置节点</param>
/// <param name="succ">后置节点</param>
[WatchUpdate]
public void Chain(int pred, int succ)
{
	Lock.AcquireWriterLock(-1);
	try
	{
		// The asserts are checked only in debug builds; in release builds a missing ID surfaces as
		// KeyNotFoundException from the list lookups.
		System.Diagnostics.Debug.Assert(_nodes.ContainsKey(pred));
		System.Diagnostics.Debug.Assert(_nodes.ContainsKey(succ));
		List<int> s = _succ[pred];
		// An existing edge is left as is and Update is skipped.
		if (s.Contains(succ)) return;
		s.Add(succ);
		_pred[succ].Add(pred);
		Update();
	}
	finally
	{
		Lock.ReleaseWriterLock();
	}
}

/// <summary>
/// 除掉指定节点的连接关系
/// </summary>
/// <param name="pred">前置节点</param>
/// <param name="succ">后置节点</param>
[WatchUpdate]
public void Break(int pred, int succ)
{
	Lock.AcquireWriterLock(-1);
	try
	{
		System.Diagnostics.Debug.Assert(_nodes.ContainsKey(pred));
		System.Diagnostics.Debug.Assert(_nodes.ContainsKey(succ));
		List<int> s = _succ[pred];
		// A missing edge is ignored without Update.
		if (s.Contains(succ)==false) return;
		s.Remove(succ);
		_pred[succ].Remove(pred);
		Update();
	}
	finally
	{
		Lock.ReleaseWriterLock();
	}
}

}
}
