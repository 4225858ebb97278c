/*
 * Contract for an int-keyed cache of TValue: single-key add, overwrite, remove and lookup, plus
 * counting, copying all values, predicate queries and one-time preloading.
 */
using System;

namespace Brabetra.Cache
{
    public interface IIntKeyCache<TValue> : ICache
    {
        void Add(int key, TValue value);

        void Set(int key, TValue value);
        void Remove(int key);
        TValue Get(int key);
        bool Contains(int key);

        int Count { get; }
        TValue[] Snapshot();

        //满足条件查询
        TValue[] Get(Func<int, TValue, bool> filter);

        //预缓存数据
        bool Initialize(CacheItem<int, TValue>[] items);
    }
}
