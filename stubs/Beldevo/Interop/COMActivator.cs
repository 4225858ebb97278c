// Stand-in for Beldevo.Interop's COM activation over the native COM host process (IComHost /
// IComHostRun, reached through COMActivator and IClrHost). Under Mono there is no unmanaged COM
// activation, so a "host" here lives in this process: it creates this assembly's COM-visible
// stand-in engine classes by CLSID, and its CLR host invokes this assembly's own classes.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Beldevo.Interop
{
    /// <summary>A COM host "process" (here: an in-process host that can be told to exit).</summary>
    public class ExeHostClass : InProcHostClass, IComHostRun
    {
        private static int _nextID;
        private readonly uint _id = (uint)System.Threading.Interlocked.Increment(ref _nextID);

        public ExeHostClass(string machine)
        {
            Machine = machine;
        }

        public string Machine { get; private set; }

        public uint HostID
        {
            get { return _id; }
        }

        public int ForceExit(uint exitCode)
        {
            Shutdown();
            return 0;
        }
    }

    /// <summary>The CLR runtime inside a COM host process.</summary>
    public interface IClrHost
    {
        object InvokeStatic(string assemblyName, string typeName, string method, object[] args);
    }

    public class ClrHostClass : IClrHost
    {
        public object InvokeStatic(string assemblyName, string typeName, string method, object[] args)
        {
            // one assembly: the type stands in this one, whatever DLL it once came from
            Type type = typeof(ClrHostClass).Assembly.GetType(typeName, true);
            return type.InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
                null, null, args);
        }
    }

    public static class COMActivator
    {
        public static IComHost CreateExeHost()
        {
            return CreateExeHost(Environment.MachineName);
        }

        public static IComHost CreateExeHost(this string machine)
        {
            return new ExeHostClass(machine);
        }

        public static IComHost CreateInprocHost()
        {
            return new InProcHostClass();
        }

        public static Guid CoClassID(Type type)
        {
            return type.GUID;
        }

        public static T HostCOM<T>(this IComHost host)
        {
            return (T)host.CreateCOM(CoClassID(typeof(T)), 1);
        }

        public static T HostCOM<T>(this IComHost host, string name)
        {
            return (T)HostCOM(host, name, typeof(T));
        }

        public static object HostCOM(this IComHost host, string name, Type type)
        {
            return host.AdoptCOM(name, CoClassID(type), 1);
        }

        public static IClrHost CLRHost(this IComHost host)
        {
            return CLRHost(host, "CLR");
        }

        public static IClrHost CLRHost(IComHost host, string name)
        {
            IClrHost clr = host.Find(name) as IClrHost;
            if (clr == null)
            {
                clr = new ClrHostClass();
                host.Adopt(name, clr);
            }
            return clr;
        }

        public static T Create<T>(this IClrHost host, params object[] args)
        {
            return (T)Activator.CreateInstance(typeof(T), args);
        }

        // the native helper kills a host that hangs past the time given; nothing hangs here
        public static void TimedKill(this IComHost host, int milliseconds)
        {
        }

        public static void TimedNow(this IComHost host)
        {
        }
    }

    /// <summary>A COM host as the resource code holds one.</summary>
    public class COMHost
    {
        public COMHost(IComHost host)
        {
            Host = host;
        }

        public IComHost Host { get; private set; }

        public static void TimedKill(IComHost host, int milliseconds)
        {
            COMActivator.TimedKill(host, milliseconds);
        }

        public static void TimedNow(IComHost host)
        {
            COMActivator.TimedNow(host);
        }

        public object Find(string name)
        {
            return Host.Find(name);
        }

        public object HostCOM(string name, Type type)
        {
            return COMActivator.HostCOM(Host, name, type);
        }

        public void Shutdown()
        {
            Host.Shutdown();
        }
    }
}
