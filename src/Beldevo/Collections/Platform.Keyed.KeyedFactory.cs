/*
 * Keeps a dictionary from keys to factory delegates, and each delegate receives the factory itself
 * when it is invoked. Lookups and changes to the map go through lock(this), and FindOrAdd runs its
 * registration callback inside that same lock. KeyedFactoryChain puts a second factory behind the
 * first. It answers key listings and lookups from its own map first and then from Next.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace Beldevo.Collections
{
    /// <summary>
    ///     Root类型工厂。
    /// </summary>
    [Serializable]
    public class KeyedFactory<K, V> : IKeyedFactory<K, V>
    {
        /// <summary>
        ///     映射组。
        /// </summary>
        private Dictionary<K, Func<IKeyedFactory<K, V>, V>> _map = new Dictionary<K, Func<IKeyedFactory<K, V>, V>>();

        /// <summary>
        ///     某类型对应的工厂对象。
        /// </summary>
        private Func<IKeyedFactory<K, V>, V> this[K inx]
        {
            get
            {
                Func<IKeyedFactory<K, V>, V> call;

                // A missing key leaves call at its default, so the indexer returns null instead of
                // throwing. Find and the chain's fallback both depend on that null.
                lock (this)
                    _map.TryGetValue(inx, out call);

                return call;
            }
        }



        #region ITypedFactory Fields
                
            /// <summary>
            ///     <see cref="ITypedFactory.DataType"/>
            /// </summary>
            public IEnumerable<K> Keys
            {
                get
                {
                    // Returns the dictionary's live key collection rather than a copy, so it
                    // reflects later Add and Remove calls.
                    return _map.Keys;
                }
            }
            
            /// <summary>
            ///     <see cref="ITypedFactory.Find&lt;K&gt;"/>
            /// </summary>
            /// <typeparam name="K"></typeparam>
            /// <returns></returns>
            public Func<IKeyedFactory<K, V>, V> Find(K key)
            {
                return this[key];
            }

        #endregion


        #region ITypedFactory Fields

            /// <summary>
            ///     <see cref="ITypedFactory.Remove&lt;K&gt;()"/>
            /// </summary>
            public void Remove(K key)
            {
                // Removing a key that is not present does nothing, because Dictionary.Remove
                // simply returns false.
                lock (this)
                    _map.Remove(key);
            }

            /// <summary>
            ///     <see cref="ITypedFactory.Add&lt;K&gt;(Func&lt;ITypedFactory, K&gt;)"/>
            /// </summary>
            /// <typeparam name="K"></typeparam>
            /// <param name="func"></param>
            public void Add(K key, Func<IKeyedFactory<K, V>, V> func)
            {
                // Dictionary.Add throws ArgumentException for a key that is already present; use
                // Set to replace an existing delegate.
                lock (this)
                    _map.Add(key, func);
            }
            /// <summary>
            ///     <see cref="ITypedFactory.Set&lt;K&gt;(Func&lt;ITypedFactory, K&gt;)"/>
            /// </summary>
            /// <typeparam name="K"></typeparam>
            /// <param name="func"></param>
            public void Set(K key, Func<IKeyedFactory<K, V>, V> func)
            {
                lock (this)
                    _map[key] = func;                    
            }

            /// <summary>
            /// Returns the delegate for key and asks addCall to register one when the key is
            /// missing. Monitor locks are reentrant, so addCall may call Add or Set on this same
            /// factory from inside the lock. The map is read again afterwards, and the result is
            /// null if addCall registered nothing. Example: with the key absent, addCall runs
            /// f.Add(key, g) and g is returned; a second call finds g and skips addCall.
            /// </summary>
            public Func<IKeyedFactory<K, V>, V> FindOrAdd
            (
                K key, 
                Action<IKeyedFactory<K, V>> addCall
            )
            {
                Func<IKeyedFactory<K, V>, V> func;

                lock (this)
                {
                    if (!_map.TryGetValue(key, out func))
                    {
                        addCall(this);
                        _map.TryGetValue(key, out func);
                    }                    
                }

                return func;
            }
        #endregion
    }

    /// <summary>
    ///     Root类型工厂。
    /// </summary>
    [Serializable]
    public class KeyedFactoryChain<K, V> : KeyedFactory<K, V>, IKeyedFactory<K, V>
    {
        /// <summary>
        /// The factory consulted after this one. Keys and Find read it without a null check, so it
        /// must be assigned before either is used.
        /// </summary>
        public IKeyedFactory<K, V> Next { get; set; }


        #region ITypedFactory Fields
                
            /// <summary>
            ///     <see cref="ITypedFactory.Keys"/>
            /// </summary>
            public IEnumerable<K> Keys
            {
                // The class lists IKeyedFactory<K, V> again, so interface calls map to this Keys
                // and Find. Calls made through a KeyedFactory<K, V> reference still reach the base
                // versions. Add, Set and Remove change only the local map.
                get
                {
                    // Example: local keys {a, b} and Next keys {b, c} give a, b, c, because
                    // Distinct drops the duplicate b.
                    return base.Keys.Concat(this.Next.Keys).Distinct();
                }
            }
            
            /// <summary>
            ///     <see cref="ITypedFactory.Find&lt;K&gt;"/>
            /// </summary>
            /// <typeparam name="K"></typeparam>
            /// <returns></returns>
            public Func<IKeyedFactory<K, V>, V> Find(K key)
            {
                // A local entry shadows an entry with the same key in Next. Next is asked only
                // when the local lookup yields null, which also happens for a key stored locally
                // with a null delegate.
                Func<IKeyedFactory<K, V>, V> func = base.Find(key);

                if (func == null)
                    func = Next.Find(key);

                return func;
            }

        #endregion
    }
}
