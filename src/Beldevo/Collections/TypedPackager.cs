/*
 * Keeps, per requested type, a list of wrapper functions in descending Order and compiles it into
 * one delegate that runs them as a chain ending in a lookup on Inner. Wrap and the Remove methods
 * edit that list under its own lock and recompile into _call, while Find reads _call and falls
 * back to Inner when no chain exists. Add, Set and Remove pass straight to Inner, and because the
 * chain's last step asks Inner at call time, those changes apply without recompiling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Collections
{
	public class TypedPackager : ITypedPackager, ITypedFactory
	{
		private struct Record<V> : IEquatable<Record<V>>
		{
			public Func<ITypedPackager, Func<ITypedPackager, V>, V> Call;
			public int Order;

			public override int GetHashCode()
			{
				return Call.GetHashCode() ^ Order;
			}

			public override bool Equals(object obj)
			{
				return Equals((Record<V>)obj);
			}

			public bool Equals(Record<V> x)
			{
				return (x.Call == this.Call) && (x.Order == this.Order);
			}
		}

		/// <summary>
		/// Each resolution builds a fresh ChainCall with _pos at 0; every wrapper gets _call, bound
		/// to Next, as its continuation, and calling it runs the next wrapper.
		/// </summary>
		private class ChainCall<V>
		{
			private List<Func<ITypedPackager, Func<ITypedPackager, V>, V>> _chain;
			private int _pos;
			private Func<ITypedPackager, V> _call;

			private ChainCall(List<Func<ITypedPackager, Func<ITypedPackager, V>, V>> chain)
			{
				_chain = chain;
				_call = Next;
			}

			private V Next(ITypedPackager factory)
			{
				return _chain[_pos++](factory, _call);
			}

			public static Func<ITypedPackager, V> Create(List<Func<ITypedPackager, Func<ITypedPackager, V>, V>> chain)
			{
				return delegate(ITypedPackager factory)
				{
					ChainCall<V> obj = new ChainCall<V>(chain);
					return obj.Next(factory);
				};
			}
		}

		/// <summary>
		/// Per type, a List&lt;Record&lt;K&gt;&gt; of wrappers; the list object also serves as its
		/// own lock.
		/// </summary>
		private Dictionary<Type, object> _map = new Dictionary<Type, object>();
		private Dictionary<Type, object> _call = new Dictionary<Type, object>();

		public TypedPackager()
			: this(new TypedFactory())
		{
		}

		public TypedPackager(ITypedFactory inner)
		{
			this.Inner = inner;
		}

		public ITypedFactory Inner { get; set; }

		private Func<ITypedPackager, K> Fetch<K>()
		{
			Type key = typeof(K);
			object output;

			lock (this._call)
			{
				_call.TryGetValue(key, out output);
			}
			return (Func<ITypedPackager, K>)output;
		}

		private void SetCall<K>(Type key, List<Record<K>> list)
		{
			// ToList copies the delegates, so later edits to list do not change a chain already
			// built.
			List<Func<ITypedPackager, Func<ITypedPackager, K>, K>> chain = list.Select(o => o.Call).ToList();

			chain.Add((hub, func) =>
			{
				var inner = Inner.Find<K>();
				// With no inner registration the chain ends in default(K).
				if (inner == null) return default(K);

				return inner(hub);
			});
			
			Func<ITypedPackager, K> call = ChainCall<K>.Create(chain);

			lock (this._call)
			{
				this._call[key] = call;
			}
		}
		
		public void Wrap<K>(int order, Func<ITypedPackager, Func<ITypedPackager, K>, K> func)
		{
			Type key = typeof(K);
			List<Record<K>> list;
			object sync;
			Record<K> rec;


			lock (this)
			{
				if (_map.TryGetValue(key, out sync))
				{
					list = (List<Record<K>>)sync;
				}
				else
				{
					list = new List<Record<K>>();
					_map[key] = list;
				}
			}

			rec.Call = func;
			rec.Order = order;

			lock (list)
			{
				// Inserting before the first record with a lower Order keeps the list descending,
				// so higher orders run first and equal orders keep insertion order. E.g. orders
				// [5,3]: adding 4 finds index 1 and gives [5,4,3]; another 5 then lands second,
				// giving [5,5,4,3].
				int index = list.FindIndex(o => o.Order < order);

				if (index < 0)
				{
					list.Add(rec);
				}
				else
				{
					list.Insert(index, rec);
				}
				this.SetCall(key, list);
			}
		}

		public void RemoveWrap<K>(Func<ITypedPackager, Func<ITypedPackager, K>, K> call)
		{
			Type key = typeof(K);
			List<Record<K>> list;
			object sync;
			int index;

			lock (this)
			{
				if (!_map.TryGetValue(key, out sync))
					return;

				list = (List<Record<K>>)sync;
			}

			lock (list)
			{
				// Delegate == compares target and method, so an equal delegate made elsewhere
				// matches; only the first match is removed.
				index = list.FindIndex(o => o.Call == call);
				if (index < 0) return;

				list.RemoveAt(index);

				if (list.Count > 0)
				{
					this.SetCall(key, list);
				}
				else
				{
					lock (this._call)
					{
						_call.Remove(key);
					}
				}
			}
		}

		public void RemoveAfter<K>(Func<ITypedPackager, Func<ITypedPackager, K>, K> call)
		{
			Type key = typeof(K);
			List<Record<K>> list;
			object sync;
			int index, count;
			
			lock (this)
			{
				if (!_map.TryGetValue(key, out sync))
					return;

				list = (List<Record<K>>)sync;
			}

			lock (list)
			{
				index = list.FindIndex(o => o.Call == call);
				if (index < 0) return;

				// The records after index hold lower or equal orders; with 4 records and index 1,
				// count is 2 and indices 2 and 3 are dropped while the match stays.
				count = list.Count - index - 1;

				if(count > 0)
					list.RemoveRange(index + 1, count);

				if (list.Count > 0)
				{
					this.SetCall(key, list);
				}
				else
				{
					lock (this._call)
					{
						_call.Remove(key);
					}
				}
			}
		}

		public void RemoveAll<K>()
		{
			Type key = typeof(K);
			object sync;

			lock (this)
			{
				if (!_map.TryGetValue(key, out sync))
					return;

				_map.Remove(key);

				// Taking the list lock waits out any Wrap or remove in progress on that list.
				lock (sync)
				{
					lock (this._call)
					{
						_call.Remove(key);
					}
				}
			}
		}

		public IEnumerable<Type> Keys
		{
			get
			{
				IEnumerable<Type> keys;
				lock (this)
				{
					keys = this._map.Keys.Concat(this.Inner.Keys).Distinct().ToList();
				}
				return keys;
			}
		}
		
		public Func<ITypedPackager, K> Find<K>()
		{
			Func<ITypedPackager, K> call = this.Fetch<K>();

			if (call == null)
				call = this.Inner.Find<K>();

			return call;
		}

		#region ITypedFactory Members

		public void Remove<K>()
		{
			this.Inner.Remove<K>();
		}

		public void Add<K>(Func<ITypedPackager, K> func)
		{
			this.Inner.Add<K>(func);
		}

		public void Set<K>(Func<ITypedPackager, K> func)
		{
			this.Inner.Set<K>(func);
		}
		#endregion
	}
}
