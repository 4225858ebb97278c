/*
 * Stands behind an ExecItem_persist that was rebuilt from a stream. ExecItem_persist's stream
 * constructor creates one of these with itself, the stream and the formatter, and installs it as
 * its inner item. Every IExecItem, IWorkItem, IComparable, ILoadFiring and IMapLike member here
 * first calls Enter(). It then forwards the same call, with the same arguments and result, to
 * _inner.
 */
namespace Beldevo.Workflow.Process.Cloaks
{
[System.Diagnostics.DebuggerStepThrough]
public class ExecItem_load: Beldevo.Ghost.Persist.LoadingCloak<IExecItem>,System.IComparable,Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>,IExecItem,IWorkItem,Beldevo.Ghost.IMapLike
  {
   /// <summary>
   /// Subscriptions are not stored here: AddEvent0 and RemoveEvent0 attach and detach the handler
   /// on _inner's StatusChanged event after Enter().
   /// </summary>
   public event ItemStatusChanged  StatusChanged { add{ AddEvent0(value);} remove{ RemoveEvent0(value);} }
   /// <summary>
   /// Used when an existing item is wrapped, so no stream or formatter is involved.
   /// </summary>
   public ExecItem_load(IExecItem next)
    {
    _inner=next;
    }
    /// <summary>
    /// Used by ExecItem_persist when it is rebuilt from a stream. Unlike the other constructor, the
    /// body does not set _inner itself.
    /// </summary>
    public ExecItem_load(Beldevo.Ghost.Persist.PersistCloak<IExecItem> outer,System.IO.Stream s,System.Runtime.Serialization.IFormatter f):base(outer,s,f)
    {
    }
  IExecStep IExecItem.Step{ get{Enter(); return _inner.Step;}}
  string IWorkItem.Caption{ get{Enter(); return _inner.Caption;} set{Enter(); _inner.Caption=value;}}
  object IWorkItem.Origin{ get{Enter(); return _inner.Origin;}}
  object IWorkItem.Input{ get{Enter(); return _inner.Input;} set{Enter(); _inner.Input=value;}}
  int IWorkItem.Priority{ get{Enter(); return _inner.Priority;} set{Enter(); _inner.Priority=value;}}
  IProcessQueue IWorkItem.Queue{ get{Enter(); return _inner.Queue;}}
  ItemStatus IWorkItem.Status{ get{Enter(); return _inner.Status;}}
  System.DateTime IWorkItem.EnqueuedTime{ get{Enter(); return _inner.EnqueuedTime;} set{Enter(); _inner.EnqueuedTime=value;}}
  System.DateTime IWorkItem.StartTime{ get{Enter(); return _inner.StartTime;} set{Enter(); _inner.StartTime=value;}}
  System.DateTime IWorkItem.CompleteTime{ get{Enter(); return _inner.CompleteTime;} set{Enter(); _inner.CompleteTime=value;}}
  void AddEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){Enter(); _inner.StatusChanged+=e;}
  void RemoveEvent0(Beldevo.Workflow.Process.ItemStatusChanged e){Enter(); _inner.StatusChanged-=e;}
  public  void Enqueued(IProcessQueue queue){Enter();_inner.Enqueued(queue);}
  public bool Start(){Enter(); return _inner.Start();}
  public bool Abort(){Enter(); return _inner.Abort();}
  public void Complete(ItemStatus status){Enter(); _inner.Complete(status);}
  /// <summary>
  /// new hides the base CompareTo. The cast means _inner must implement IComparable, otherwise the
  /// call throws InvalidCastException.
  /// </summary>
  new public int CompareTo(object obj){Enter(); return ((System.IComparable)_inner).CompareTo(obj);}
  public void Register(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){Enter(); ((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Register(listener);}
  public bool Unregister(Beldevo.PlatformServices.Persist.ILoadNotify<IWorkItem> listener){Enter(); return ((Beldevo.PlatformServices.Persist.ILoadFiring<IWorkItem>)_inner).Unregister(listener);}
  /// <summary>
  /// The slot members cast _inner to IMapLike, so the wrapped item must implement it, or each call
  /// throws InvalidCastException after Enter() has run.
  /// </summary>
  public void AddSlot(object key,object val){Enter(); ((Beldevo.Ghost.IMapLike)_inner).AddSlot(key,val);}
  public object GetSlot(object key){Enter(); return ((Beldevo.Ghost.IMapLike)_inner).GetSlot(key);}
  public void SetSlot(object key,object val){Enter(); ((Beldevo.Ghost.IMapLike)_inner).SetSlot(key,val);}
  public bool FindSlot(object key,out object val){Enter(); return ((Beldevo.Ghost.IMapLike)_inner).FindSlot(key,out val);}
  public System.Collections.ICollection Data(){Enter(); return ((Beldevo.Ghost.IMapLike)_inner).Data();}
  }
}
