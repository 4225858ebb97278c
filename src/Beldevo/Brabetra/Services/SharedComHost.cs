/*
 * Holds a single hold on the shared COM host, taken on first access to Host. Release or Dispose
 * gives the hold back and clears it, so the next access to Host acquires again.
 */
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using System;

namespace Beldevo.Brabetra.Services
{
    public class SharedComHost : ISharedComHost, IDisposable
    {
        IResHold _hold;
        IResCOMHost _res;

        void Acquire()
        {
            var res = Extension.ResProvider<IResCOMHost>(ExtPoint.Services).Shared;
            // WaitFor runs outside the lock, so racing callers may each get a hold. Only the first
            // is kept.
            var hold = res.WaitFor();
            lock (this)
            {
                if (_hold != null)
                {
                    hold.Release(); //Single thread will take action
                    return;
                }
                _hold = hold;
                _res = (IResCOMHost)hold.Instance;
            }
        }

        public IComHost Host
        {
            get
            {
                if (_res == null)
                {
                    Acquire();
                }
                return _res.COMHost;
            }
        }

        public void Release()
        {
            lock (this)
            {
                // The null check lets Release and Dispose be called repeatedly.
                if (_hold != null)
                {
                    _hold.Release();
                    _hold = null;
                    _res = null;
                }
            }
        }

        public void Dispose()
        {
            Release();
        }
    }
}
