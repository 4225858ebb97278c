using System;

namespace Beldevo.Collections
{
    public static class AtomicOPExtension
    {
        /// <summary>
        /// T 类原子操作的服务表, 第一次用时建立(如同 Events())
        /// </summary>
        public static IAtomicOP<T> Atomic<T>(this IKeyedFactory<Type, object> hub)
        {
            return hub.FindOrAdd<IAtomicOP<T>>(o =>
            {
                o.Register<IAtomicOP<T>>(new AtomicOP<T>());
            });
        }

        public static D Atomic<T, D>(this IKeyedFactory<Type, object> hub)
        {
            return hub.Atomic<T>().Find<D>();
        }
    }
}
