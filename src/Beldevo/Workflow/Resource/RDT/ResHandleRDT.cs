/*
 * Manages an RDT COM object that runs in a separate executable host, for an outer IResInstRDT that
 * supplies the module name. DoLoad creates the host and the object, gives the object a temp folder
 * named after this handle's fixed id, and publishes both references only on success. There are two
 * unload paths: DoUnload arms a timed kill and tries a graceful shutdown, while Kill, which runs
 * when the handle goes idle, forces the host to exit at once. Process calls the COM object between
 * LeavePersist and EnterPersist.
 */
using Beldevo.Color;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using System;
using System.IO;
using System.Linq;

namespace Beldevo.Workflow.Resource.RDT
{
    public class ResHandleRDT : ResHandleIdleAware, IImageRDT
    {
        /// <summary>
        /// Fixed for the handle's lifetime, so every load of this handle uses the same temp
        /// subfolder under the RDT's temp path.
        /// </summary>
        readonly Guid InstID = Guid.NewGuid();

        private IComHost _host = null;
        private IRDT128 _rdt = null;

        public T OuterAs<T>()
        {
            // A plain cast: throws InvalidCastException if Outer is not a T.
            return (T)Outer;
        }

        public string ModuleName
        {
            get
            {
                return OuterAs<IResInstRDT>().ModuleName;
            }
        }

        protected override void UnloadOnIdle()
        {
            // Going idle forces the host down rather than taking the graceful DoUnload path.
            Kill();
        }

        public override bool DoLoad()
        {
            lock (this)
            {
                if (IsLoaded)
                {
                    return true;
                }

                IComHost host = null; // A COM local variable that can be released on failure
                IRDT128 rdt;
                try
                {
                    host = COMActivator.CreateExeHost(Host);
                    // The value of ResType is passed to HostCOM, so changing ResType changes what
                    // is requested from the host.
                    rdt = COMActivator.HostCOM<RDT128Class>(host, ResType);
                    string temp = Path.Combine(rdt.TempPath, InstID.ToString());

                    string mod = ModuleName;
                    // A null or empty module name falls back to RDTDLL.dll.
                    if (string.IsNullOrEmpty(mod)) mod = "RDTDLL.dll";
                    rdt.Load(mod, temp);
                }
                catch (Exception)
                {
                    if (host != null) { System.Runtime.InteropServices.Marshal.ReleaseComObject(host); }
                    return false;
                }

                _host = host;
                _rdt = rdt;
                return true;
            }
        }

        public override void DoUnload()
        {
            lock (this)
            {
                // Backup COM variable
                var host = _host;
                var rdt = _rdt;

                // Returns at once when nothing is loaded. Both fields are cleared first so
                // IsLoaded is false even if teardown throws.
                if (rdt == null)
                {
                    return;
                }
                _host = null;
                _rdt = null;

                // Kill the timer to prevent RDT from running longer than its principal
                COMHost.TimedKill(host, 6713);
                try
                {
                    // Ignore any error happens in the comm process
                    try
                    {
                        rdt.Unload();
                        host.Shutdown();
                    }
                    catch (Exception) { }
                }
                finally
                {
                    // Terminate COM host, and forcibly the process if it cannot shut down in time
                    COMHost.TimedNow(host);

                    // Release the RDT object and let the COM host be released in its own ref count.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(rdt)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rdt);
                }
            }
        }

        public override bool IsLoaded
        {
            get
            {
                // Takes no lock. An exception from IsValid counts as not loaded, but unlike the
                // IJP handle, this getter leaves the fields set.
                if (ComFace == null) { return false; }
                try { ComFace.IsValid(); return true; }
                catch { return false; }
            }
        }

        public override string ResType
        {
            get { return typeof(IImageRDT).FullName; }
        }

        // IComHost

        public IComHost ComHost { get { return _host; } }

        // IRDT

        public IRDT128 ComFace { get { return _rdt; } }

        public string TempPath { get { return ComFace.TempPath; } }

        public void Kill()
        {
            lock (this)
            {
                // Backup COM variable
                var host = _host;
                var rdt = _rdt;

                // Returns at once when nothing is loaded. The fields are cleared before the host
                // is forced to exit, and any exception from ForceExit or the releases is swallowed
                // and skips the remaining steps.
                if (rdt == null)
                {
                    return;
                }
                _host = null;
                _rdt = null;

                try
                {
                    // Ignore any 
                    ((IComHostRun)host).ForceExit(0);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(rdt);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(host);
                }
                catch { }
            }
        }

        public int Process(ref RDTItem item)
        {
            object persist = Platform.LeavePersist();
            try
            {
                // EnterPersist runs in finally, so the persist state is restored even if Process
                // throws.
                return _rdt.Process(ref item);
            }
            finally
            {
                Platform.EnterPersist(persist);
            }
        }
    }
}
