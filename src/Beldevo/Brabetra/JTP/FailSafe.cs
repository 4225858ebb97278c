/*
 * Plugin that periodically walks every resource instance in the host's cluster and reloads any
 * whose resource reports itself unavailable. Initiate stores the host and arms a one-shot timer,
 * and each tick re-arms the next one. Shutdown nulls the timer under the same lock that
 * ScheduleNext takes, so no further tick gets scheduled after it. A check runs only after an
 * activity hold is obtained, and that hold is released in finally.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Threading;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class FailSafe : IPlugin, IPluginInit
    {
        /// <summary>
        /// Delay between checks, 60 * 1000, passed to TimerHelper.CallOnce.
        /// </summary>
        public const int Period = 60 * 1000;

        // Available in Initiate()
        private IProcessHost _site;

        [NonSerialized]
        private IDisposable _timer;

        void FailCheck(object state)
        {
            if (_site.Activity.HoldActive())
            {
                try
                {
                    FailCheck();
                }
                finally
                {
                    ScheduleNext();
                    _site.Activity.ReleaseHold();
                }
            }
        }

        void ScheduleNext()
        {
            lock (this)
            {
                if (_timer == null)
                    return;
                _timer = TimerHelper.CallOnce(Platform.WrapCall(FailCheck), Period);
            }
        }

        void FailCheck()
        {
            var cluster = _site.Request<IResCluster>();
            ICollection coll = cluster.Items;
            IResInst[] allinst;
            // Copies the cluster items into an array under SyncRoot, so reloading happens without
            // keeping the collection locked.
            lock (coll.SyncRoot)
            {
                allinst = new IResInst[coll.Count];
                coll.CopyTo(allinst, 0);
            }
            foreach (var inst in allinst)
            {
                IResource res = inst.Resource;
                if (!res.Instance.Available)
                    Reload(inst, res);
            }
        }

        /// <summary>
        /// Checks availability again after acquiring the resource hold, because another path may
        /// have restored the resource meanwhile; the hold is released even if reloading throws.
        /// </summary>
        private bool Reload(IResInst e, IResource res)
        {
            IResHold hold = res.Acquire();
            try
            {
                if (res.Instance.Available)
                    return true;
                return Reload(e);
            }
            finally
            {
                hold.Release();
            }
        }

        public static bool Reload(IResInst inst)
        {
            inst.Unload();
            return inst.Load();
        }

        #region IPlugin Members

        public void Initiate(IProcessHost host)
        {
            _site = host;
            _timer = TimerHelper.CallOnce(Platform.WrapCall(FailCheck), Period);
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Shutdown(IProcessHost host)
        {
            lock (this)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion


    }
}
