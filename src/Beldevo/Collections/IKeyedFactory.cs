/*
 * Declares factories that map keys to creator functions, each of which receives the factory
 * itself, so a creator can reach other keys while building its value. The packager variant adds
 * per-key wrappers, each placed by an order number and given both the factory and the inner
 * creator to call.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace Beldevo.Collections
{
    // 提供一种创建对象的方法, 单次创建的对象是临时的,不做维护.
    public interface IKeyedFactory<K, V>
    {
        IEnumerable<K> Keys { get; }

        Func<IKeyedFactory<K,V>, V> Find(K key);

        void Remove(K key);
        void Add(K key, Func<IKeyedFactory<K, V>, V> func);

        // 无条件设置或更改关联
        void Set(K key, Func<IKeyedFactory<K, V>, V> func);

        // 返回值中,如果调用了 addCall, 返回了创建器, 则访问器获得的是
        // 创建器刚刚添加的值.
        Func<IKeyedFactory<K, V>, V> FindOrAdd(K key, Action<IKeyedFactory<K, V>> addCall);
    }

    // 提供一种创建对象的方法, 并且应用了拦截器
    public interface IKeyedPackager<K, V> : IKeyedFactory<K,V>
    {
        void Wrap(K key, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func);

        void RemoveWrap(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func);
        void RemoveAfter(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func);
        void RemoveAll(K key);
    }
}
