/*
 * Forwards every IExecItem, IWorkItem, IComparable and ILoadFiring member straight to _inner, with
 * no Enter() or Update() step. IMapLike slots are not forwarded: they are kept in a MapLikeImp of
 * its own. Item state therefore lives in the wrapped object, while slot data lives on this
 * wrapper.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
using System.Runtime.Serialization.Formatters.Binary;
[System.Serializable]
[System.Diagnostics.DebuggerStepThrough]
public class ExecItem_miniP: Beldevo.Ghost.MiniCloak.PersistMiniHost<IExecItem>,System.IComparable,Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>,IExecItem,IWorkItem,Beldevo.Ghost.IMapLike
  {
   public event ItemStatusChanged  StatusChanged { add{ AddEvent0(value);} remove{ RemoveEvent0(value);} }
   /// <summary>
   /// Created with each instance and never replaced. AddSlot, GetSlot, SetSlot, FindSlot and Data
   /// all read and write this store, never _inner.
   /// </summary>
   Beldevo.Ghost.MapLikeImp _mapLike=new Beldevo.Ghost.MapLikeImp(3);
   /// <summary>
   /// The body only stores next as _inner, and _mapLike starts from its field initializer.
   /// </summary>
   public ExecItem_miniP(IExecItem next)
    {
    _inner=next;
    }
  IExecStep IExecItem.Step{ get{ return _inner.Step;}}
  string IWorkItem.Caption{ get{ return _inner.Caption;} set{ _inner.Caption=value;}}
  object IWorkItem.Origin{ get{ return _inner.Origin;}}
  object IWorkItem.Input{ get{ return _inner.Input;} set{ _inner.Input=value;}}
  int IWorkItem.Priority{ get{ return _inner.Priority;} set{ _inner.Priority=value;}}
  IProcessQueue IWorkItem.Queue{ get{ return _inner.Queue;}}
  ItemStatus IWorkItem.Status{ get{ return _inner.Status;}}
  System.DateTime IWorkItem.EnqueuedTime{ get{ return _inner.EnqueuedTime;} set{ _inner.EnqueuedTime=value;}}
  System.DateTime IWorkItem.StartTime{ get{ return _inner.StartTime;} set{ _inner.StartTime=value;}}
  System.DateTime IWorkItem.CompleteTime{ get{ return _inner.CompleteTime;} set{ _inner.CompleteTime=value;}}
  void AddEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){ _inner.StatusChanged+=e;}
  void RemoveEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){ _inner.StatusChanged-=e;}
  public  void Enqueued(IProcessQueue queue){_inner.Enqueued(queue);}
  public bool Start(){ return _inner.Start();}
  public bool Abort(){ return _inner.Abort();}
  public void Complete(ItemStatus status){ _inner.Complete(status);}
  /// <summary>
  /// The cast requires _inner to implement IComparable, otherwise CompareTo throws
  /// InvalidCastException.
  /// </summary>
  new public int CompareTo(object obj){ return ((System.IComparable)_inner).CompareTo(obj);}
  public void Register(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Register(listener);}
  public bool Unregister(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){ return ((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Unregister(listener);}
  /// <summary>
  /// Slots set here are not visible through _inner's own IMapLike, if it has one, and the reverse
  /// holds too.
  /// </summary>
  public void AddSlot(object key,object val){ _mapLike.AddSlot(key,val);}
  public object GetSlot(object key){ return _mapLike.GetSlot(key);}
  public void SetSlot(object key,object val){ _mapLike.SetSlot(key,val);}
  public bool FindSlot(object key,out object val){ return _mapLike.FindSlot(key,out val);}
  public System.Collections.ICollection Data(){ return _mapLike.Data();}
  }
}
