/*
 * Wraps a Hashtable that is keyed mostly by Type and used both as a typed lookup table and as a
 * per-type event registry. The file also defines a filter list ordered by priority. ContextDict's
 * event methods store one combined EventHandler<T> under typeof(T), so Connect, Disconnect and
 * Fire all address the same slot. RunFilters keeps filters and their priorities in two parallel
 * lists that stay aligned by index under one lock, and Snapshot lets callers iterate a copy
 * without holding that lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// A struct that holds only the Hashtable reference, so copies share the same table.
    /// </summary>
    public struct ContextDict
    {
        public readonly Hashtable Dict;

        public ContextDict(Hashtable dict)
        {
            Dict = dict;
        }

        public ContextDict(int capacity) : this(new Hashtable(capacity))
        { }

        public object this[object inx]
        {
            get { return Dict[inx]; }
            set { Dict[inx] = value; }
        }

        public bool Exist(object key)
        {
            return Dict.ContainsKey(key);
        }

        public bool Exist<T>()
        {
            return Exist(typeof(T));
        }

        public T Find<T>()
        {
            // Hashtable returns null for a missing key, so a missing reference type yields null
            // and a missing value type throws on unboxing.
            return (T)Dict[typeof(T)];
        }

        public EventHandler<T> Event<T>() where T : EventArgs
        {
            return (EventHandler<T>)this[typeof(T)];
        }

        public void Fire<T>(T e) where T : EventArgs
        {
            Fire(this, e);
        }

        public void Fire<T>(object sender, T e) where T : EventArgs
        {
            // The combined delegate is read once, so handlers changed during invocation do not
            // affect this call. An empty slot fires nothing.
            var ev = Event<T>();
            if (ev != null) ev(sender, e);
        }

        public void Connect<T>(EventHandler<T> del) where T : EventArgs
        {
            // Delegate.Combine with a null existing entry returns del alone, so the first Connect
            // creates the slot.
            this[typeof(T)] = (EventHandler<T>)Delegate.Combine(Event<T>(), del);
        }

        public void Disconnect<T>(EventHandler<T> del) where T : EventArgs
        {
            // Removing the last handler leaves null in the slot, which Fire treats as having no
            // subscribers.
            this[typeof(T)] = (EventHandler<T>)Delegate.Remove(Event<T>(), del);
        }
    }

    [Serializable]
    public class RunFilters<T> : IRunFilters<T> where T : class
    {
        /// <summary>
        /// _prior[i] is the priority of _list[i], and both lists change together under the _list
        /// lock.
        /// </summary>
        private List<int> _prior = new List<int>(6);
        private List<T> _list = new List<T>(6);

        public object SyncRoot { get { return _list; } }

        public void Clear()
        {
            lock (_list) { _list.Clear(); _prior.Clear(); }
        }

        public void Insert(T filter, int prior)
        {
            lock (_list) {
                // Finds the first entry with a strictly higher priority number, so the lists stay
                // ascending and an equal priority goes after existing ones. Example: priorities
                // [1, 5, 5, 9] with prior 5 give inx 3 and produce [1, 5, 5, 5, 9]; prior 10
                // matches nothing and is appended.
                int inx = _prior.FindIndex((int i) => { return prior < i; });
                if (inx < 0) { _prior.Add(prior); _list.Add(filter); }
                else { _prior.Insert(inx, prior); _list.Insert(inx, filter); }
            }
        }

        public void Remove(T filter)
        {
            lock (_list) {
                // Only the first matching filter is removed, and its priority is removed at the
                // same index.
                int inx = _list.IndexOf(filter);
                if (inx < 0) return;
                _list.RemoveAt(inx); _prior.RemoveAt(inx);
            }
        }

        public T[] Snapshot()
        {
            T[] inst;
            // The copy is taken under the lock, so callers can iterate it without blocking Insert
            // or Remove.
            lock (_list) inst = _list.ToArray();
            return inst;
        }
    }
}
