/*
 * Builds a TraceSource from per-name values under a local machine registry key. name.Default and
 * name.EventLog are integer flags, and name.Level is the switch level, which defaults to Error.
 * Null is returned when both flags are 0 or when the key is missing.
 */
using System.Diagnostics;
using Microsoft.Win32;

namespace Beldevo.Brabetra.JTP
{
    public static class TraceLoader
    {
        private static string NameDefault (string name)
        {
            return name + ".Default";
        }

        private static string NameEventLog(string name)
        {
            return name + ".EventLog";
        }

        private static string NameLevel(string name)
        {
            return name + ".Level";
        }

        public static TraceSource Load(RegistryKey key, string name, string logName)
        {
            var usedef = (int) key.GetValue(NameDefault(name), 0);
            var usedwlg = (int) key.GetValue(NameEventLog(name), 0);
            if (usedef + usedwlg == 0)
                return null;
            var level = (string) key.GetValue(NameLevel(name), "Error");
            var trace = new TraceSource(name) {Switch = new SourceSwitch(name, level)};
            // The Default listener stays only when name.Default is nonzero.
            if (usedef==0)
                trace.Listeners.Remove("Default");
                
            // Only the value 1 adds the event log listener, first registering the source under
            // logName if it doesn't exist; EventLog 2 with Default 0 yields a source with neither
            // listener.
            if (usedwlg == 1)
            {
                if (!EventLog.SourceExists(name))
                    EventLog.CreateEventSource(name, logName);
                trace.Listeners.Add(new EventLogTraceListener(name));
            }
            return trace;
        }

        public static TraceSource Load(RegistryKey key, string name)
        {
            return Load(key, name, null);
        }

        public static RegistryKey TraceKey()
        {
            return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc\Trace");
        }

        public static TraceSource LoadTrace(string name, string logName)
        {
            var key = TraceKey();
            if (key==null)
                return null;
            return Load(key, name, logName);
        }

        public static TraceSource LoadTrace(string name)
        {
            return LoadTrace(name, null);
        }
    }
}
