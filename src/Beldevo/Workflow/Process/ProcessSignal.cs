/*
 * Defines the event-argument types that are broadcast through a host's signal, plus extension
 * methods that route them. The signal is keyed by argument Type, so Connect, Disconnect,
 * RemoveSignal, Fire and FireOnce for a given T all address the slot for typeof(T). Several of
 * these types carry no data and act only as markers that select a slot.
 */
using System;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// Item被激活时广播
    /// </summary>
    [Serializable]
    public class ItemStartedArgs : EventArgs
    {
        public readonly IWorkItem Item;
        public ItemStartedArgs(IWorkItem item) { Item = item; }
    }

    [Serializable]
    public class ItemEnqueuedArgs : EventArgs
    {
        public readonly IWorkItem Item;
        public ItemEnqueuedArgs(IWorkItem item) { Item = item; }
    }

    /// <summary>
    /// 物件产生时广播
    /// </summary>
    [Serializable]
    public class ProducedEventArgs : EventArgs
    {
        public readonly object Output;
        public ProducedEventArgs(object output) { Output = output; }
    }

    /// <summary>
    /// 进程初始化广播
    /// </summary>
    [Serializable]
    public class ProcessInitialArgs : EventArgs { }

    /// <summary>
    /// 进程开始广播
    /// </summary>
    [Serializable]
    public class ProcessStartedArgs : EventArgs { }

    /// <summary>
    /// 进程停止提示广播
    /// </summary>
    [Serializable]
    public class StopProcessingArgs : EventArgs { }

    /// <summary>
    /// 进程已停止广播
    /// </summary>
    [Serializable]
    public class ProcessStoppedArgs : EventArgs { }

    public static class BroadcastHelper
    {
        /// <summary>
        /// Takes a non-generic EventHandler, and T only selects the slot.
        /// </summary>
        public static void Connect<T>(this IProcessHost host, EventHandler handler) where T : EventArgs
        {
            host.Signal.Connect(typeof(T), handler);
        }

        public static void Disconnect<T>(this IProcessHost host, EventHandler handler) where T : EventArgs
        {
            host.Signal.Disconnect(typeof(T), handler);
        }

        public static void RemoveSignal<T>(this IProcessHost host) where T : EventArgs
        {
            host.Signal.Remove(typeof(T));
        }

        /// <summary>
        /// T is the static type of args, so a subclass instance passed as its base type fires on
        /// the base type's slot.
        /// </summary>
        public static void Fire<T>(this IProcessHost host, T args) where T : EventArgs
        {
            host.Signal.Fire(typeof(T), args);
        }

        public static void FireOnce<T>(this IProcessHost host, T args) where T : EventArgs
        {
            host.Signal.FireOnce(typeof(T), args);
        }
    }
}
