/*
 * Creates one shared host resource on first access, using a check, a lock, then a second check. On
 * creation it starts a monitor that runs every two minutes. The monitor reloads the instance when
 * it is not available, then schedules itself again.
 */
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.RIP.Local;
using Beldevo.Threading;
using Beldevo.Workflow.Resource;
using System;

namespace Beldevo.Brabetra.Services
{
    public class HostProvider : IResProvider<IResCOMHost>
    {
        IResShared _res;

        public IResShared Shared
        {
            get
            {
                if (_res != null)
                    return _res;
                lock (this)
                {
                    // The second check stops two threads that passed the unlocked test from both
                    // creating a host.
                    if (_res == null)
                    {
                        _res = new SharedHost();
                        StartMonitor(_res.Resource); //Auto reload cached hosts
                    }
                }
                return _res;
            }
        }

        static void StartMonitor(IResource res)
        {
            TimerHelper.CallOnce(s =>
            {
                // An available instance needs no reload, so the check is only rescheduled.
                if (res.Instance.Available)
                {
                    StartMonitor(res);
                    return;
                }
                var hold = res.Acquire(73000);
                // Raise throws, so a failed acquire skips the reload and ends the monitor for
                // good.
                if (hold == null)
                    Raise();
                try
                {
                    ((IResInst)hold.Instance).Reload();
                }
                finally
                {
                    // If Reload throws, the hold is still released, but the monitor is not
                    // rescheduled.
                    hold.Release();
                }
                StartMonitor(res);
            }, TimeSpan.FromMinutes(2)); //2 minutes
        }

        static void Raise()
        {
            throw new ApplicationException("SharedHost deadlock. Unexpected!");
        }
    }
}
