/*
 * Declares the workflow tree contract IWorkflow and the serializable FlowNode struct that carries
 * a node's NodeID, Param and Slave.
 */
using System;
namespace Beldevo.Workflow.Process {

	#region IWorkflow

	public interface IWorkflow {
		System.Threading.ReaderWriterLock Lock{get;}
		int[] Nodes {get;}
		FlowNode[] Members {get;}
		FlowNode this[int nodeID] {get;}
   	int Add(IProcessHost proc,object param);
		void Remove(int nodeID);
		int[] Upstream(int nodeID);
		int[] Downstream(int nodeID);
		void Chain(int pred,int succ);
		void Break(int pred,int succ);
	}
	/// <summary>
	/// A value type, so each read through the indexer yields a separate copy.
	/// </summary>
	[Serializable]
	public struct  FlowNode	{
		public int NodeID;
		public object Param;
		public IProcessHost Slave;
	}
	#endregion

}
