/*
 * Tracks persistent objects by ID and moves them to and from an IPersistProvider. A map of weak
 * references lets ID lookups find live objects without keeping them alive. Concurrent loads of one
 * ID are merged through per-ID events. IDs whose objects still need a full Load are kept in
 * _loading for LoadAll. Saves are queued into _persist and written by one task thread. That thread
 * briefly takes the entry lock to lock each object's content, then writes and commits or reverts
 * the provider. _waitSave tells Lock and WaitSaved whether a batch is still being written.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using Beldevo.PlatformServices.Persist;
using Beldevo.Threading;

namespace Beldevo.PlatformServices
{
    public class PersistMan: IPersistLock, IPersistMan
    {
        public PersistMan(IPersistProvider storage)
        {
            _provider = storage;
        }

        /// <summary>
        /// Returns null both for an unknown ID and for an object already collected.
        /// </summary>
        public IPersist FindObject(object id)
        {
            lock (_map) {
                WeakReference p;
                if (_map.TryGetValue(id, out p))
                    return (IPersist)p.Target;
            }
            return null;
        }

        /// <summary>
        /// Replaces any earlier entry under the same ID.
        /// </summary>
        public void Assign(object id, IPersist obj)
        {
            obj.PersistID = id;
            lock (_map) {
                _map[id] = new WeakReference(obj);
            }
        }

        public void GenerateID(IPersist obj)
        {
            object id = Storage.NextID();
            lock (_map) {
                _map[id] = new WeakReference(obj);
            }
            obj.PersistID = id;
        }

        /// <summary>
        /// Only a save into an empty queue resets _waitSave and queues the writer; later saves join
        /// that batch while it is still pending.
        /// </summary>
        public void Save(IPersist obj)
        {
            lock (_persist.SyncRoot) {
                if (_persist.Count > 0) {
                    _persist.Save(obj);
                    return;
                }
                _waitSave.Reset();
                _persist.Save(obj);
            }
            // Platform.Host is passed as the state that DoSave casts back to Platform.
            _slave.QueueItem(new WaitCallback(DoSave), Platform.Host);
        }

        /// <summary>
        /// A live object is returned directly. Otherwise the first caller for an ID becomes its
        /// loader, while later callers block on its event and then read the map.
        /// </summary>
        public object LoadObject(object id, IPersistProxy proxy)
        {
            ManualResetEvent wait;
            lock (_loading) {
                wait = (ManualResetEvent)_waitload[id];
                if (wait == null) {
                    IPersist per0 = FindObject(id);
                    if (per0 != null)
                        return per0.Host;
                    // The event is created under the _loading lock, so one thread per ID becomes
                    // the loader.
                    _waitload[id] = new ManualResetEvent(false);
                }
            }
            if (wait != null) {
                try {
                    wait.WaitOne();
                } catch (ObjectDisposedException) {
                    // the loader closes the handle only after setting it
                }
                // Relies on the loader having called Assign before setting the event.
                return FindObject(id).Host;
            }
            IPersistable pb = DoLoad(id, proxy);
            IPersist     po = pb.Persist;
            Assign(id, po);
            lock (_loading) {
                wait = (ManualResetEvent)_waitload[id];
                wait.Set();
                _waitload.Remove(id);
                // When IsLoad is true the ID is queued in _loading, so LoadAll will later call
                // Load on it; Loaded removes it again.
                if (po.IsLoad)
                    _loading[id] = null;
            }
            // Closed after the ID has left _waitload, so no new caller can pick up this event.
            wait.Close();
            return pb;
        }
        public void Loaded(IPersist obj)
        {
            object key = obj.PersistID;
            lock (_loading) {
                _loading.Remove(key);
            }
        }

        /// <summary>
        /// Returns a reader and a fresh formatter for the ID, or null with a null formatter if the
        /// provider throws.
        /// </summary>
        public Stream Unload(object id, out IFormatter f)
        {
            Stream stm = null;
            try {
                stm = Storage.ObjectReader(id);
                f   = Formatter();
                return stm;
            } catch (Exception ) { }
            f = null;
            return null;
        }
        public IPersistProvider Storage
        {
            get { return _provider; }
        }

        public EntrySync Sync
        {
            get { return _sync; }
        }

        /// <summary>
        /// The StreamingContext carries this manager, so objects being serialized or deserialized
        /// can reach it through the context's Context value.
        /// </summary>
        protected virtual IFormatter Formatter()
        {
            return new BinaryFormatter(null,
                new StreamingContext(StreamingContextStates.Persistence, this));
        }

        /// <summary>
        /// Any failure while opening or deserializing falls back to the proxy's load without
        /// content.
        /// </summary>
        protected IPersistable DoLoad(object id, IPersistProxy proxy)
        {
            try {
                Stream p   = Storage.ObjectReader(id);
                IFormatter f  = Formatter();
                return (IPersistable)proxy.Load(p, f);
            } catch (Exception) {
            }
            return (IPersistable)proxy.NoContentLoad();
        }

        /// <summary>
        /// Compacts a snapshot in place down to entries whose target implements IPersist2, then
        /// trims it. Example: targets [A, dead, B] become [A, B].
        /// </summary>
        public WeakReference[] Unloadable()
        {
            WeakReference[] shot = Snapshot();
            int ilen = 0;
            for (int i = 0; i < shot.Length; i ++) {
                if (shot[i].Target is IPersist2) {
                    if (ilen != i)
                        shot[ilen] = shot[i];
                    ilen ++;
                }
            }
            Array.Resize(ref shot, ilen);
            return shot;
        }
        /// <summary>
        /// Each object that agrees to dissociate is queued in _loading, so LoadAll can load it
        /// again.
        /// </summary>
        public void Unload(WeakReference[] shot)
        {
            foreach (WeakReference wr in shot) {
                IPersist2 ip = wr.Target as IPersist2;
                if (ip != null && ip.Dissociate())
                    lock (_loading) {
                        _loading[ip.PersistID] = null;
                    }
            }
        }
        private void DoSave(object state)
        {
            PersistHandler((Platform)state);
        }

        /// <summary>
        /// Retries Sync.Lock(20), sleeping 440 ms between attempts, until it succeeds.
        /// </summary>
        private void LockPersist()
        {
            while (!Sync.Lock(20))
                Thread.Sleep(440);
        }
        // owned by persist thread

        private void PersistHandler(Platform host)
        {
            // Runs at highest priority only while holding the entry lock to snatch the queue and
            // lock each object's content, then drops to lowest for the writing.
            Thread thd  = Thread.CurrentThread;
            thd.Priority = ThreadPriority.Highest;
            LockPersist();
            IPersist[] snatch = _persist.Snatch();
            foreach (IPersist ip in snatch)
                ip.LockContent();
            Sync.Unlock();

            thd.Priority = ThreadPriority.Lowest;
            IPersistProvider2 provider = Storage as IPersistProvider2;
            object           stoken = host.Enter();
            // The write runs between host.Enter and host.Leave; the finally sets _waitSave whether
            // it succeeds or fails, so WaitSaved and Lock are released after a failed batch too.
            try {
                SaveItem(snatch);
                // commit
                if (null != provider)
                    provider.Commit();
            } catch (Exception e) {
                // rollback
                if (null != provider)
                    provider.Revert();
                PersistFailed(e);
            } finally {
                // release obj storage lock
                _waitSave.Set();
                host.Leave(stoken);
            }
        }

        /// <summary>
        /// The exception itself is not used; the provider is replaced by NilWrapper.Wrap of it for
        /// all later storage calls.
        /// </summary>
        private void PersistFailed(Exception e)
        {
            _provider = NilWrapper.Wrap(Storage);
        }

        /// <summary>
        /// Writes each object to its own stream in order and unlocks its content. If one throws, it
        /// and every later object are unlocked before rethrowing. Example: a failure at index 2 of
        /// 5 unlocks 2, 3 and 4.
        /// </summary>
        private void SaveItem(IPersist[] list)
        {
            IFormatter formatter = Formatter();
            int isNext = 0;
            try {
                // serial access
                for (; isNext < list.Length; isNext ++) {
                    IPersist p      = list[isNext];
                    using (Stream stm = Storage.ObjectWriter(p.PersistID)) {
                        p.Save(stm, formatter);
                    }
                    p.UnlockContent();
                }
            } catch {
                while (isNext < list.Length)
                    list[isNext ++].UnlockContent();
                throw;
            }
        }

        /// <summary>
        /// Copies the map under the lock, then collects dead IDs outside it. ArrayList.Add returns
        /// the new index, so a batch is flushed when it reaches 441 IDs, keeping each hold of the
        /// map lock short.
        /// </summary>
        public void ClearDead()
        {
            Dictionary<object, WeakReference> temp;
            lock (_map) {
                temp = new Dictionary<object, WeakReference>(_map);
            }
            ArrayList dead = new ArrayList(444);
            foreach (KeyValuePair<object, WeakReference> entry in temp) {
                if (!entry.Value.IsAlive && dead.Add(entry.Key) == 440) {
                    RemoveDead(dead);
                    dead.Clear();
                }
            }
            if (dead.Count > 0)
                RemoveDead(dead);
        }

        /// <summary>
        /// Rechecks each ID under the lock: IDs now mapped to a live object are dropped from the
        /// list, and the rest are removed from the map and their storage deleted.
        /// </summary>
        private void RemoveDead(ArrayList dead)
        {
            lock (_map) {
                for (int i = dead.Count - 1; i >= 0; i --) {
                    WeakReference wr;
                    if (_map.TryGetValue(dead[i], out wr) && wr.IsAlive)
                        dead.RemoveAt(i);
                    else
                        _map.Remove(dead[i]);
                }
            }
            Storage.Delete(dead);
        }

        public WeakReference[] Snapshot()
        {
            lock (_map) {
                WeakReference[] nc = new WeakReference[_map.Count];
                _map.Values.CopyTo(nc, 0);
                return nc;
            }
        }
        
        /// <summary>
        /// Repeats until _loading stays empty, since loading objects can queue further IDs. Each
        /// round takes and clears the current IDs under the lock, then loads those still alive
        /// outside it.
        /// </summary>
        public void LoadAll()
        {
            for ( ; ; ) {
                Object[] copy;
                lock (_loading) {
                    if (_loading.Count == 0)
                        break;
                    copy = new Object[_loading.Count];
                    _loading.Keys.CopyTo(copy, 0);
                    _loading.Clear();
                }

                foreach (Object id in copy) {
                    IPersist ip = FindObject(id);
                    if (ip != null)
                        ip.Load();
                }
            }
        }

        /// <summary>
        /// Takes the provider snapshot before copying the live IDs, then lets the provider purge
        /// using both.
        /// </summary>
        public void CompleteGC()
        {
            object   snapshot = Storage.Snapshot();
            Object[] keys;
            lock (_map) {
                keys = new Object[_map.Count];
                _map.Keys.CopyTo(keys, 0);
            }
            Storage.Purge(snapshot, keys);
        }
        public void Commit()
        {
            IPersistProvider2 transact = Storage as IPersistProvider2;
            if (transact != null)
                transact.Commit();
        }
        public object Leave()
        {
            return Sync.BatchLeave();
        }
        public void Enter(object state)
        {
            Sync.BatchEnter((int)state);
        }

        /// <summary>
        /// True only when the entry lock is held and no batch is pending. With time -1 it keeps
        /// retrying, releasing the lock between tries; with any other time it gives up after one
        /// attempt.
        /// </summary>
        public bool Lock(int time)
        {
            while (Sync.Lock(time)) {
                if (WaitSaved(0))
                    return true;
                Sync.Unlock();
                if (time != -1)
                    break;
            }
            return false;
        }

        public void Unlock()
        {
            Sync.Unlock();
        }

        /// <summary>
        /// The event is reset by Save and set by the writer, so this waits for the current batch to
        /// finish.
        /// </summary>
        public bool WaitSaved(int time)
        {
            return _waitSave.WaitOne(time, false);
        }

        public void SafeTask(WaitCallback call, object param)
        {
            _slave.QueueItem(call, param);
        }

        /// <summary>
        /// Holding only weak references lets unreferenced objects be collected; ClearDead later
        /// removes their entries and storage.
        /// </summary>
        private Dictionary<object, WeakReference> _map = new Dictionary<object,WeakReference>(640);
        /// <summary>
        /// Starts signaled so WaitSaved and Lock do not block before the first save.
        /// </summary>
        private ManualResetEvent _waitSave  = new ManualResetEvent(true);
        private TaskThread _slave = new TaskThread();
        private EntrySync  _sync  = new EntrySync();
        private SafePersist _persist = new SafePersist();
        private IPersistProvider _provider;

        private Hashtable  _waitload = new Hashtable(64);      // ManualResetEvent[]
        /// <summary>
        /// Keys are IDs waiting for LoadAll; the stored values are always null.
        /// </summary>
        private Hashtable  _loading = new Hashtable(367, 0.9f);
    }
}
