using System;

namespace Beldevo.Collections
{
    /// <summary>
    /// hub.Wrap 的其它写法: 不给次序(ServiceWrapPosition.Middle), 次序在后
    /// </summary>
    public static class ServiceWrapOrderExtension
    {
        public static void Wrap<T>(this IKeyedFactory<Type, object> hub, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func)
        {
            hub.Wrap<T>(ServiceWrapPosition.Middle, func);
        }

        public static void Wrap<T>(this IKeyedFactory<Type, object> hub, Func<IKeyedFactory<Type, object>, Func<IKeyedFactory<Type, object>, object>, object> func, int order)
        {
            hub.Wrap<T>(order, func);
        }
    }
}
