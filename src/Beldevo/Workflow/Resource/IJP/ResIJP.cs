/*
 * Serializable resource that hosts the print-manager COM object itself, combining loading,
 * unloading and idle tracking in one class. The COM references and the IdleAware are not
 * serialized, so a deserialized instance starts unloaded. CreateImp must run before Load, Unload
 * or Available because it creates the IdleAware those members use. The idle callback unloads the
 * COM object and the busy callback loads it again.
 */
using Beldevo.Color.IJP;
using Beldevo.Contexting;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using System;

namespace Beldevo.Workflow.Resource.IJP
{
    [Serializable]
    [PersistAttribute]
    public class ResIJP : BaseResInst2, IProofIJP
    {
        [NonSerialized]
        private IComHost _host = null;

        [NonSerialized]
        private IPrintMan _print = null;

        public override string ResType
        {
            get
            {
                return typeof(IPrintMan).Name;
            }
        }

        public bool IsLoaded
        {
            get
            {
                lock (this)
                {
                    try
                    {
                        // A null print object means not loaded. A failed Probe clears both fields
                        // without releasing them, so the next load builds a new host.
                        if (_print == null) return false;
                        _host.Probe();
                        return true;
                    }
                    catch
                    {
                        _host = null;
                        _print = null;
                    }
                }

                return false;
            }
        }

        private bool DoLoad()
        {
            // Checked once without the lock for a quick return, then again inside it, because
            // another thread may finish loading in between.
            if (IsLoaded)
            {
                return true;
            }
            lock (this)
            {
                if (IsLoaded)
                {
                    return true;
                }


                IComHost host = null;
                IPrintMan print;
                try
                {
                    host = COMActivator.CreateExeHost(Host);
                    print = COMActivator.HostCOM<PrintManClass>(host, typeof(IPrintMan).FullName);
                    string mod = ModuleName;
                    // A null or empty module name falls back to PrintManager.dll.
                    if (string.IsNullOrEmpty(mod)) mod = "PrintManager.dll";
                    print.Load(mod);
                }
                catch (Exception)
                {
                    // On failure the host is released and the fields stay null.
                    if (host != null) { System.Runtime.InteropServices.Marshal.ReleaseComObject(host); }
                    return false;
                }
                _host = host;
                _print = print;
                return true;
            }
        }

        private void DoUnload()
        {
            lock (this)
            {
                // Backup COM variable
                var host = _host;
                var print = _print;

                // Returns at once when nothing is loaded. Both fields are cleared before teardown
                // so IsLoaded is false even if the steps below fail.
                if (print == null)
                {
                    return;
                }
                _host = null;
                _print = null;

                // Kill the timer to prevent the print manager from running longer than its principal
                COMHost.TimedKill(host, 3713);
                try
                {
                    // Ignore any error happens in the comm process
                    try
                    {
                        print.Unload();
                        host.Shutdown();
                    }
                    catch (Exception) { }
                }
                finally
                {
                    // Terminate COM host, and forcibly the process if it cannot shut down in time
                    COMHost.TimedNow(host);

                    // Release the print manager object and let the COM host be released in its own ref count.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(print);
                }
            }
        }

        [NonSerialized]
        IdleAware Idle;

        public override bool Available
        {
            get
            {
                // Counts as available while idle even when unloaded, since the BusyCall set in
                // CreateImp loads it again.
                return Idle.IsIdle || IsLoaded;
            }
        }

        public override bool Load()
        {
            // Idle tracking is attached only after a successful load; a failed load leaves it
            // detached.
            if (DoLoad())
            {
                Idle.Attach((IResource2)Resource);
                return true;
            }

            return false;
        }

        public override void Unload()
        {
            // The COM object is unloaded before idle tracking is detached.
            DoUnload();
            Idle.Detach((IResource2)Resource);
        }

        protected override IResource CreateImp()
        {
            // Built here, not in a field initializer, so Idle exists only after CreateImp runs.
            // IdleTime is 20 seconds; IdleCall unloads the COM object and BusyCall loads it again.
            Idle = new IdleAware
            {
                IdleTime = TimeSpan.FromSeconds(20),
                IdleCall = res =>
                {
                    DoUnload();
                },
                BusyCall = res =>
                {
                    DoLoad();
                }
            };
            return new ResHoldSync(this);
        }

        // IComHost

        public IComHost ComHost
        {
            get { return _host; }
        }

        // IPrintMan

        public IPrintMan ComFace
        {
            get { return _print; }
        }

        /// <summary>
        /// IJP模块的名称，需要结尾为.dll
        /// </summary>
        public string ModuleName
        {
            get;
            set;
        }

        public void Print(ref PrintItem item)
        {
            object persist = Platform.LeavePersist();
            
            try
            {
            }
            finally
            {
                Platform.EnterPersist(persist);
            }
        }
    }
}
