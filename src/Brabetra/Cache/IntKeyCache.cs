/*
 * Wraps a Dictionary of entries so that every read takes a ReaderLock and every write a WriterLock
 * on rwLock, while Initialize bulk-loads entries once, guarded by bIntializeTag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Beldevo.Brabetra.Threading;

namespace Brabetra.Cache
{
    /// <summary>
    /// 支持并发访问的整型主码缓存
    /// </summary>
    public class IntKeyCache<TValue> : IIntKeyCache<TValue>
    {
        /// <summary>
        /// 初始化一个Int主码缓存
        /// </summary>
        public static IntKeyCache<T> Define<T>(int nInitSize = 20)
        {
            // T is independent of the class's TValue, so IntKeyCache<string>.Define<int>(50)
            // returns an IntKeyCache<int> with initial capacity 50.
            return new IntKeyCache<T>(nInitSize);
        }

        private Dictionary<int, TValue> inMemCache;
        private ReaderWriterLock rwLock = new ReaderWriterLock();
        bool bIntializeTag = false;

        public IntKeyCache()
        {
            inMemCache = new Dictionary<int, TValue>(20);
        }

        public IntKeyCache(int nInitSize)
        {
            inMemCache = new Dictionary<int, TValue>(nInitSize);
        }

        public void Add(int key, TValue value)
        {
            using (new WriterLock(rwLock))
            {
                if (inMemCache.ContainsKey(key))
                {
                    // Removing first lets the following Add replace an existing entry instead of
                    // throwing, with the same result as Set.
                    inMemCache.Remove(key);
                }

                inMemCache.Add(key, value);
            }
        }

        public void Set(int key, TValue value)
        {
            using (new WriterLock(rwLock))
            {
                inMemCache[key] = value;
            }
        }

        public void Remove(int key)
        {
            using (new WriterLock(rwLock))
            {
                if (inMemCache.ContainsKey(key))
                {
                    inMemCache.Remove(key);
                }
            }
        }

        /// <summary>
        /// Get object by key,if not exists ,return default
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue Get(int key)
        {
            using (new ReaderLock(rwLock))
            {
                TValue ret;
                // On a miss TryGetValue leaves ret as default(TValue), so a stored default value
                // looks the same as an absent key; use Contains to tell them apart.
                inMemCache.TryGetValue(key, out ret);
                return ret;
            }
        }

        public bool Contains(int key)
        {
            using (new ReaderLock(rwLock))
            {
                return inMemCache.ContainsKey(key);
            }
        }

        public int Count
        {
            get
            {
                using (new ReaderLock(rwLock))
                {
                    return inMemCache.Count;
                }
            }
        }

        public TValue[] Snapshot()
        {
            using (new ReaderLock(rwLock))
            {
                // Sizing and copying under the same read lock keeps the array length matched to
                // the entries copied.
                TValue[] ret = new TValue[inMemCache.Count];
                inMemCache.Values.CopyTo(ret, 0);
                return ret;
            }
        }

        public TValue[] Get(Func<int, TValue, bool> filter)
        {
            using (new ReaderLock(rwLock))
            {
                // ToArray runs the deferred query while the read lock is still held; the filter is
                // called once per entry inside that lock.
                TValue[] ret =
                    inMemCache.Where(o => filter(o.Key, o.Value))
                        .Select(o => o.Value)
                        .ToArray();
                return ret;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool Initialize(CacheItem<int, TValue>[] items)
        {
            // Null or empty input returns false without setting the flag, so a later call with
            // items can still load.
            if (bIntializeTag || items == null || items.Length == 0)
            {
                return false;
            }

            using (new WriterLock(rwLock))
            {
                // Checked again under the write lock because another thread may have finished
                // loading after the unlocked check.
                if (bIntializeTag)
                {
                    return false;
                }

                foreach (CacheItem<int, TValue> item in items)
                {
                    // A duplicate key, within items or already present from Add or Set, throws
                    // ArgumentException, leaving earlier items loaded and the flag false; loading
                    // keys 1 and 2 returns true, after which every call returns false.
                    inMemCache.Add(item.Key, item.Value);
                }

                bIntializeTag = true;
                return bIntializeTag;
            }
        }
    }
}
