/*
 * Keeps a registry of named cache objects in a Hashtable, reached through the lazily created
 * Current instance or any separately constructed CacheManager. Lookups (Fetch, Constains) run
 * under a ReaderLock and changes (CreateIntKeyCache, Add, Remove) under a WriterLock, all on the
 * one rwLock. Names are unique: registering a name a second time throws from Hashtable.Add.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Beldevo.Brabetra.Threading;

namespace Brabetra.Cache
{
    /// <summary>
    /// 高速缓存管理器，用来管理可用的缓存池
    /// </summary>
    public class CacheManager:ICacheManager
    {
        /// <summary>
        /// 缓存管理器的当前实例
        /// </summary>
        public static ICacheManager Current
        {
            get
            {
                // CompareExchange stores the new instance only if the field is still null, so when
                // two threads race both may build a CacheManager but only the one that was stored
                // is ever returned.
                if (_currentInst == null) Interlocked.CompareExchange(ref _currentInst, new CacheManager(), null);
                return _currentInst;
            }
        }
        private static ICacheManager _currentInst;

        private Hashtable _innerCaches;
        private ReaderWriterLock rwLock = new ReaderWriterLock();

        /// <summary>
        /// 初始化一个新的实例
        /// </summary>
        public CacheManager()
        {
            _innerCaches =new Hashtable(20);
        }
        /// <summary>
        /// 获取指定名称，指定类型的缓存实例对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public T Fetch<T>(string cacheName) where T : ICache
        {
            using (new ReaderLock(rwLock))
            {
                // The cast throws InvalidCastException if the entry registered under this name is
                // not a T; a missing name yields default(T).
                if (_innerCaches.ContainsKey(cacheName)) return (T) _innerCaches[cacheName];
                return default(T);
            }
        }

        /// <summary>
        /// 创建一个新的整型主码缓存
        /// </summary>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public IIntKeyCache<TValue> CreateIntKeyCache<TValue>(string cacheName)
        {
            using (new WriterLock(rwLock))
            {
                IIntKeyCache<TValue> inst = new IntKeyCache<TValue>();
                // A duplicate name makes Add throw ArgumentException, so the freshly built cache
                // is neither registered nor returned.
                _innerCaches.Add(cacheName, inst);
                return inst;
            }
        }

        /// <summary>
        /// 添加一个新的缓存实例
        /// </summary>
        /// <param name="cacheName"></param>
        /// <param name="cache"></param>
        public void Add(string cacheName, object cache)
        {
            using (new WriterLock(rwLock))
            {
                _innerCaches.Add(cacheName, cache);
            }
        }

        /// <summary>
        /// 删除指定名称的缓存实例
        /// </summary>
        /// <param name="cacheName"></param>
        public void Remove(string cacheName)
        {
            using (new WriterLock(rwLock))
            {
                // Removing an unknown name does nothing.
                _innerCaches.Remove(cacheName);
            }
        }

        /// <summary>
        /// 判断是否存在指定名称的缓存实例
        /// </summary>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public bool Constains(string cacheName)
        {
            using (new ReaderLock(rwLock))
            {
                return _innerCaches.ContainsKey(cacheName);
            }
        }
    }
}
