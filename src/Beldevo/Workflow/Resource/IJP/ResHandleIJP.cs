/*
 * Manages a print-manager COM object that runs in a separate executable host, on behalf of an
 * outer IResInstIJP that holds the module name. DoLoad creates the host, loads the module, and
 * publishes ComHost and ComFace only after every step succeeds. DoUnload clears both properties
 * first, arms a timed kill, then tries a graceful unload and shutdown. IsLoaded probes the host
 * and forgets both references when the probe fails. ResIJPMean builds the handle with itself as
 * Outer and wraps it in a ResHoldSync.
 */
using Beldevo.Color.IJP;
using Beldevo.Interop;
using System;
using System.Linq;

namespace Beldevo.Workflow.Resource.IJP
{
    public class ResHandleIJP : ResHandleIdleAware, IProofIJP
    {
        public override bool DoLoad()
        {
            lock (this)
            {
                // IsLoaded takes the same lock, which does not deadlock because C# locks are
                // re-entrant on one thread.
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
                    // On failure the host is released, false is returned, and both properties keep
                    // their null values, so the next call starts from scratch.
                    if (host != null) { System.Runtime.InteropServices.Marshal.ReleaseComObject(host); }
                    return false;
                }
                ComHost = host;
                ComFace = print;
                return true;
            }
        }

        public override void DoUnload()
        {
            lock (this)
            {
                // Backup COM variable
                var host = ComHost;
                var print = ComFace;

                // Returns at once when nothing is loaded. Both properties are cleared before
                // teardown so IsLoaded reports false even if the steps below throw.
                if (print == null)
                {
                    return;
                }
                ComHost = null;
                ComFace = null;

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
                    if (System.Runtime.InteropServices.Marshal.IsComObject(print)) System.Runtime.InteropServices.Marshal.ReleaseComObject(print);
                }
            }
        }

        public override bool IsLoaded
        {
            get
            {
                lock (this)
                {
                    try
                    {
                        // A null ComFace means not loaded; otherwise Probe must reach the host for
                        // the handle to count as loaded.
                        if (ComFace == null) return false;
                        ComHost.Probe();
                        return true;
                    }
                    catch
                    {
                        // A failed probe drops both references without releasing them, so the next
                        // DoLoad creates a new host.
                        ComHost = null;
                        ComFace = null;
                    }
                }

                return false;
            }
        }

        public override string ResType
        {
            get
            {
                return typeof(IProofIJP).FullName;
            }
        }

        IResInstIJP ResInst
        {
            get
            {
                // Outer must implement IResInstIJP or this cast throws. ModuleName is kept there,
                // not in the handle.
                return (IResInstIJP)Outer;
            }
        }

        /// <summary>
        /// IJP模块的名称，需要结尾为.dll
        /// </summary>
        public string ModuleName
        {
            get
            {
                return ResInst.ModuleName;
            }
            set
            {
                ResInst.ModuleName = value;
            }
        }

        // IComHost

        public IComHost ComHost { get; private set; }

        // IPrintMan

        public IPrintMan ComFace { get; private set; }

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

    [Serializable]
    public class ResIJPMean : ResInstMean<ResHandleIJP>, IResInstIJP
    {
        public ResIJPMean()
        {
            // The handle points back to this instance for its module name and is given an idle
            // time of 20 seconds.
            Resource = new ResHoldSync(new ResHandleIJP
            {
                Outer = this,
                IdleTime = TimeSpan.FromSeconds(20)
            });
        }

        public TimeSpan IdleTime
        {
            // Reads and writes go straight to the wrapped handle.
            get { return Inner.IdleTime; }
            set { Inner.IdleTime = value; }
        }

        /// <summary>
        /// IJP模块的名称，需要结尾为.dll
        /// </summary>
        public string ModuleName
        {
            get;
            set;
        }
    }
}
