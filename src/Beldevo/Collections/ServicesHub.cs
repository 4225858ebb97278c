/*
 * Extension methods that treat an IKeyedFactory<Type, object> as a service registry keyed by the
 * type argument T. Register, Override, Remove and the lookups forward to the factory with
 * typeof(T), and Find and Make cast the produced object back to T. Events creates one EventHub on
 * first use and stores it under IEventHub. The Connect, Disconnect, Fire and Blast helpers route
 * through it, so every caller sharing the factory shares one hub.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Collections
{
    public static class ServiceHubExtension
    {
        public static bool IsDefined<T>(this IKeyedFactory<Type, object> obj)
            where T : class
        {
            return Find<T>(obj) != null;
        }

        public static void Register<T>(this IKeyedFactory<Type, object> obj, T svc)
        {
            // The key is typeof(T), the compile-time type, not svc.GetType(). A subclass
            // registered through a base-typed variable is filed under the base type.
            obj.AddSingleton(typeof(T), svc);
        }

        public static void Override<T>(this IKeyedFactory<Type, object> obj, T svc)
        {
            obj.SetSingleton(typeof(T), svc);
        }

        public static T Find<T>(this IKeyedFactory<Type, object> obj)
        {
            return (T)obj.MakeTry(typeof(T));
        }

        public static T FindOrAdd<T>(this IKeyedFactory<Type, object> obj, Action<IKeyedFactory<Type, object>> addCall)
        {
            Func<IKeyedFactory<Type, object>, object> call = Factory<T>(obj, addCall);

            if (call == null)
            {
                // When no factory exists even after addCall, the result is default(T), which is
                // null for reference types.
                return default(T);
            }

            return (T)call(obj);
        }

        public static T Make<T>(this IKeyedFactory<Type, object> obj)
        {
            return (T)obj.Make(typeof(T));
        }

        public static T MakeOrAdd<T>(this IKeyedFactory<Type, object> obj, Action<IKeyedFactory<Type, object>> addCall)
        {
            // Unlike FindOrAdd, there is no null check here. If addCall registers nothing,
            // invoking the null call throws NullReferenceException.
            Func<IKeyedFactory<Type, object>, object> call = Factory<T>(obj, addCall);

            return (T)call(obj);
        }

        public static void Remove<T>(this IKeyedFactory<Type, object> obj)
        {
            obj.Remove(typeof(T));
        }

        public static void Register<T>(this IKeyedFactory<Type, object> obj, Func<IKeyedFactory<Type, object>, object> call)
        {
            obj.Add(typeof(T), call);
        }

        public static void Override<T>(this IKeyedFactory<Type, object> obj, Func<IKeyedFactory<Type, object>, object> call)
        {
            obj.Set(typeof(T), call);
        }

        public static Func<IKeyedFactory<Type, object>, object> Factory<T>(this IKeyedFactory<Type, object> obj)
        {
            return obj.Find(typeof(T));
        }

        public static Func<IKeyedFactory<Type, object>, object> Factory<T>(this IKeyedFactory<Type, object> obj, Action<IKeyedFactory<Type, object>> addCall)
        {
            return obj.FindOrAdd(typeof(T), addCall);
        }

        public static IEventHub Events(this IKeyedFactory<Type, object> obj)
        {
            return obj.FindOrAdd<IEventHub>(hub =>
            {
                // The cast makes Register key the hub under typeof(IEventHub), the same key
                // FindOrAdd<IEventHub> looks up. Without it, the hub would be filed under EventHub
                // and not found by that lookup.
                hub.Register((IEventHub)new EventHub());
            });
        }
        public static bool Exist<T>(this IEventHub obj)
            where T : EventArgs
        {
            // True while at least one handler is connected for T, since the hub removes an entry
            // once its last handler is disconnected.
            return obj.Find<T>() != null;
        }

        public static void Connect<T>(this IKeyedFactory<Type, object> obj, EventHandler<T> handler)
            where T : EventArgs
        {
            obj.Events().Connect<T>(handler);
        }

        public static void Disconnect<T>(this IKeyedFactory<Type, object> obj, EventHandler<T> handler)
            where T : EventArgs
        {
            obj.Events().Disconnect<T>(handler);
        }


        public static void Fire<T>(this IKeyedFactory<Type, object> obj, object src, T args)
            where T : EventArgs
        {
            obj.Events().Fire(src, args);
        }

        public static void Fire<T>(this IKeyedFactory<Type, object> obj, T args)
            where T : EventArgs
        {
            // The factory itself is passed as the event source.
            obj.Fire(obj, args);
        }

        public static void Fire<T>(this IKeyedFactory<Type, object> obj)
            where T : EventArgs
        {
            // default(T) is null for any EventArgs type, so handlers reached through this overload
            // receive null args.
            obj.Fire(obj, default(T));
        }

        public static void Blast<T>(this IKeyedFactory<Type, object> obj, object src, T args)
            where T : EventArgs
        {
            obj.Events().Blast(src, args);
        }

        public static void Blast<T>(this IKeyedFactory<Type, object> obj, T args)
            where T : EventArgs
        {
            obj.Blast(obj, args);
        }
    }
}
