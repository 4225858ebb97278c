/*
 * Outermost persistence wrapper for an execution item, built either around a live item or from a
 * stream and formatter. It pairs the inner item with an ExecItem_save held in Saving, and after a
 * stream build its _inner is an ExecItem_load. Reads, event subscriptions, comparison, listener
 * registration and slot lookups pass straight through. Setters, Enqueued, AddSlot and SetSlot run
 * Enter(), then Update(), then the forwarded call. Start, Abort and Complete run Enter() and the
 * call without Update(). Each of these ends with Leave() in a finally block.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Serializable]
[System.Diagnostics.DebuggerStepThrough]
public class ExecItem_persist: Beldevo.Ghost.Persist.PersistCloak<IExecItem>,System.IComparable,Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>,IExecItem,IWorkItem,Beldevo.Ghost.IMapLike
  {
   public event ItemStatusChanged  StatusChanged { add{ AddEvent0(value);} remove{ RemoveEvent0(value);} }
   /// <summary>
   /// next is used three times: as _inner, as the argument to InitNextCloak, and as the target of
   /// the ExecItem_save held in Saving.
   /// </summary>
   public ExecItem_persist(IExecItem next)
    {
    _inner=next;
    InitNextCloak(next);
    Saving=new ExecItem_save(next);
    }
  /// <summary>
  /// The load cloak is built with this as its owner, then made _inner and passed to InitLoad.
  /// Saving gets an ExecItem_save over null, because no existing item is passed in here.
  /// </summary>
  public  ExecItem_persist(System.IO.Stream s,System.Runtime.Serialization.IFormatter f)
    {
    ExecItem_load l=new ExecItem_load(this,s,f);
    _inner=l;
    InitLoad(l);
    Saving=new ExecItem_save(null);
    }
  /// <summary>
  /// Reports ExecItemAct as this cloak's ActivatorType, overriding the PersistCloak base.
  /// </summary>
  override public System.Type ActivatorType { get{ return typeof(Beldevo.Workflow.Process.ExecItemAct);}}
  IExecStep IExecItem.Step{ get{ return _inner.Step;}}
  /// <summary>
  /// The finally block makes Leave() pair with Enter() even if Update() or the assignment throws.
  /// </summary>
  string IWorkItem.Caption{ get{ return _inner.Caption;} set{Enter();try{ Update(); _inner.Caption=value;} finally{Leave();}}}
  object IWorkItem.Origin{ get{ return _inner.Origin;}}
  object IWorkItem.Input{ get{ return _inner.Input;} set{Enter();try{ Update(); _inner.Input=value;} finally{Leave();}}}
  int IWorkItem.Priority{ get{ return _inner.Priority;} set{Enter();try{ Update(); _inner.Priority=value;} finally{Leave();}}}
  IProcessQueue IWorkItem.Queue{ get{ return _inner.Queue;}}
  ItemStatus IWorkItem.Status{ get{ return _inner.Status;}}
  System.DateTime IWorkItem.EnqueuedTime{ get{ return _inner.EnqueuedTime;} set{Enter();try{ Update(); _inner.EnqueuedTime=value;} finally{Leave();}}}
  System.DateTime IWorkItem.StartTime{ get{ return _inner.StartTime;} set{Enter();try{ Update(); _inner.StartTime=value;} finally{Leave();}}}
  System.DateTime IWorkItem.CompleteTime{ get{ return _inner.CompleteTime;} set{Enter();try{ Update(); _inner.CompleteTime=value;} finally{Leave();}}}
  void AddEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){ _inner.StatusChanged+=e;}
  void RemoveEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){ _inner.StatusChanged-=e;}
  public  void Enqueued(IProcessQueue queue){Enter();try{ Update(); _inner.Enqueued(queue);} finally{Leave();}}
  /// <summary>
  /// Unlike the setters and Enqueued, the lifecycle calls Start, Abort and Complete do not call
  /// Update() before forwarding.
  /// </summary>
  public bool Start(){Enter(); try{ return _inner.Start();} finally{Leave();}}
  public bool Abort(){Enter(); try{ return _inner.Abort();} finally{Leave();}}
  public void Complete(ItemStatus status){Enter(); try{ _inner.Complete(status);} finally{Leave();}}
  new public int CompareTo(object obj){ return ((System.IComparable)_inner).CompareTo(obj);}
  public void Register(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Register(listener);}
  public bool Unregister(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){ return ((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Unregister(listener);}
  public void AddSlot(object key,object val){Enter(); try{ Update(); ((Beldevo.Ghost.IMapLike)_inner).AddSlot(key,val);} finally{Leave();}}
  public object GetSlot(object key){ return ((Beldevo.Ghost.IMapLike)_inner).GetSlot(key);}
  public void SetSlot(object key,object val){Enter(); try{ Update(); ((Beldevo.Ghost.IMapLike)_inner).SetSlot(key,val);} finally{Leave();}}
  public bool FindSlot(object key,out object val){ return ((Beldevo.Ghost.IMapLike)_inner).FindSlot(key,out val);}
  public System.Collections.ICollection Data(){ return ((Beldevo.Ghost.IMapLike)_inner).Data();}
  }
}
