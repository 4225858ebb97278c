/*
 * Runs ink-saver ICC generation for a named plan on a background thread and offers start, status,
 * finish and cancel as server services. StartInkSaveICCGenSvc reads params.ini from the plan's
 * temp folder, copies the source profiles there and starts a GenICCProcess, which registers itself
 * in a static map keyed by plan name. That process hosts the MixCom COM object in a separate host
 * and records progress and outcome in a GenICCProcessStatus. Finish copies the temp results into
 * the plan folder and Cancel does not; both stop the host, drop the map entry and delete the temp
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Beldevo.Brabetra;
using Beldevo.Brabetra.Util;
using Beldevo.Interop;
using Beldevo.MixCom;

using SolvoVio;
using ElecrocServer.Util;

namespace ElecrocServer.Util
{
    [Serializable]
    public class GenICCProcessStatus
    {
        private bool finished = false;
        private bool error = false;
        private int progress = 0;

        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        /// <summary>
        /// Formats as progress/finished/error, for example '40/False/False' while running.
        /// </summary>
        public override string ToString()
        {
            return progress + "/" + finished + "/" + error;
        }
    }

    class GenICCProcess : IProgressCallBack
    {
        /// <summary>
        /// Shared by all services; every access in this class locks on the dictionary itself.
        /// </summary>
        public static IDictionary<string, GenICCProcess> planNameProcessMap = new Dictionary<string, GenICCProcess>();

        private string planName;
        private InkSaveParam inkSaveParam;
        private GenICCProcessStatus status = new GenICCProcessStatus();

        /// <summary>
        /// Assigned by Process and set to null by Shutdown or ForceExit.
        /// </summary>
        private COMHost comHost = null;

        internal static GenICCProcess GetProcess(string planName)
        {
            lock (planNameProcessMap)
            {
                return planNameProcessMap.ContainsKey(planName) ?
                    planNameProcessMap[planName] : null;
            }
        }

        /// <summary>
        /// Stops the host first, then removes the map entry, after which GetProcessStatus returns
        /// null for this plan.
        /// </summary>
        internal void Cancel(bool force)
        {
            if (force)
            {
                ForceExit();
            }
            else
            {
                Shutdown();
            }
            lock (planNameProcessMap)
            {
                if (planNameProcessMap.ContainsKey(planName))
                {
                    planNameProcessMap.Remove(planName);
                }
            }
        }

        private void ForceExit()
        {
            lock (this)
            {
                if (comHost != null)
                {
                    try
                    {
                        // Exceptions are swallowed; if ForceExit throws, comHost keeps its value.
                        IComHostRun comHostRun = (IComHostRun)comHost.Host;
                        comHostRun.ForceExit(1);
                        comHost = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Shutdown()
        {
            lock (this)
            {
                if (comHost != null)
                {
                    try
                    {
                        comHost.Shutdown();
                        comHost = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal static object GetProcessStatus(string planName)
        {
            GenICCProcess genICCProcess = GetProcess(planName);
            return genICCProcess == null ? null : genICCProcess.Status;
        }

        public GenICCProcessStatus Status
        {
            get
            {
                // Returns the shared status object itself, so the lock guards only the read of the
                // reference and later writes stay visible through it.
                lock (this)
                {
                    return status;
                }
            }
        }

        public GenICCProcess(string planName, InkSaveParam inkSaveParam)
        {
            this.planName = planName;
            this.inkSaveParam = inkSaveParam;

            lock (planNameProcessMap)
            {
                // Replaces any earlier process registered under the same plan name without
                // cancelling it.
                planNameProcessMap[planName] = this;
            }
        }

        public void Start()
        {
            // Threads are foreground by default, so a running generation keeps the server process
            // alive.
            new Thread(new ThreadStart(Process)).Start();
        }

        private void Process()
        {
            try
            {
                IComHost mixComHost = COMActivator.CreateExeHost();
                comHost = new COMHost(mixComHost);
                // Reuses a MixCom object that is already hosted, otherwise hosts a new one.
                IMixComObj mixComObj = (IMixComObj)comHost.Find("MixCom");
                if (mixComObj == null)
                {
                    mixComObj = (IMixComObj)comHost.HostCOM("MixCom", typeof(CMixComObjClass));
                }

                if (mixComObj == null)
                {
                    // The status is left at 0/False/False here, which looks the same as a run that
                    // has made no progress.
                    Shutdown();
                    return;
                }

                string dir = InkSaveParam.INK_SAVE_DIR + "\\" + planName;
                _t_InkSaverParameter paramObj = inkSaveParam.createParamObj(dir);
                // The native code reports progress through ProgressCallBack on this object.
                paramObj.pProgressCallBack = this;
                int result = 0;
                mixComObj.BeldevoInkSaverMake(paramObj, ref result);

                lock (this)
                {
                    status.Finished = true;
                    // A result of 0 means success; the host keeps running until Finish or Cancel
                    // shuts it down.
                    status.Error = (result == 0) ? false : true;
                }
            }
            catch (Exception)
            {
                lock (this)
                {
                    status.Error = true;
                    status.Finished = false;
                    // Shutdown takes the same lock again, which the monitor allows on the thread
                    // that owns it.
                    Shutdown();
                }
            }
        }

        public void ProgressCallBack(int nProgress)
        {
            lock (this)
            {
                status.Progress = nProgress;
            }
        }
    }

    [Serializable]
    public class CancelGenProcessSvc : IServerService
    {
        private string planName;
        private bool force;

        public CancelGenProcessSvc(string planName, bool force)
        {
            this.planName = planName;
            this.force = force;
        }

        private static string PlanDir(string planName)
        {
            string baseDir = Path.GetFullPath(InkSaveParam.INK_SAVE_DIR + "\\");
            string dir = InkSaveParam.INK_SAVE_DIR + "\\" + planName;
            // GetFullPath resolves '..' segments, so a plan name leading outside INK_SAVE_DIR
            // throws ArgumentException; for example, '..\x' resolves to a sibling folder and is
            // refused.
            if (!Path.GetFullPath(dir).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid plan name: " + planName);
            return dir;
        }

        public object Process()
        {
            string dir = PlanDir(planName);
            string genDir = dir + "\\temp";

            GenICCProcess genICCProcess = GenICCProcess.GetProcess(planName);
            if (genICCProcess != null)
            {
                genICCProcess.Cancel(force);
            }

            // Runs even when no process is registered; a missing temp folder makes
            // Directory.Delete throw.
            Directory.Delete(genDir, true);
            return true;
        }
    }

    [Serializable]
    public class FinishGenProcessSvc : IServerService
    {
        private string planName;

        public FinishGenProcessSvc(string planName)
        {
            this.planName = planName;
        }

        private static string PlanDir(string planName)
        {
            string baseDir = Path.GetFullPath(InkSaveParam.INK_SAVE_DIR + "\\");
            string dir = InkSaveParam.INK_SAVE_DIR + "\\" + planName;
            if (!Path.GetFullPath(dir).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid plan name: " + planName);
            return dir;
        }

        public object Process()
        {
            string dir = PlanDir(planName);
            string genDir = dir + "\\temp";

            // All six files must exist in temp; a failed copy throws before the process is stopped
            // or temp is deleted.
            File.Copy(genDir + "\\cmyk_src", dir + "\\cmyk_src", true); // true for overwrite is allowed
            File.Copy(genDir + "\\rgb_src", dir + "\\rgb_src", true); // true for overwrite is allowed
            File.Copy(genDir + "\\dest_src", dir + "\\dest_src", true); // true for overwrite is allowed
            File.Copy(genDir + "\\params.ini", dir + "\\params.ini", true); // true for overwrite is allowed
            File.Copy(genDir + "\\cmykcmykdevicelink", dir + "\\cmykcmykdevicelink", true); // true for overwrite is allowed
            File.Copy(genDir + "\\rgbcmykdevicelink", dir + "\\rgbcmykdevicelink", true); // true for overwrite is allowed

            GenICCProcess genICCProcess = GenICCProcess.GetProcess(planName);
            if (genICCProcess != null)
            {
                genICCProcess.Cancel(false);
            }

            Directory.Delete(genDir, true);
            return true;
        }
    }

    [Serializable]
    public class StartInkSaveICCGenSvc : IServerService
    {
        private string planName;

        public StartInkSaveICCGenSvc(string planName)
        {
            this.planName = planName;
        }

        private static string PlanDir(string planName)
        {
            string baseDir = Path.GetFullPath(InkSaveParam.INK_SAVE_DIR + "\\");
            string dir = InkSaveParam.INK_SAVE_DIR + "\\" + planName;
            if (!Path.GetFullPath(dir).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid plan name: " + planName);
            return dir;
        }

        public object Process()
        {
            // Works in the temp subfolder, the one that Finish copies from and Cancel deletes.
            string dir = PlanDir(planName) + "\\temp";
            string paramFile = dir + "\\params.ini";

            INIFileAccessor iniFileAccessor = new INIFileAccessor(
                new StreamReader(paramFile));
            InkSaveParam inkSaveParam = InkSaveParam.CreateFromINI(planName, iniFileAccessor);

            // The source profiles are copied under the fixed names that Finish later copies back;
            // a failed copy throws before any process is registered.
            File.Copy(inkSaveParam.CMYKInputIccFile.SrcPath, dir + "\\cmyk_src", true); // true for overwrite is allowed
            File.Copy(inkSaveParam.RGBInputIccFile.SrcPath, dir + "\\rgb_src", true); // true for overwrite is allowed
            File.Copy(inkSaveParam.DestIccFile.SrcPath, dir + "\\dest_src", true); // true for overwrite is allowed

            GenICCProcess genICCProcess = new GenICCProcess(planName, inkSaveParam);
            genICCProcess.Start();

            return true;
        }
    }

    [Serializable]
    public class GetInkSaveICCGenProcessStatusSvc : IServerService
    {
        private string planName;

        public GetInkSaveICCGenProcessStatusSvc(string planName)
        {
            this.planName = planName;
        }
        public object Process()
        {
            // Returns null when no process is registered for the plan, for example after Finish or
            // Cancel.
            return GenICCProcess.GetProcessStatus(planName);
        }
    }
}
