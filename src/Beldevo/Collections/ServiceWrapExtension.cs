/*
 * Generic helpers for hubs keyed by Type: each turns the type argument T into the key typeof(T)
 * and calls the matching keyed method. Overloads taking an IKeyedFactory first cast it to
 * IKeyedPackager, so the object must implement both interfaces or the cast throws
 * InvalidCastException.
 */
using System;
namespace Beldevo.Collections
{
    public static class ServiceWrapExtension
    {
        public static void Wrap<T>(this IKeyedPackager<Type, object> hub, int order, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func)
        {
            hub.Wrap(typeof(T), order, func);
        }


        /// <summary>
        /// Wrap或者会在Key上创建一座新桥
        /// </summary>
        public static void Wrap<T>(this IKeyedFactory<Type, object> hub, int order, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func)
        {
            Wrap<T>((IKeyedPackager<Type, object>)hub, order, func);
        }

        /// <summary>
        /// 移除包装的服务
        /// </summary>
        public static void RemoveWrap<T>(this IKeyedPackager<Type, object> hub, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func)
        {
            hub.RemoveWrap(typeof(T), func);
        }

        /// <summary>
        /// The handle is converted with 'as', so an object that is not a wrap delegate of exactly
        /// this signature reaches RemoveWrap as null instead of throwing.
        /// </summary>
        public static void RemoveWrap<T>(this IKeyedFactory<Type, object> hub, object handle)
        {
            ((IKeyedPackager<Type, object>)hub).RemoveWrap<T>(handle as Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object>);
        }

        public static void RemoveAll<T>(this IKeyedPackager<Type, object> hub)
        {
            hub.RemoveAll(typeof(T));
        }

        public static void RemoveAfter<T>(this IKeyedPackager<Type, object> hub, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> call)
        {
            hub.RemoveAfter(typeof(T), call);
        }

        /// <summary>
        /// Routes to WrapSingleton rather than Wrap, passing typeof(T), order and func unchanged.
        /// </summary>
        public static void WrapBuffered<T>(this IKeyedFactory<Type, object> hub, int order, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func)
        {
            ((IKeyedPackager<Type, object>)hub).WrapSingleton(typeof(T), order, func);
        }
    }
}
