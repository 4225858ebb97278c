/*
 * Caches the results of the IKeyedFactory in Next per key, so after the first successful call a
 * key is answered from the dictionary. The dictionary has no lock, and Make and MakeTry share it,
 * so a value cached by either one is returned by both.
 */
using System.Collections.Generic;


namespace Beldevo.Collections
{
	/// <summary>
	///     键映射的缓存
	/// </summary>
	public class KeyedCache<TKey, TValue>
	{
		public IKeyedFactory<TKey, TValue> Next { get; set; }


		public TValue Make(TKey key)
		{
            TValue value;

            if (_cache.TryGetValue(key, out value))
                return value;

            return _cache[key] = Next.Make(key);
        }
        public TValue MakeTry(TKey key)
        {
            TValue value;

            if (_cache.TryGetValue(key, out value))
                return value;

            return _cache[key] = Next.MakeTry(key);
        }


        private Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();
    }
}
