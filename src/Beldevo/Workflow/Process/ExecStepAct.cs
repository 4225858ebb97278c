/*
 * Factories for step proxies, each of which builds an ExecStep_persist and links it to the step it
 * wraps through ProxyInit.Init. WrapSave adds an Update() on the proxy's PersistCloak right after
 * linking. Activate(exec, index) builds a fresh ExecStep and sends it through WrapSave.
 * Activate(stream, formatter) rebuilds from a stream and links it to null.
 */
namespace Beldevo.Workflow.Process
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Diagnostics.DebuggerStepThrough]
public class ExecStepAct
  {
  public static IExecStep Wrapping(IExecStep ghost)
    {
    IExecStep proxy=new Beldevo.Workflow.Process.Cloaks.ExecStep_persist(ghost);
       Beldevo.Ghost.ProxyInit.Init(ghost,(Beldevo.Ghost.IProxy)proxy);
    return proxy;
    }
  public static IExecStep WrapSave(IExecStep ghost)
       {
       IExecStep proxy=new Beldevo.Workflow.Process.Cloaks.ExecStep_persist(ghost);
       // The Update() on the next line runs after Init has linked ghost and proxy. It reaches the
       // PersistCloak by casting the proxy to IPersistable and its Persist to PersistCloak, and
       // either cast throws if it does not hold.
       Beldevo.Ghost.ProxyInit.Init(ghost,(Beldevo.Ghost.IProxy)proxy);
       ((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
       return proxy;
       }
    public static IExecStep Activate(System.IO.Stream s,System.Runtime.Serialization.IFormatter f)
       {
       IExecStep proxy=new Beldevo.Workflow.Process.Cloaks.ExecStep_persist(s,f);
       // No ghost exists in this path, so null is passed to Init.
       Beldevo.Ghost.ProxyInit.Init(null,(Beldevo.Ghost.IProxy)proxy);
       return proxy;
       }
    public static IExecStep Activate(IExecution exec,int index)
       {
       IExecStep ghost=new ExecStep(exec,index);
       return WrapSave(ghost);
       }
  }
}
