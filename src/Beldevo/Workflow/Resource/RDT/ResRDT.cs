/*
 * Serializable RDT resource that owns its COM host and RDT object directly, without idle handling.
 * Load creates the host, loads the module into a fresh temp subfolder, and stores both references.
 * Unload clears them, arms a timed kill and attempts a graceful shutdown, while Kill forces the
 * host to exit. Available doubles as the loaded test. The COM fields are not serialized, so a
 * deserialized instance is unavailable until Load runs.
 */
using Beldevo.Color;
using Beldevo.Contexting;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using System;
using System.IO;
using System.Linq;

namespace Beldevo.Workflow.Resource.RDT
{
    [Serializable]
    [PersistAttribute]
    public class ResRDT : BaseResInst2, IImageRDT, IResInstRDT
    {
        [NonSerialized]
        private IComHost _host = null;
        [NonSerialized]
        private IRDT128 _rdt = null;

        public override string ResType
        {
            get { return typeof(IRDT128).Name; }
        }

        protected override IResource CreateImp()
        {
            return new ResHoldSync(this);
        }

        public override bool Load()
        {
            // Checked outside the lock and again inside it, so concurrent callers load only once.
            if (Available) { return true; }
            lock (this)
            {
                if (Available) { return true; }

                IComHost host = null; // A COM local variable that can be released on failure
                IRDT128 rdt;
                try
                {
                    host = COMActivator.CreateExeHost(Host);
                    rdt = COMActivator.HostCOM<RDT128Class>(host, ResType);
                    // A new GUID on each load gives every load its own temp subfolder under the
                    // RDT's temp path.
                    string temp = Path.Combine(rdt.TempPath, Guid.NewGuid().ToString());

                    string mod = ModuleName;
                    // A null or empty module name falls back to RDTDLL.dll.
                    if (string.IsNullOrEmpty(mod)) mod = "RDTDLL.dll";
                    rdt.Load(mod, temp);
                }
                catch (Exception)
                {
                    // On failure the host is released and the fields stay null, so Available
                    // remains false.
                    if (host != null) { System.Runtime.InteropServices.Marshal.ReleaseComObject(host); }
                    return false;
                }

                _host = host;
                _rdt = rdt;
                return true;
            }
        }

        public override void Unload()
        {
            lock (this)
            {
                // Backup COM variable
                var host = _host;
                var rdt = _rdt;

                // Returns at once when nothing is loaded. Both fields are cleared before teardown
                // so Available is false even if teardown throws.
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
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(rdt);
                }
            }
        }

        public override bool Available
        {
            get
            {
                if (ComFace == null) { return false; }
                // Any exception from IsValid makes the resource unavailable; this getter does not
                // clear the fields.
                try { ComFace.IsValid(); return true; }
                catch { return false; }
            }
        }

        // RDT模块的名称，

        private string _moduleName;

        /// <summary>
        /// The setter carries UpdatingAttribute and stores the value as given; a null or empty
        /// value later makes Load use RDTDLL.dll.
        /// </summary>
        public string ModuleName { get { return _moduleName; } [UpdatingAttribute] set { _moduleName = (value); } }

        // IComHost

        public IComHost ComHost { get { return _host; } }

        // IRDT128

        public IRDT128 ComFace { get { return _rdt; } }

        public string TempPath { get { return ComFace.TempPath; } }

        public void Kill()
        {
            lock (this)
            {
                // Backup COM variable
                var host = _host;
                var rdt = _rdt;

                // Returns at once when nothing is loaded. The fields are cleared before the forced
                // exit, and any exception from ForceExit or the releases is swallowed and skips
                // the remaining steps.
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
