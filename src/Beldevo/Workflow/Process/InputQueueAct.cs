/*
 * Factory methods that wrap an IInputQueue core in a persisting proxy: the core goes inside
 * InputQueue_miniP, then InputQueue_persist, and ProxyInit ties the proxy to it. Activate(Stream,
 * IFormatter) rebuilds a proxy from a stream and passes no core.
 */
namespace Beldevo.Workflow.Process
{
    using Beldevo.Ghost;
    using Beldevo.Ghost.Persist;
    using Beldevo.PlatformServices.Persist;
    using Beldevo.Workflow.Process.Cloaks;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.Serialization;

    [DebuggerStepThrough]
    public class InputQueueAct
    {
        public static IInputQueue Wrapping(IInputQueue ghost)
        {
            IInputQueue copy = new InputQueue_persist(new InputQueue_miniP(ghost));
            ProxyInit.Init(ghost, (IProxy)copy);
            return copy;
        }

        public static IInputQueue WrapSave(IInputQueue ghost)
        {
            IInputQueue copy = new InputQueue_persist(new InputQueue_miniP(ghost));
            ProxyInit.Init(ghost, (IProxy)copy);
            ((PersistCloak)((IPersistable)copy).Persist).Update();
            return copy;
        }

        public static IInputQueue Activate(Stream s, IFormatter f)
        {
            IInputQueue copy = new InputQueue_persist(s, f);
            ProxyInit.Init(null, (IProxy)copy);
            return copy;
        }

        public static IInputQueue Activate(TimeSpan cleanupInterval, TimeSpan expire)
        {
            IInputQueue core = new InputQueue(cleanupInterval, expire);
            return WrapSave(core);
        }

        public static IInputQueue Activate()
        {
            IInputQueue core = new InputQueue();
            return Wrapping(core);
        }
    }
}
