/*
 * Helpers for calling host-side services through IClrHost and for reading machine-wide settings
 * from the registry, with defaults when the key or value is absent.
 */
using System;
using Microsoft.Win32;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP
{
    public static class HostSvcExtension
    {
        public static object HostSvc(this IClrHost host, string method, params object[] args)
        {
            // Every call goes to the same fixed type, with the method name and arguments passed
            // on; the generic overload casts the result and throws InvalidCastException on a
            // mismatch.
            return host.InvokeStatic("FmpPolicy", "Beldevo.Brabetra.JTP.RipHostSvc", method, args);
        }

        public static T HostSvc<T>(this IClrHost host, string method, params object[] args)
        {
            return (T)host.HostSvc(method, args);
        }
    }

    public static class ServerConfig
    {
        public static T Value<T>(string name)
        {
            return Value<T>(name, default(T));
        }

        public static T Value<T>(string name, T defVal)
        {
            // T must match what the registry stores: a DWORD comes back as int, so Value<int>
            // works but Value<bool> throws InvalidCastException.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Beldevo\\Elecroc"))
            {
                if (key == null)
                    return defVal;
                return (T)key.GetValue(name, defVal);
            }
        }

        public static bool ValueBool(string name)
        {
            return Value<int>(name, 0) != 0;
        }

        /// <summary>
        /// The flag is stored as an integer and any non-zero value is true; the default is
        /// converted first, false to 0 and true to 1.
        /// </summary>
        public static bool ValueBool(string name, bool defVal)
        {
            return Value<int>(name, Convert.ToInt32(defVal)) != 0;
        }
    }
}
