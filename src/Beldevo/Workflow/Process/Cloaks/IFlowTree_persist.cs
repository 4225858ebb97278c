/*
 * Persistence wrapper for a workflow tree, built around a live tree or from a stream. It keeps a
 * FlowTree_save in Saving, and in the stream case its _inner is a FlowTree_load. The structural
 * edits Add, Remove, Chain and Break run Enter() and the call, with Leave() in a finally block.
 * Unlike the step and item wrappers, they call no Update(). Reads, the lock and the indexer pass
 * straight through.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Serializable]
[System.Diagnostics.DebuggerStepThrough]
public class FlowTree_persist:Beldevo.Ghost.Persist.PersistCloak<IWorkflow>,IWorkflow
  {
   public FlowTree_persist(IWorkflow next)
    {
    _inner=next;
    InitNextCloak(next);
    Saving=new FlowTree_save(next);
    }
  public  FlowTree_persist(System.IO.Stream s,System.Runtime.Serialization.IFormatter f)
  {
    FlowTree_load l=new FlowTree_load(this,s,f);
    _inner=l;
    InitLoad(l);
    Saving=new FlowTree_save(null);
  }
  /// <summary>
  /// Names FlowTreeAct, which pairs this wrapper with a new FlowTree in its parameterless Activate.
  /// </summary>
  override public System.Type ActivatorType { get{ return typeof(Beldevo.Workflow.Process.FlowTreeAct);}}
  public int Add(IProcessHost proc,object param){Enter();try{ return _inner.Add(proc,param);} finally{Leave();}}
  public void Remove(int nodeID){Enter();try{ _inner.Remove(nodeID);} finally{Leave();}}
  public void Chain(int pred,int succ){Enter();try{ _inner.Chain(pred,succ);} finally{Leave();}}
  public void Break(int pred,int succ){Enter();try{ _inner.Break(pred,succ);} finally{Leave();}}
  System.Threading.ReaderWriterLock IWorkflow.Lock{ get{ return _inner.Lock;}}
  int[] IWorkflow.Nodes{ get{ return _inner.Nodes;}}
  FlowNode[] IWorkflow.Members{ get{ return _inner.Members;}}
  public FlowNode this[int nodeID]{ get{ return _inner[nodeID];}}
  public int[] Upstream(int nodeID){ return _inner.Upstream(nodeID);}
  public int[] Downstream(int nodeID){ return _inner.Downstream(nodeID);}
  }
}
