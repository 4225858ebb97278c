/*
 * Adapts another keyed packager. Registration, removal and wrapping calls all go straight to Next,
 * while listing keys and finding a key can be replaced by the KeysCall and FindCall delegates.
 * Next must be set before any forwarding member is used.
 */
using System;
using System.Collections.Generic;
namespace Beldevo.Collections
{
	/// <summary>
	/// 在线程安全集合KeyHub的基础上增加自动载入器
	/// </summary>
	public class KeyedDelegate<K,V> : IKeyedPackager<K,V>, IKeyedFactory<K,V>
	{
		public IKeyedPackager<K, V> Next
		{ 
			get;
			set;
		}


		public Func<IEnumerable<K>> KeysCall
		{
			get;
			set;
		}

		public Func<IKeyedPackager<K, V>, K, Func<IKeyedFactory<K,V>, V>> FindCall
		{
			get;
			set;
		}


		public void Wrap(K key, int order, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
		{
			Next.Wrap(key,order,func);
		}

		public void RemoveWrap(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
		{
			Next.RemoveWrap(key,func);
		}

		public void RemoveAfter(K key, Func<IKeyedFactory<K, V>, Func<IKeyedFactory<K, V>, V>, V> func)
		{
			Next.RemoveAfter(key,func);
		}

		public void RemoveAll(K key)
		{
			Next.RemoveAll(key);
		}

		public IEnumerable<K> Keys
		{
			get
			{ 
                // With no KeysCall the key list comes from Next unchanged.
                if(KeysCall == null)
                    return Next.Keys;

				return KeysCall();
			}
		}

		public Func<IKeyedFactory<K,V>, V> Find(K key)
		{
			// Lookup is handed entirely to FindCall, which receives Next so it can use or decorate
			// it. Unlike Keys there is no null check here, so FindCall must be assigned before
			// Find is called.
			return FindCall(Next, key);
		}

		public void Remove(K key)
		{
			Next.Remove(key);
		}

		public void Add(K key, Func<IKeyedFactory<K, V>, V> func)
		{ 
			Next.Add(key, func);
		}

		public void Set(K key, Func<IKeyedFactory<K, V>, V> func)
		{ 
			Next.Set(key, func);
		}

        #region IKeyedPackager<K,V> 成员
        public Func<IKeyedFactory<K,V>, V> FindOrAdd(K key, Action<IKeyedFactory<K, V>> addCall)
        {
            return Next.FindOrAdd(key,addCall);
        }
        #endregion
    }
}
