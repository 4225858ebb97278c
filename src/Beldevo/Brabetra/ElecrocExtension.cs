/*
 * Holds the process-wide extension point: a keyed service container, the plugin loader and a
 * retrying startup pass, plus the event argument types used with it. The static constructor seeds
 * the container with an event hub. LoadPlugins calls a static ExtMain on each marked type, passing
 * the container. Initial then runs the startup calls registered through InitCall and re-runs any
 * that report false in later rounds, until no call asks again.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;

namespace Beldevo.Brabetra
{
    #region Delegates

    /// <summary>
    /// 系统启动事件
    /// </summary>
    [Serializable]
    public class ServerStartupArgs : EventArgs
    {
        public ServerStartupArgs() { }
    }

    /// <summary>
    /// 系统关闭事件
    /// </summary>
    [Serializable]
    public class ServerShutdownArgs : EventArgs
    {
        public ServerShutdownArgs() { }
    }

    /// <summary>
    /// 工序操作事件参数
    /// </summary>
    [Serializable]
    public class OperEventArgs : EventArgs
    {
        /// <summary>
        /// 工序ID
        /// </summary>
        public int ProcID { get; set; }

        /// <summary>
        /// 操作ID
        /// </summary>
        public int OperID { get; set; }

        /// <summary>
        /// 作业ID
        /// </summary>
        public int JobID { get; set; }
    }

    /// <summary>
    /// 工序开始执行参数
    /// </summary>
    [Serializable]
    public class PreOperStartArgs : OperEventArgs { }
    /// <summary>
    /// 工序开始执行参数
    /// </summary>
    [Serializable]
    public class PostOperStartArgs : OperEventArgs { }

    /// <summary>
    /// 工序结束执行参数
    /// </summary>
    [Serializable]
    public class PreOperFinishArgs : OperEventArgs { }
    /// <summary>
    /// 工序结束执行参数
    /// </summary>
    [Serializable]
    public class PostOperFinishArgs : OperEventArgs { }
    #endregion

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public partial class ElecrocExtensionAttribute : Attribute { }

    /// <summary>
    /// 扩展点
    /// </summary>
    public static class ExtPoint
    {
        /// <summary>
        /// This runs once, before the first use of ExtPoint, so Services always starts as a
        /// KeyedPackager with an EventHub registered under IEventHub.
        /// </summary>
        static ExtPoint()
        {
            Services = new KeyedPackager<Type, object>();
            Services.Register<IEventHub>(new EventHub());
        }

        public static IKeyedFactory<Type, object> Services
        {
            get;
            private set;
        }

        /// <summary>
        /// This getter casts the current container; after Override with a factory that is not an
        /// IKeyedPackager, it throws InvalidCastException.
        /// </summary>
        public static IKeyedPackager<Type, object> WrapSvc
        {
            get { return (IKeyedPackager<Type, object>)Services; }
        }

        /// <summary>
        /// Replaces the whole container; registrations made on the previous one, including the
        /// seeded EventHub, are not carried over.
        /// </summary>
        public static void Override(IKeyedFactory<Type, object> hub)
        {
            lock (typeof(ExtPoint))
            {
                Services = hub;
            }
        }

        /// <summary>
        /// 加载插件集合
        /// </summary>
        /// <param name="asm"></param>
        public static void LoadPlugins(Assembly asm)
        {
            // Only types that carry ElecrocExtensionAttribute themselves are picked; the attribute
            // is declared Inherited = false, so subclasses of a marked class are not.
            IEnumerable<Type> cls =
                from t in asm.GetTypes()
                where Attribute.IsDefined(t, typeof(ElecrocExtensionAttribute))
                select t;
            object[] args = new object[] { Services };
            foreach (Type type in cls)
            {
                // Each marked type needs a static ExtMain, public or not, that takes the container
                // as its single argument. If the method is missing or does not match, InvokeMember
                // throws, and the types after it are not loaded.
                type.InvokeMember("ExtMain", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, args);
            }
        }

        public static void Initial()
        {
            ServerInitEventArgs args = new ServerInitEventArgs();
            Services.Blast(args);
            // Trace for a call that returns false first and true second: when the first pass runs
            // it, it subscribes to args.Reinit, so NeedFireAgain is true. FireAgain runs it on
            // fresh args, it returns true and subscribes nothing, and the loop ends.
            while(args.NeedFireAgain())
                args = args.FireAgain(null);
        }

        private static EventHandler<ServerInitEventArgs> WrapInitCall(Func<bool> call)
        {
            // When call returns false, a fresh wrapper subscribes to this round's Reinit, so the
            // call is retried once in each later round until it returns true.
            return (src, args) =>
                {
                    if (call()) return;
                    args.Reinit += WrapInitCall(call);
                };
        }

        /// <summary>
        /// Registers a startup call on the container; the call returns true when it is done and
        /// false to be retried.
        /// </summary>
        public static void InitCall(Func<bool> call)
        {
            Services.Connect(WrapInitCall(call));
        }
    }

    /// <summary>
    /// 服务器初始化
    /// </summary>
    [Serializable]
    public class ServerInitEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers subscribed during one round are collected here for the next round.
        /// </summary>
        public event EventHandler<ServerInitEventArgs> Reinit;

        public bool NeedFireAgain()
        {
            return Reinit != null;
        }

        /// <summary>
        /// The new args exist before Reinit fires, so handlers that fail again subscribe to the new
        /// object, not to this one. Reinit is null when nobody subscribed, so callers check
        /// NeedFireAgain first.
        /// </summary>
        public ServerInitEventArgs FireAgain(object src)
        {
            ServerInitEventArgs args = new ServerInitEventArgs();
            Reinit(src, args);
            return args;
        }
    }

}
