/*
 * Stores construction functions keyed by their result type and resolves them, optionally through a
 * chain of factories and a per-type result cache. TypedFactory guards its dictionary with a lock
 * on itself. TypedFactoryChain checks its own entries before asking Next. TypedCachedMake asks
 * Next.Make<T> once per type and returns the stored result after that.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text;
namespace Beldevo.Collections
{
	/// <summary>
	/// 工厂的工厂
	/// </summary>
	[Serializable]
	public class TypedFactory : ITypedFactory
	{
        public IEnumerable<Type> Keys
        {
            get { return _map.Keys; }//同样Keys不是一个snap而是一个Live对象
        }

		public Func<ITypedPackager, T> Find<T>()
		{
			Type key = typeof(T);
			object item;
            lock (this)
            {
                _map.TryGetValue(key, out item);
            }
			// A missing type leaves item null, and casting null to the delegate type gives null
			// rather than throwing.
			return (Func<ITypedPackager, T>)item;
		}

		public void Remove<T>()
		{
			Type key = typeof(T);
            lock (this)
            {
                _map.Remove(key);
            }
		}

		public void Add<T>(Func<ITypedPackager, T> func)
		{
            Type key = typeof(T);
            lock (this)
            {
                // Dictionary.Add throws ArgumentException if T is already registered; Set replaces
                // the entry instead.
                _map.Add(key, func);
            }
		}
		public void Set<T>(Func<ITypedPackager, T> func)
		{
			Type key = typeof(T);
            lock (this)
            {
                _map[key] = func;
            }
		}
		private Dictionary<Type, object> _map = new Dictionary<Type, object>();
	}

	/// <summary>
	/// 通过链表构建一个调用的链
	/// </summary>
	[Serializable]
	public class TypedFactoryChain : TypedFactory, ITypedFactory
	{
		public ITypedFactory Next
		{
			get;
			set;
		}

		/// <summary>
		/// These members are declared new and the class lists ITypedFactory again, so calls through
		/// the interface reach them. A variable typed as TypedFactory still gets the base versions.
		/// </summary>
		public new IEnumerable<Type> Keys
		{
			get
			{
                return base.Keys.Concat(Next.Keys).Distinct();
			}
		}

		public new Func<ITypedPackager, T> Find<T>()
		{
			Func<ITypedPackager, T> item = base.Find<T>();
			if (item == null)
			{
				item = Next.Find<T>();
			}
			return item;
		}
	}

	/// <summary>
	/// 包一层，增加一个缓存
    /// 缓存本身是线程不安全的，如果要是线程安全的，要么使用锁，要么使用ConcurrentDictionary
	/// </summary>
	public class TypedCachedMake
	{
		public ITypedPackager Next
		{
			get;
			set;
		}

		private Dictionary<Type, object> _cache = new Dictionary<Type, object>();

		public T Make<T>()
		{
			Type key = typeof(T);
			object item;
			if (_cache.TryGetValue(key, out item))
			{
				return (T)item;
			}
			T t = this.Next.Make<T>();
			// Every result, including null, is stored, so Next.Make<T> runs once per type.
			_cache[key] = t;
			return t;
		}

		public T MakeTry<T>()
		{
			Type key = typeof(T);
			object item;
			if (_cache.TryGetValue(key, out item))
			{
				return (T)item;
			}
			T t = this.Next.Make<T>();
			_cache[key] = t;
			return t;
		}
	}
}
