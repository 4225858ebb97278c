/*
 * Keeps a persisted list of executions and prunes finished ones on a timer. Activated passes
 * TimedClear to TimerHelper.CallOnce with half an hour, and each TimedClear run passes itself
 * again with two and a half hours. Readers get either a read-only view of the live list or an
 * array copied under the lock.
 */
using System;
using System.Collections.Generic;
using Beldevo.Contexting;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Ghost.Persist;
using Beldevo.Threading;

namespace Beldevo.Workflow.Workspace
{
    [Serializable]
    [PersistAttribute]
    public class ExecList : PersistHost
    {
        private List<Process.IExecution> _list;

        protected override void Activated()
        {
            base.Activated();

            TimerHelper.CallOnce(PlatformHelper.WrapCall(TimedClear), TimeSpan.FromHours(0.5d));
        }

        [WatchUpdate]
        private void TimedClear(object state)
        {
            // clear executions finished more than five days ago
            ClearExpired(DateTime.Now.AddDays(-5d));

            TimerHelper.CallOnce(PlatformHelper.WrapCall(TimedClear), TimeSpan.FromHours(2.5d));
        }

        public IList<Process.IExecution> ReadList
        {
            get { return List.AsReadOnly(); }
        }

        public Process.IExecution[] Snapshot()
        {
            Process.IExecution[] ls = null;

            lock (SyncRoot)
            {
                ls = List.ToArray();
            }

            return ls;
        }

        /// <summary>
        /// Creates the list on first use with double-checked locking on this object. SyncRoot is
        /// the list itself, so reading it also forces creation.
        /// </summary>
        protected List<Process.IExecution> List
        {
            get
            {
                if (_list == null)
                {
                    lock (this)
                        if (_list == null)
                        {
                            _list = new List<Process.IExecution>(80);
                        }
                }

                return _list;
            }
        }

        public object SyncRoot
        {
            get { return List; }
        }

        [Updating]
        public void Add(Process.IExecution item)
        {
            lock (SyncRoot)
            {
                List.Add(item);
            }
        }

        /// <summary>
        /// Removes only the leading run of entries whose FinishTime is not after from, stopping at
        /// the first later one. With from five days back, finish times of seven, six, one and eight
        /// days ago remove the first two and keep the last two. An empty list still reaches Clear
        /// and Update.
        /// </summary>
        [WatchUpdate]
        public void ClearExpired(DateTime from)
        {
            int len;

            lock (SyncRoot)
            {
                for (len = 0; len < this.ReadList.Count; len++)
                {
                    Process.IExecution exn = this.ReadList[len];

                    if (exn.FinishTime() > from)
                    {
                        if (len == 0) return;

                        List.RemoveRange(0, len);

                        Update();

                        return;
                    }
                }

                List.Clear();

                Update();
            }
        }
    }
}
