/*
 * Loading-side wrapper for a workflow tree. FlowTree_persist's stream constructor builds it with
 * itself, the stream and the formatter, and makes it its _inner. Every IWorkflow member, including
 * the lock getter and the indexer, calls Enter() and then forwards to _inner.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
[System.Diagnostics.DebuggerStepThrough]
public class FlowTree_load: Beldevo.Ghost.Persist.LoadingCloak<IWorkflow>,IWorkflow
  {
   public FlowTree_load(IWorkflow next)
    {
    _inner=next;
    }
    public FlowTree_load(Beldevo.Ghost.Persist.PersistCloak<IWorkflow> outer,System.IO.Stream s,System.Runtime.Serialization.IFormatter f):base(outer,s,f)
    {
    }
  /// <summary>
  /// The ReaderWriterLock handed out is whatever _inner returns, not a lock owned by this wrapper.
  /// </summary>
  System.Threading.ReaderWriterLock IWorkflow.Lock{ get{Enter(); return _inner.Lock;}}
  int[] IWorkflow.Nodes{ get{Enter(); return _inner.Nodes;}}
  FlowNode[] IWorkflow.Members{ get{Enter(); return _inner.Members;}}
  public FlowNode this[int nodeID]{ get{Enter(); return _inner[nodeID];}}
  public int[] Upstream(int nodeID){Enter(); return _inner.Upstream(nodeID);}
  public int[] Downstream(int nodeID){Enter(); return _inner.Downstream(nodeID);}
  public int Add(IProcessHost proc,object param){Enter(); return _inner.Add(proc,param);}
  public void Remove(int nodeID){Enter(); _inner.Remove(nodeID);}
  public void Chain(int pred,int succ){Enter(); _inner.Chain(pred,succ);}
  public void Break(int pred,int succ){Enter(); _inner.Break(pred,succ);}
  }
}
