using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Collections
{
    /// <summary>
    ///     The keyed counterpart of <see cref="TypedPackager"/>: a factory by key whose
    ///     creators can be wrapped by ordered interceptors.
    /// </summary>
    [Serializable]
    public class KeyedPackager<K, V> : IKeyedPackager<K, V>
    {
        private struct Record
        {
            public Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> Call;
            public int Order;
        }

        private class ChainCall
        {
            private List<Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V>> _chain;
            private int _pos;
            private Func<IKeyedFactory<K, V>, V> _call;

            private ChainCall(List<Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V>> chain)
            {
                _chain = chain;
                _call = Next;
            }

            private V Next(IKeyedFactory<K, V> factory)
            {
                return _chain[_pos++](factory, _call);
            }

            public static Func<IKeyedFactory<K, V>, V> Create(List<Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V>> chain)
            {
                return factory => new ChainCall(chain).Next(factory);
            }
        }

        private Dictionary<K, List<Record>> _map = new Dictionary<K, List<Record>>();
        private Dictionary<K, Func<IKeyedFactory<K, V>, V>> _call = new Dictionary<K, Func<IKeyedFactory<K, V>, V>>();

        public KeyedPackager()
            : this(new KeyedFactory<K, V>())
        {
        }

        public KeyedPackager(IKeyedFactory<K, V> inner)
        {
            this.Inner = inner;
        }

        public IKeyedFactory<K, V> Inner { get; set; }

        private void SetCall(K key, List<Record> list)
        {
            var chain = list.Select(o => o.Call).ToList();

            chain.Add((hub, func) =>
            {
                var inner = Inner.Find(key);
                if (inner == null) return default(V);

                return inner(hub);
            });

            var call = ChainCall.Create(chain);

            lock (_call)
            {
                _call[key] = call;
            }
        }

        private List<Record> Fetch(K key, bool create)
        {
            List<Record> list;

            lock (this)
            {
                if (!_map.TryGetValue(key, out list) && create)
                {
                    list = new List<Record>();
                    _map[key] = list;
                }
            }
            return list;
        }

        private void Reset(K key, List<Record> list)
        {
            if (list.Count > 0)
            {
                SetCall(key, list);
                return;
            }
            lock (_call)
            {
                _call.Remove(key);
            }
        }

        #region IKeyedPackager Members

        public void Wrap(K key, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
        {
            List<Record> list = Fetch(key, true);
            Record rec;

            rec.Call = func;
            rec.Order = order;

            lock (list)
            {
                int index = list.FindIndex(o => o.Order < order);

                if (index < 0)
                    list.Add(rec);
                else
                    list.Insert(index, rec);

                SetCall(key, list);
            }
        }

        public void RemoveWrap(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
        {
            List<Record> list = Fetch(key, false);
            if (list == null) return;

            lock (list)
            {
                int index = list.FindIndex(o => o.Call == func);
                if (index < 0) return;

                list.RemoveAt(index);
                Reset(key, list);
            }
        }

        public void RemoveAfter(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
        {
            List<Record> list = Fetch(key, false);
            if (list == null) return;

            lock (list)
            {
                int index = list.FindIndex(o => o.Call == func);
                if (index < 0) return;

                list.RemoveRange(index + 1, list.Count - index - 1);
                Reset(key, list);
            }
        }

        public void RemoveAll(K key)
        {
            lock (this)
            {
                if (!_map.Remove(key))
                    return;
            }
            lock (_call)
            {
                _call.Remove(key);
            }
        }

        #endregion

        #region IKeyedFactory Members

        public IEnumerable<K> Keys
        {
            get
            {
                lock (this)
                {
                    return _map.Keys.Concat(Inner.Keys).Distinct().ToList();
                }
            }
        }

        public Func<IKeyedFactory<K, V>, V> Find(K key)
        {
            Func<IKeyedFactory<K, V>, V> call;

            lock (_call)
            {
                _call.TryGetValue(key, out call);
            }
            return call ?? Inner.Find(key);
        }

        public void Remove(K key)
        {
            Inner.Remove(key);
        }

        public void Add(K key, Func<IKeyedFactory<K, V>, V> func)
        {
            Inner.Add(key, func);
        }

        public void Set(K key, Func<IKeyedFactory<K, V>, V> func)
        {
            Inner.Set(key, func);
        }

        public Func<IKeyedFactory<K, V>, V> FindOrAdd(K key, Action<IKeyedFactory<K, V>> addCall)
        {
            lock (this)
            {
                var func = Find(key);
                if (func == null)
                {
                    addCall(this);
                    func = Find(key);
                }
                return func;
            }
        }

        #endregion
    }
}
