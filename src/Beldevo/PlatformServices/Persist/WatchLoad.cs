/*
 * Static helpers that register or unregister a load watcher with a source. Overloads taking plain
 * objects cast them to ILoadFiring<T> and ILoadNotify<T>, so a wrong type throws
 * InvalidCastException at the cast.
 */
using System;
using System.Runtime.Remoting;

namespace Beldevo.PlatformServices.Persist
{
    public static class WatchLoad<T>
    {
        public static void
        Watch(ILoadFiring<T> src, ILoadNotify<T> watcher)
        {
            src.Register(watcher);
        }

        public static void
        Watch(Object src, ILoadNotify<T> watcher)
        {
            Watch((ILoadFiring<T>)src, watcher);
        }
        public static void
        Watch(Object src, Object watcher)
        {
            Watch((ILoadFiring<T>)src, (ILoadNotify<T>)watcher);
        }

        public static void
        Ignore(ILoadFiring<T> src, ILoadNotify<T> watcher)
        {
            src.Unregister(watcher);
        }

        public static void
        Ignore(Object src, ILoadNotify<T> watcher)
        {
            Ignore((ILoadFiring<T>)src, watcher);
        }

        public static void
        Ignore(Object src, Object watcher)
        {
            Ignore((ILoadFiring<T>)src, (ILoadNotify<T>)watcher);
        }
    }
}
