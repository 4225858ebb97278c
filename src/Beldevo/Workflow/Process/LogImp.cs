/*
 * Records execution log entries. LogEntry bundles a category, type, message and data with the
 * local time of creation, and ExecLog appends entries to a list while holding a lock on that same
 * list.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public struct LogEntry
    {
        public int Category;

        public LogType Type;

        public string Message;

        public object[] Data;

        public DateTime Time;

        public static LogEntry Log(int category, LogType type, string message, params object[] data)
        {
            LogEntry le;

            le.Time = DateTime.Now;

            le.Category = category;

            le.Type = type;

            le.Message = message;

            le.Data = data;

            return le;
        }
    }

    [Serializable]
    [PersistAttribute, MasterInterface(typeof(IExecLog))]
    public class ExecLog : Ghost.Platformed , IExecLog
    {
        public object SyncRoot
        {
            get { return _list; }
        }

        /// <summary>
        /// A read-only view over the live list, not a copy; enumerate it while holding SyncRoot if
        /// writers may be active.
        /// </summary>
        public IList<LogEntry> Entries
        {
            get { return _list.AsReadOnly(); }
        }

        [Updating]
        public void WriteLog(LogEntry entry)
        {
            lock (SyncRoot)
            {
                _list.Add(entry);
            }
        }

        private List<LogEntry> _list = new List<LogEntry>(8);
    }
}
