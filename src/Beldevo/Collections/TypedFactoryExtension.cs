/*
 * Extension helpers over the typed packager: WrapSingleton installs a wrapper whose result is
 * computed once and then kept, AddSingleton and SetSingleton register a constant value, and Make
 * and MakeTry resolve a type through Find and invoke the found delegate with the packager itself.
 */
using System;

namespace Beldevo.Collections
{
	public static class TypedFactoryExtension
	{
		public static void WrapSingleton<K>(this ITypedPackager hub, int order,
			Func<ITypedPackager, Func<ITypedPackager, K>, K> func)
		{
			hub.Wrap(order, Buffered<K>.Wrap(func));
		}

		public static void WrapSingleton<K>(this ITypedFactory hub, int order,
			Func<ITypedPackager, Func<ITypedPackager, K>, K> func)
		{
			((ITypedPackager)hub).WrapSingleton(order, func);
		}

		public static void AddSingleton<T>(this ITypedFactory obj, T val)
		{
			obj.Add<T>(o => val);
		}

		public static void SetSingleton<T>(this ITypedFactory obj, T val)
		{
			obj.Set<T>(o => val);
		}

		public static T MakeTry<T>(this ITypedPackager obj)
		{
			var func = obj.Find<T>();

			if (func != null)
				return func(obj);

			return default(T);
		}

		public static T Make<T>(this ITypedPackager obj)
		{
			return obj.Find<T>()(obj);
		}

		public static TypedCachedMake CacheMake(this ITypedPackager obj)
		{
			return new TypedCachedMake
			{
				Next = obj,
			};
		}

		private class Buffered<T>
		{
			private Func<ITypedPackager, Func<ITypedPackager, T>, T> _func;
			private T _val;

			private Buffered(Func<ITypedPackager, Func<ITypedPackager, T>, T> func)
			{
				_func = func;
			}

			private void Evalue(ITypedPackager hub, Func<ITypedPackager, T> call)
			{
				_val = _func(hub, call);
				// A null result leaves _func set, so the next call runs the wrapper again; only a
				// non-null value is kept.
				if (_val != null)
					_func = null;
			}

			private T Call(ITypedPackager hub, Func<ITypedPackager, T> call)
			{
				if (_func == null)
					return _val;

				lock (this)
				{
					if (_func == null)
						return _val;

					Evalue(hub, call);
				}

				var h = hub;
				// Once a value is cached, the wrappers after this one in the chain are no longer
				// reached through it, so RemoveAfter drops them; the Call delegate made here
				// equals the stored one because delegate equality compares target and method.
				if (h != null) h.RemoveAfter<T>(Call);

				return _val;
			}

			public static Func<ITypedPackager, Func<ITypedPackager, T>, T> Wrap(Func<ITypedPackager, Func<ITypedPackager, T>, T> func)
			{
				var b = new Buffered<T>(func);
				return b.Call;
			}
		}
	}
}
