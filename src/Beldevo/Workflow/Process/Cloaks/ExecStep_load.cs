/*
 * Loading-side wrapper for a step. ExecStep_persist's stream constructor builds it with itself,
 * the stream and the formatter, and makes it its _inner. Each IExecStep member calls Enter()
 * before forwarding the same call to _inner.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
[System.Diagnostics.DebuggerStepThrough]
public class ExecStep_load: Beldevo.Ghost.Persist.LoadingCloak<IExecStep>,IExecStep
  {
   public ExecStep_load(IExecStep next)
    {
    _inner=next;
    }
    /// <summary>
    /// Unlike the other constructor, this one does not assign _inner in its body.
    /// </summary>
    public ExecStep_load(Beldevo.Ghost.Persist.PersistCloak<IExecStep> outer,System.IO.Stream s,System.Runtime.Serialization.IFormatter f):base(outer,s,f)
    {
    }
  IExecution IExecStep.Parent{ get{Enter(); return _inner.Parent;}}
  int IExecStep.NodeID{ get{Enter(); return _inner.NodeID;}}
  IProcessHost IExecStep.Slave{ get{Enter(); return _inner.Slave;}}
  object IExecStep.Parameter{ get{Enter(); return _inner.Parameter;} set{Enter(); _inner.Parameter=value;}}
  IExecItem[] IExecStep.Item{ get{Enter(); return _inner.Item;}}
  bool IExecStep.IsAbort{ get{Enter(); return _inner.IsAbort;}}
  public IExecItem Submit(object input){Enter(); return _inner.Submit(input);}
  public void Abort(){Enter(); _inner.Abort();}
  }
}
