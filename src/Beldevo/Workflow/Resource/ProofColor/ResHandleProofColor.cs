/*
 * Manages an out-of-process proof color engine as a resource that unloads when idle.
 * ResProofColorMean builds the handle, wraps it in a ResHoldSync and exposes its idle time.
 * Loading starts a COM exe host, creates the engine inside it and loads it with a temp folder
 * unique to the instance. Load, unload and kill all lock on the handle and set or clear the host
 * and engine fields together. A null engine field therefore marks the unloaded state.
 */
using System;
using Beldevo;
using Beldevo.Interop;
using Beldevo.Color.ProofColor;
using System.IO;


namespace Beldevo.Workflow.Resource.ProofColor
{
    [Serializable]
    public class ResProofColorMean : ResInstMean<ResHandleProofColor>, IResInstProofColor
    {
        public string ModuleName
        {
            get;
            set;
        }

        /// <summary>
        /// Now, controlling behaviors of ResHandleProofColor is by
        /// setting the only property ResProofColorMean.IdleTime.
        /// </summary>
        public ResProofColorMean()
        {
            // The handle gets a back reference to this object and an idle time of one minute.
            Resource = new ResHoldSync(new ResHandleProofColor
            {
                Outer = this,
                IdleTime = TimeSpan.FromMinutes(1.0)
            });
        }

        public TimeSpan IdleTime
        {
            get
            {
                // Reads and writes pass straight through to the inner handle.
                return this.Inner.IdleTime;
            }
            set
            {
                this.Inner.IdleTime = value;
            }
        }
    }

    public class ResHandleProofColor : ResHandleIdleAware, IImageProofColor
    {
        IComHost _host;
        ITIFFProc _tif;

        /// <summary>
        /// Idle unloading calls Kill, which forces the host to exit, instead of the orderly
        /// DoUnload.
        /// </summary>
        protected override void UnloadOnIdle()
        {
            Kill();
        }

        public override bool DoLoad()
        {
            lock (this)
            {
                // If the engine still answers, a repeat call does nothing and reports success.
                if (IsLoaded)
                    return true;

                IComHost issued = null;
                ITIFFProc provider;
                try
                {
                    issued = COMActivator.CreateExeHost(Host);
                    provider = COMActivator.HostCOM<ProofClass>(issued, ResType);
                    // Each instance gets its own subfolder under the engine's temp path, named by
                    // InstID, so loaded instances don't share a folder.
                    string dir = System.IO.Path.Combine(provider.TempPath, InstID.ToString());
                    provider.Load("", dir);
                }
                catch (Exception)
                {
                    // On any failure the new host is released and false is returned, leaving both
                    // fields unset.
                    if (issued != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(issued);
                    return false;
                }
                // The fields are set only after Load succeeds, so a failed load leaves the handle
                // unloaded.
                _host = issued;
                _tif = provider;
                return true;
            }
        }


        public override void DoUnload()
        {
            lock (this)
            {
                IComHost host = _host;
                ITIFFProc ccmap = _tif;
                // A null engine means the handle is already unloaded, so the call returns at once.
                if (ccmap == null)
                    return;
                // The fields are cleared before shutdown starts, so nothing reaches the engine
                // through them while it shuts down.
                _host = null;
                _tif = null;
                // TimedKill comes before Unload and Shutdown, and TimedNow follows them in
                // finally, so the pair completes even when either call throws.
                host.TimedKill(6713);
                try
                {
                    try
                    {
                        // Errors from Unload or Shutdown are swallowed, so the engine reference is
                        // still released.
                        ccmap.Unload();
                        host.Shutdown();
                    }
                    catch (Exception)
                    {
                    }

                }
                finally
                {
                    host.TimedNow();
                    if (System.Runtime.InteropServices.Marshal.IsComObject(ccmap)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ccmap);
                }
            }
        }

        public override bool IsLoaded
        {
            get
            {
                // The handle counts as loaded only if an engine exists and its IsValid call
                // returns without throwing. Any exception counts as not loaded.
                if (ComFace == null)
                    return false;
                try
                {
                    ComFace.IsValid();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public override string ResType
        {
            get
            {
                return typeof(IImageProofColor).FullName;
            }
        }

        public IComHost ComHost
        {
            get
            {
                return _host;
            }
        }

        public ITIFFProc ComFace
        {
            get
            {
                return _tif;
            }
        }

        public string TempPath
        {
            get
            {
                return ComFace.TempPath;
            }
        }

        public void Kill()
        {
            lock (this)
            {
                IComHost host = _host;
                ITIFFProc ccmap = _tif;
                if (ccmap == null)
                    return;
                // Clearing the fields first means the handle reads as unloaded even if the exit or
                // the releases below throw.
                _host = null;
                _tif = null;

                try
                {
                    IComHostRun r = (IComHostRun)host;
                    // Forces the host to exit with code 0 before both COM references are released.
                    // Any exception here is swallowed.
                    r.ForceExit(0);

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ccmap);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(host);
                }
                catch
                {
                }
            }
        }

        public int Process(ref ProcessedFileInfo item)
        {
            // Leaves the platform's persistent state for the engine call and re-enters it in
            // finally, even if Process8 throws. The engine's return code is passed back unchanged.
            object s = Platform.LeavePersist();
            try
            {
                return _tif.Process8(ref item);
            }
            finally
            {
                Platform.EnterPersist(s);
            }
        }

        /// <summary>
        /// Generated once per handle; it names the temp subfolder used in DoLoad.
        /// </summary>
        private readonly Guid InstID = Guid.NewGuid();
    }
}
