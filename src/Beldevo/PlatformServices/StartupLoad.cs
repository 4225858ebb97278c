/*
 * Static entry point for startup work, with two separate routes. The OnStartup event and
 * Fire(StartupEventArgs) go through PlatformEvent, keyed by StartupEventArgs. Register, Unregister
 * and Fire() forward to the IStartupLoad taken from the platform host.
 */
using System;

namespace Beldevo.PlatformServices
{
    public sealed class StartupLoad
    {
        public static event EventHandler OnStartup
        {
            add { PlatformEvent.Events.Connect(typeof(StartupEventArgs), value); }
            remove { PlatformEvent.Events.Disconnect(typeof(StartupEventArgs), value); }
        }

        public static void Fire(StartupEventArgs e)
        {
            PlatformEvent.Convey(e);
        }

        public static void Register(object obj)
        {
            Instance.Register(obj);
        }

        public static void Unregister(object obj)
        {
            Instance.Unregister(obj);
        }

        public static void Fire()
        {
            Instance.Fire();
        }

        internal static IStartupLoad Instance
        {
            // This is an explicit cast, so it throws InvalidCastException when
            // Platform.Host.Persistent does not implement IStartupLoad.
            get { return (IStartupLoad)Platform.Host.Persistent; }
        }
    }
}
