/*
 * Factories for workflow-tree proxies, built the same way as those in ExecStepAct but around
 * FlowTree_persist. Wrapping links the new proxy to its ghost through ProxyInit.Init. WrapSave
 * also calls Update() on the proxy's PersistCloak. Activate(stream, formatter) rebuilds from a
 * stream and links to null.
 */
namespace Beldevo.Workflow.Process
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Diagnostics.DebuggerStepThrough]
public class FlowTreeAct
  {
  public static IWorkflow Wrapping(IWorkflow ghost)
    {
    IWorkflow proxy=new Beldevo.Workflow.Process.Cloaks.FlowTree_persist(ghost);
       Beldevo.Ghost.ProxyInit.Init(ghost,(Beldevo.Ghost.IProxy)proxy);
    return proxy;
    }
  public static IWorkflow WrapSave(IWorkflow ghost)
       {
       IWorkflow proxy=new Beldevo.Workflow.Process.Cloaks.FlowTree_persist(ghost);
       Beldevo.Ghost.ProxyInit.Init(ghost,(Beldevo.Ghost.IProxy)proxy);
       ((Beldevo.Ghost.Persist.PersistCloak)((Beldevo.PlatformServices.Persist.IPersistable)proxy).Persist).Update();
       return proxy;
       }
    public static IWorkflow Activate(System.IO.Stream s,System.Runtime.Serialization.IFormatter f)
       {
       IWorkflow proxy=new Beldevo.Workflow.Process.Cloaks.FlowTree_persist(s,f);
       Beldevo.Ghost.ProxyInit.Init(null,(Beldevo.Ghost.IProxy)proxy);
       return proxy;
       }
    /// <summary>
    /// A new FlowTree goes through Wrapping, not WrapSave, so no Update() runs here.
    /// </summary>
    public static IWorkflow Activate()
       {
       IWorkflow ghost=new FlowTree();
       return Wrapping(ghost);
       }
  }
}
