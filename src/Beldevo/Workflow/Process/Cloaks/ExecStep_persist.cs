/*
 * Persistence wrapper for a step, built around an existing step or from a stream. It keeps an
 * ExecStep_save in Saving, and in the stream case its _inner is an ExecStep_load. Reads pass
 * straight to _inner. The Parameter setter, Submit and Abort run Enter(), then Update(), then the
 * call, with Leave() in a finally block.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Serializable]
[System.Diagnostics.DebuggerStepThrough]
public class ExecStep_persist: Beldevo.Ghost.Persist.PersistCloak<IExecStep>,IExecStep
  {
   public ExecStep_persist(IExecStep next)
    {
    _inner=next;
    InitNextCloak(next);
    Saving=new ExecStep_save(next);
    }
  public  ExecStep_persist(System.IO.Stream s,System.Runtime.Serialization.IFormatter f)
    {
    ExecStep_load l=new ExecStep_load(this,s,f);
    _inner=l;
    InitLoad(l);
    Saving=new ExecStep_save(null);
    }
  /// <summary>
  /// Overrides the base type with ExecStepAct, the class holding this wrapper's Wrapping, WrapSave
  /// and Activate factories.
  /// </summary>
  override public System.Type ActivatorType { get{ return typeof(Beldevo.Workflow.Process.ExecStepAct);}}
  IExecution IExecStep.Parent{ get{ return _inner.Parent;}}
  int IExecStep.NodeID{ get{ return _inner.NodeID;}}
  IProcessHost IExecStep.Slave{ get{ return _inner.Slave;}}
  object IExecStep.Parameter{ get{ return _inner.Parameter;} set{Enter();try{ Update(); _inner.Parameter=value;} finally{Leave();}}}
  IExecItem[] IExecStep.Item{ get{ return _inner.Item;}}
  bool IExecStep.IsAbort{ get{ return _inner.IsAbort;}}
  public IExecItem Submit(object input){Enter();try{ Update(); return _inner.Submit(input);} finally{Leave();}}
  public void Abort(){Enter();try{ Update(); _inner.Abort();} finally{Leave();}}
  }
}
