/*
 * A Platform groups one environment's services: a transient index created with it, an optional
 * persistent index and persistence lock set later, a Broadcast for events, and an EnterPlatform
 * entry point. The current platform is stored per thread. The static members of Platform,
 * Transient, Persistent and PlatformEvent all resolve through Platform.Host, so they work only on
 * threads where SetCurrent has run. Thread creation, work queuing and callback wrapping are
 * forwarded to PlatformHelper.
 */
using System;
using System.Resources;
using System.Threading;
using Beldevo.PlatformServices;
using Beldevo.Threading;
using Beldevo.Collections;

namespace Beldevo
{
    public sealed class Platform
    {
        /// <summary>
        /// Both stay null until InitPersistMan and InitPersistent are called, so Persist and
        /// Persistent return null before then.
        /// </summary>
        IPersistLock _persist = null;
        IIndexing _persistInx = null;
        IIndexing _index = new Beldevo.PlatformServices.Indexing();
        Broadcast _broadcast;
        EnterPlatform _entry;
        public Platform()
        {
            // Broadcast and EnterPlatform receive this instance, so each platform has its own
            // event hub and entry point.
            _broadcast = new Broadcast(this);
            _entry = new EnterPlatform(this);
        }
        /// <summary>
        /// ThreadStatic: each thread sees its own value, which stays null until SetCurrent runs on
        /// that thread.
        /// </summary>
        [ThreadStatic]
        static Platform _current;
        public static Platform Host { get { return _current; } }
        internal static void SetCurrent(Platform host)
        {
            _current = host;
        }
        /// <summary>
        /// This and all the thread and callback helpers below pass their arguments unchanged to
        /// PlatformHelper.
        /// </summary>
        public static WaitCallback WrapCall(Platform host, WaitCallback call)
        {
            return PlatformHelper.WrapCall(host, call);
        }
        public static WaitCallback WrapCall(WaitCallback call)
        {
            return PlatformHelper.WrapCall(call);
        }
        public static EventHandler<T> WrapCall<T>(EventHandler<T> del) where T:EventArgs
        {
            return PlatformHelper.WrapCall(del);
        }

        #region CreateThread / StartThread

        public static Thread StartThreadEx(Platform host, WaitCallback call, params object[] state)
        {
            return PlatformHelper.StartThreadEx(host, call, state);
        }
        public static Thread StartThreadEx(WaitCallback call, params object[] state)
        {
            return PlatformHelper.StartThreadEx(call, state);
        }
        public static Thread StartThread(Platform host, WaitCallback call, object state)
        {
            return PlatformHelper.StartThread(host, call, state);
        }
        public static Thread StartThread(WaitCallback call, object state)
        {
            return PlatformHelper.StartThread(call, state);
        }
        public static Thread CreateThread(WaitCallback call)
        {
            return PlatformHelper.CreateThread(call);
        }
        public static Thread CreateThread(Platform host, WaitCallback call)
        {
            return PlatformHelper.CreateThread(host, call);
        }

        public static bool QueueWorkItem(WaitCallback call)
        {
            return PlatformHelper.QueueWorkItem(call);
        }
        public static bool QueueWorkItem(WaitCallback call, object state)
        {
            return PlatformHelper.QueueWorkItem(call, state);
        }
        public static bool QueueWorkItem(Platform host, WaitCallback call)
        {
            return PlatformHelper.QueueWorkItem(host, call);
        }
        public static bool QueueWorkItem(Platform host, WaitCallback call, object state)
        {
            return PlatformHelper.QueueWorkItem(host, call, state);
        }
        #endregion

        public IIndexing Transient { get { return _index; } }
        public IPersistLock Persist { get { return _persist; } }
        public void InitPersistMan(IPersistLock man)
        {
            this._persist = man;
        }
        public IIndexing Persistent { get { return _persistInx; } }
        public void InitPersistent(IIndexing index)
        {
            this._persistInx = index;
        }
        /// <summary>
        /// Convey goes to Broadcast.FireOnce and Fire goes to Broadcast.Fire; the one-argument
        /// forms use this platform as the sender.
        /// </summary>
        public void Convey(object sender, EventArgs e)
        {
            this.Events.FireOnce(sender, e);
        }
        public void Convey(EventArgs e)
        {
            Convey(this, e);
        }
        public void Fire(object sender, EventArgs e)
        {
            this.Events.Fire(sender, e);
        }
        public void Fire(EventArgs e)
        {
            this.Fire(this, e);
        }
        public Broadcast Events { get { return _broadcast; } }
        public EnterPlatform Entry { get { return _entry; } }
        /// <summary>
        /// Static, so it uses the persistence lock of the calling thread's current platform. It
        /// throws NullReferenceException when there is no current platform or no lock has been set.
        /// </summary>
        public static object LeavePersist()
        {
            return Host.Persist.Leave();
        }
        public static void EnterPersist(object state)
        {
            Host.Persist.Enter(state);
        }
        public object Enter()
        {
            return Entry.Enter();
        }
        /// <summary>
        /// state is cast to object[], so any other non-null type throws InvalidCastException.
        /// </summary>
        public void Leave(object state)
        {
            Entry.Leave((object[])state);
        }
    }
    /// <summary>
    /// 用来描述服务的固定执行环境
    /// </summary>
    public sealed class Transient
    {
        /// <summary>
        /// Static facade over the index of the calling thread's current platform.
        /// </summary>
        public static void Add(Type svcType, object svc) { Instance.Add(svcType, svc); }
        /// <summary>
        /// Keys the service by its runtime type; a null svc throws NullReferenceException.
        /// </summary>
        public static void Add(object svc) { Add(svc.GetType(), svc); }
        public static bool IsDefined(Type svcType) { return Instance.IsDefined(svcType); }
        public static object Find(Type svcType){ return Instance.Find(svcType); }
        public static IIndexing Instance { get { return Platform.Host.Transient; } }
    }
    public sealed class Persistent
    {
        public static void Add(Type svcType, object svc) { Instance.Add(svcType, svc); }
        public static void Add(object svc) { Add(svc.GetType(), svc); }
        public static bool IsDefined(Type svcType) { return Instance.IsDefined(svcType); }
        public static object Find(Type svcType) { return Instance.Find(svcType); }
        /// <summary>
        /// Null until InitPersistent has run on the current platform, so the members above throw
        /// NullReferenceException before then.
        /// </summary>
        public static IIndexing Instance { get { return Platform.Host.Persistent; } }
    }
    [Serializable]
    public sealed class PlatformEvent
    {
        /// <summary>
        /// Subscriptions are keyed by the event args type and go to the Broadcast of whichever
        /// platform is current when the handler is added or removed.
        /// </summary>
        public static event EventHandler Seized
        {
            add { Events.Connect(typeof(Beldevo.PlatformServices.PlatformSeizedArgs), value); }
            remove { Events.Disconnect(typeof(Beldevo.PlatformServices.PlatformSeizedArgs), value); }
        }
        public static event EventHandler Loaded
        {
            add { Events.Connect(typeof(Beldevo.PlatformServices.PlatformLoadedArgs), value); }
            remove { Events.Disconnect(typeof(Beldevo.PlatformServices.PlatformLoadedArgs), value); }
        }

        public static void FireItemEvent(PlatformItemEventArgs e)
        {
            // Starts with the handlers for the runtime type of e and moves on to whatever e.Refire
            // returns, stopping at null. After each list runs, if it equals e.FireList, the
            // ForceLast handler is called once and the loop ends.
            for (EventHandler list = Events.Fetch(e.GetType()); list != null; list = e.Refire())
            {
                list(e.Item, e);
                if (!Object.Equals(list, e.FireList)) continue;
                e.ForceLast()(e.Item, e);
                break;
            }
        }

        public static void Convey(object sender, EventArgs e)
        {
            Platform.Host.Convey(sender, e);
        }
        public static void Convey(EventArgs e)
        {
            Platform.Host.Convey(e);
        }
        public static void Fire(object sender, EventArgs e)
        {
            Platform.Host.Fire(sender, e);
        }
        public static void Fire(EventArgs e)
        {
            Platform.Host.Fire(e);
        }
        public static Broadcast Events { get { return Platform.Host.Events; } }
    }
}
