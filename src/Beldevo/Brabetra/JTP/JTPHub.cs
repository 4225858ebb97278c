/*
 * Each hub owns a private keyed service container. AtomicJTP layers builders onto the ConfigJTP
 * factory in a shared container, and each builder configures the hub returned by the factory
 * inside it.
 */
using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.JTP
{
    public sealed class JTPHub
    {
        public JTPHub()
        {
            Services = new KeyedPackager<Type, object>();
        }

        public IKeyedPackager<Type, object> Services
        {
            get;
            private set;
        }
    }

    public static class AtomicJTP
    {
        public delegate object Create();

        public delegate JTPHub ConfigJTP(int jtpType);

        public static void BuildJTP(this IKeyedFactory<Type, object> obj, int order, Action<JTPHub, int> build)
        {
            // The inner factory comes from next(o) and is wrapped, so its hub is built first and
            // this build runs on it afterwards.
            obj.Wrap<ConfigJTP>(order, (o, next) =>
            {
                ConfigJTP next2 = (ConfigJTP)next(o);
                return WrapBuilder(next2, build);
            });
        }

        private static ConfigJTP WrapBuilder(ConfigJTP next, Action<JTPHub, int> build)
        {
            ConfigJTP end = new ConfigJTP((int typeID) =>
                {
                    // For example, with builder A inside builder B, calling the outer delegate for
                    // type 3 makes the inner one create the hub and run A, and then B runs on the
                    // same hub.
                    var hub = next(typeID);
                    build(hub, typeID);
                    return hub;
                });
            return end;
        }
    }
}
