/*
 * Measures the disk usage of job folders, TIFF output folders and shared resource folders, and
 * returns the total plus per-job-name totals as a CountingResult. Process first builds a queue of
 * directories to measure, using InitResQueue and its helpers, which read the jobs table and the
 * JTP list. It then builds a pool of MaxThreadCount delegates bound to CountingSize and runs each
 * directory through one of them asynchronously. CountingSize adds each measured size, under a
 * lock, into totalSize and into jobSizeMap or tifSizeMap depending on the directory kind. Process
 * returns only after every queued directory has been handled, so the result covers all of them
 * except any whose measurement threw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;

namespace Beldevo.Brabetra.Util.Backup
{
    /// <summary>
    /// Serializable result of a counting run: the grand total, sizes per job name for job folders,
    /// and sizes per job name for TIFF folders. The constructor stores the dictionaries it is
    /// given, and Process passes in its own field instances.
    /// </summary>
    [Serializable]
    public class CountingResult
    {
        private decimal totalSize;
        private Dictionary<string, decimal> jobSizeMap;
        private Dictionary<string, decimal> tifSizeMap;

        public decimal TotalSize
        {
            get { return totalSize; }
        }

        public Dictionary<string, decimal> JobSizeMap
        {
            get { return jobSizeMap; }
        }

        public Dictionary<string, decimal> TifSizeMap
        {
            get { return tifSizeMap; }
        }


        public CountingResult(decimal totalSize, Dictionary<string, decimal> jobSizeMap,
            Dictionary<string, decimal> tifSizeMap)
        {
            this.jobSizeMap = jobSizeMap;
            this.tifSizeMap = tifSizeMap;
            this.totalSize = totalSize;
        }

    }

    [Serializable]
    public class DiskCountingSvc : IServerService
    {
        /// <summary>
        /// Running sum over all measured directories, changed only inside CountingSize under
        /// lock(this).
        /// </summary>
        private decimal totalSize;
        /// <summary>
        /// The jobs to count; null selects every job in the jobs table plus every matching TIFF
        /// folder on screen machines.
        /// </summary>
        private int[]  jobIdSet;
        /// <summary>
        /// Maps a job id to its flag from the constructor's bPDFChecked. True counts the job folder
        /// alone; false counts the job folder, enqueued with an extra false argument, plus its
        /// imposetpl subfolder.
        /// </summary>
        private Dictionary<int, bool> dictJobID2Checked;
        /// <summary>
        /// Explicit TIFF folders to count, used only when jobIdSet is set.
        /// </summary>
        private string[] tiffDirs;

        /// <summary>
        /// Keyed by trimmed job name; sizes from several directories of the same job are added
        /// together.
        /// </summary>
        private Dictionary<string, decimal> jobSizeMap = new Dictionary<string, decimal>();
        private Dictionary<string, decimal> tifSizeMap = new Dictionary<string, decimal>();

        /// <summary>
        /// Both queues are rebuilt at the start of every Process call, so they are kept out of
        /// serialization.
        /// </summary>
        [NonSerialized]
        private Queue<ResDirectory> dirQueue;

        /// <summary>
        /// Pool of idle executors; Process and Notify also use this queue as the monitor for
        /// waiting and pulsing.
        /// </summary>
        [NonSerialized]
        private Queue<DiskCountingDelegate> executorQueue;

        /// <summary>
        /// Upper bound on concurrent CountingSize calls; Process overrides it from the registry
        /// when the key exists.
        /// </summary>
        private int MaxThreadCount = 5;
        
        /// <summary>
        /// bPDFChecked is read by index alongside jobIdSet, so it must be at least as long. A
        /// repeated job id keeps the flag from its last occurrence.
        /// </summary>
        public DiskCountingSvc(int[] jobIdSet, bool[] bPDFChecked, string[] tiffDirs)
        {
            MaxThreadCount = 5;
            this.jobIdSet = jobIdSet;
            dictJobID2Checked = new Dictionary<int, bool>();
            for (int i = 0; i < jobIdSet.Length; i++)
            {
                dictJobID2Checked[jobIdSet[i]] = bPDFChecked[i];
            }
            this.tiffDirs = tiffDirs;
        }
        /// <summary>
        /// Leaves jobIdSet null, so Process counts all jobs and all screen TIFF folders.
        /// </summary>
        public DiskCountingSvc()
        {
           
        }

        public object Process()
        {
            // The registry value is unboxed to int, so it must be stored as a DWORD. Without the
            // key, the default of 5 stays.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc");
            if (regKey != null)
            {
                MaxThreadCount = (int)regKey.GetValue("MaxThreadCount", 5);
                regKey.Close();
            }

            //初始化任务队列
            InitResQueue();
            //创建执行者线程队列
            CreateExecutorQueue();
            //当执行队列规模小于任务队列规模时，需要进行回调的信息处理
            if (dirQueue.Count > executorQueue.Count)
            {
                // More directories than executors: each directory waits for a free executor, and
                // Notify returns executors to the pool as they finish. The seven fixed resource
                // folders alone exceed the default pool of 5, so this branch is taken unless the
                // registry raises the count.
                while (dirQueue.Count > 0)
                {
                    ResDirectory resDirInfo = dirQueue.Dequeue();

                    DiskCountingDelegate executor;
                    // Locked so that Notify cannot return an executor between the count check and
                    // the dequeue.
                    lock (executorQueue)
                    {
                        //如果当前执行者都在运行，那么等待，直到有新的执行者可用
                        if (executorQueue.Count == 0)
                            Monitor.Wait(executorQueue);
                        executor = executorQueue.Dequeue();
                    }
                    // Runs CountingSize on a pool thread; Notify is the completion callback that
                    // ends the call and frees the executor.
                    executor.BeginInvoke(resDirInfo, new AsyncCallback(Notify), null);
                }
                //直到执行结束才返回
                lock (executorQueue)
                {
                    // All executors being back in the pool means every started CountingSize has
                    // finished. With 5 executors, this waits until the count is 5 again.
                    while (executorQueue.Count < MaxThreadCount)
                    {
                        Monitor.Wait(executorQueue);
                    }
                }

            }
                //任务队列规模小于等于执行队列时，可以直接等待所有执行完成，完成时将删除执行队列
            else
            {
                // One executor per directory; the arrays are sized to the queue because every
                // directory starts at once.
                DiskCountingDelegate[] executorArr = new DiskCountingDelegate[dirQueue.Count];
                IAsyncResult[] ascResultArr = new IAsyncResult[dirQueue.Count];
                WaitHandle[] waitHandleArr = new WaitHandle[dirQueue.Count];

                int i = 0;
                foreach (ResDirectory resDirInfo in dirQueue)
                {
                    ResDirectory resDir = resDirInfo;
                    executorArr[i] = executorQueue.Dequeue();
                    ascResultArr[i] = executorArr[i].BeginInvoke(resDir, null, null);
                    waitHandleArr[i] = ascResultArr[i].AsyncWaitHandle;
                    i++;
                }
                // Blocks until every CountingSize call completes; EndInvoke then finishes each
                // call.
                WaitHandle.WaitAll(waitHandleArr);
                for (int j = 0; j < executorArr.Length; j++)
                {
                    executorArr[j].EndInvoke(ascResultArr[j]);
                }
            }

            // The result shares the service's own dictionaries.
            return new CountingResult(totalSize, jobSizeMap, tifSizeMap);
        }
        
        /// <summary>
        /// Completion callback for the first branch: ends the asynchronous call, puts the executor
        /// back and pulses, so a Process waiting for an executor can continue.
        /// </summary>
        private void Notify(IAsyncResult asyncResult)
        {
            // The IAsyncResult from a delegate's BeginInvoke is an AsyncResult, which exposes the
            // delegate that was invoked.
            AsyncResult localResult = (AsyncResult)asyncResult;

            DiskCountingDelegate executor = (DiskCountingDelegate)localResult.AsyncDelegate;
            executor.EndInvoke(asyncResult);
            lock (executorQueue)
            {
                executorQueue.Enqueue(executor);
                Monitor.Pulse(executorQueue);
            }
        }

        #region ----------初始化估算的资源队列----------
        /// <summary>
        /// 初始化估算的资源队列
        /// </summary>
        private void InitResQueue()
        {
            // A fresh queue on each call; the fixed resource folders from EnqueueRefResDir are
            // appended in both modes.
            dirQueue = new Queue<ResDirectory>();
            //若没有提供以下查询选项，则查询全部的文件大小
            if (jobIdSet == null)
            {
                // All-jobs mode: TIFF folders first, then every job folder from the jobs table.
                EnqueueTiffDir();
                EnqueueJobDir();
            }
            else
            {
                // An id in jobIdSet that is absent from the jobs table makes the name lookup below
                // throw KeyNotFoundException.
                Dictionary<int, string> dictIdName = GetJobIdNameMap();

                for (int i = 0; i < jobIdSet.Length; i++)
                {
                    string fullJobDir = SolvoVio.JobPath(jobIdSet[i]);
                    DirectoryInfo jobDi = new DirectoryInfo(fullJobDir);
                    string jobName = dictIdName[jobIdSet[i]].Trim();
                    if (dictJobID2Checked[jobIdSet[i]])//选择了PDF排版，则统计作业所在文件夹，即"jobName"
                    {
                        dirQueue.Enqueue(new JobDirectory(jobDi, jobName));
                    }
                    else
                    {
                        // Both entries carry the same job name, so CountingSize adds the two sizes
                        // into one jobSizeMap entry.
                        dirQueue.Enqueue(new JobDirectory(jobDi, jobName, false));
                        dirQueue.Enqueue(new JobDirectory(new DirectoryInfo(Path.Combine(fullJobDir, "imposetpl")), jobName));
                    }
                }
                //添加要求选中的TIFF任务文件夹
                if (tiffDirs != null && tiffDirs.Length > 0)
                {
                    foreach (string tifPath in tiffDirs)
                    {
                        DirectoryInfo jobDi = new DirectoryInfo(tifPath);
                        // The job name is the last path segment, so a path ending in \JobA\ gives
                        // JobA.
                        dirQueue.Enqueue(new TifDirectory(jobDi, GetJobNameFromTifPath(tifPath)));
                    }
                }
            }
            EnqueueRefResDir();
        }

        private void EnqueueJobDir()
        {
            // Every row of the jobs table becomes a JobDirectory keyed by its trimmed name.
            DBSvc.AccessDB dbIns = DBSvc.AccessDB.CreateInstance();
            DataSet ds = new DataSet();
            string sql = "SELECT jobid,jobname FROM jobs";
            dbIns.FillDataSet(ds, "jobs", sql);
            DataTable dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                int jobId = (int)row["JobID"];
                string jobName = ((string)row["JobName"]).Trim();
                DirectoryInfo di = new DirectoryInfo(SolvoVio.JobPath(jobId));
                dirQueue.Enqueue(new JobDirectory(di, jobName.Trim()));
            }
        }

        private void EnqueueTiffDir()
        {
            // Folder names are compared exactly against trimmed job names, so a folder is counted
            // only when its name equals one of them.
            ArrayList jobNameList = JobsNameList();
            DBSvc.JTPClass[] jtps = new DBSvc.JTPList().List;
            foreach (DBSvc.JTPClass jtp in jtps)
            {
                //加网
                if (jtp.JtpType != JTPType.Screen)
                {
                    continue;
                }
                // Screen machines are reached through the Output_FrameBmp share on each machine;
                // GetDirectories throws out of Process if a share cannot be reached.
                string tifPath = @"\\" + jtp.MachineName + @"\Output_FrameBmp\";
                DirectoryInfo tifDir = new DirectoryInfo(tifPath);
                DirectoryInfo[] jobFolders = tifDir.GetDirectories();
                foreach (DirectoryInfo di in jobFolders)
                {
                    if (jobNameList.Contains(di.Name))
                    {
                        dirQueue.Enqueue(new TifDirectory(di, di.Name));
                    }
                }
            }
        }
        private ArrayList JobsNameList()
        {
            DBSvc.AccessDB dbIns = DBSvc.AccessDB.CreateInstance();
            DataSet ds = new DataSet();
            string sql = "SELECT jobname FROM jobs";
            dbIns.FillDataSet(ds, "jobs", sql);
            DataTable dt = ds.Tables[0];
            ArrayList al = new ArrayList();
            foreach (DataRow row in dt.Rows)
            {
                string jobName = ((string)row["jobname"]).Trim();
                al.Add(jobName);
            }
            return al;
        }

        /// <summary>
        /// Strips one trailing backslash, then returns the text after the last backslash; for
        /// example, a path ending in \out\JobA\ gives JobA.
        /// </summary>
        private string GetJobNameFromTifPath(string tifPath)
        {
            if (tifPath.EndsWith(@"\"))
                tifPath = tifPath.Substring(0, tifPath.Length - 1);
            return tifPath.Substring(tifPath.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// Dictionary.Add throws if the jobs table returns the same id twice.
        /// </summary>
        private Dictionary<int, string> GetJobIdNameMap()
        {
            Dictionary<int, string> dictIdName = new Dictionary<int, string>();
            DBSvc.AccessDB dbIns = DBSvc.AccessDB.CreateInstance();
            DataSet ds = new DataSet();
            string sql = "SELECT jobID, jobname FROM jobs";
            dbIns.FillDataSet(ds, "jobs", sql);
            DataTable dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                int id = (int)row["jobID"];
                string jobname = ((string)row["jobname"]).Trim();
                dictIdName.Add(id, jobname);
            }
            return dictIdName;
        }
        /// <summary>
        /// Resource folders counted in every mode. They add only to totalSize, because plain
        /// ResDirectory entries match neither per-job map.
        /// </summary>
        private void EnqueueRefResDir()
        {
            string curPath = SolvoVio.Instance.ServerRoot + @"\Resources\";
            DirectoryInfo di = new DirectoryInfo(curPath + "Curve");
            dirQueue.Enqueue(new ResDirectory(di));
            di = new DirectoryInfo(curPath + "profile");
            dirQueue.Enqueue(new ResDirectory(di));
            di = new DirectoryInfo(curPath + "SpotcolorRules");
            dirQueue.Enqueue(new ResDirectory(di));
            EnqueueProofResDir();
            EnqueueOtherResDir();
        }

        private void EnqueueProofResDir()
        {
            if (dirQueue == null)
                return;
            string curPath = SolvoVio.Instance.ServerRoot + @"\Resources\Proof2\";
            DirectoryInfo di = null;
            DBSvc.JTPClass[] jtps = new DBSvc.JTPList().List;
            foreach (DBSvc.JTPClass jtp in jtps)
            {
                int type = jtp.JtpType;
                // Only proof JTP types contribute a ColorCorrection subfolder, and only when that
                // folder exists for the JTP id.
                if (type == JTPType.Proof || type == JTPType.Proof2)
                {
                    if (Directory.Exists(curPath + "ColorCorrection\\" + jtp.JtpID))
                    {
                        di = new DirectoryInfo(curPath + "ColorCorrection\\" + jtp.JtpID);
                        dirQueue.Enqueue(new ResDirectory(di));
                    }
                }
            }
            di = new DirectoryInfo(curPath + @"\NamingRule");
            dirQueue.Enqueue(new ResDirectory(di));
            di = new DirectoryInfo(curPath + @"\SpotTable");
            dirQueue.Enqueue(new ResDirectory(di, false));
            di = new DirectoryInfo(curPath + @"\ToneCurve");
            dirQueue.Enqueue(new ResDirectory(di));
        }

        private void EnqueueOtherResDir()
        {
            if (dirQueue == null)
                return;
            string markPath = SolvoVio.Instance.ServerRoot + @"\marks";
            DirectoryInfo di = new DirectoryInfo(markPath);
            dirQueue.Enqueue(new ResDirectory(di));
        }


        #endregion

        #region ----------执行者线程队列的创建----------
        /// <summary>
        /// 创建执行者线程队列
        /// 提供线程最多使用数
        /// </summary>
        private void CreateExecutorQueue()
        {
            // Each executor is a separate delegate instance over CountingSize, and the number of
            // them caps how many run at once.
            executorQueue = new Queue<DiskCountingDelegate>(MaxThreadCount);
            for (int i = 0; i < MaxThreadCount; i++)
            {
                DiskCountingDelegate executor = new DiskCountingDelegate(CountingSize);
                executorQueue.Enqueue(executor);
            }
        }
        #endregion
        
        /// <summary>
        /// Runs on pool threads. A directory whose size lookup throws is skipped silently and adds
        /// nothing to any total.
        /// </summary>
        private void CountingSize(ResDirectory resDir)
        {
            decimal size;
            try
            {
                size= FileUtil.GetDirSize(resDir.DirInfo,resDir.IsRecursive);
            }
            catch (Exception)
            {
                return;
            }
            // Several executors finish concurrently, so all three accumulators are updated under
            // one lock.
            lock (this)
            {
                totalSize += size;
                    if (resDir is JobDirectory)
                    {
                        string jobName = ((JobDirectory) resDir).JobName;
                        if (jobSizeMap.ContainsKey(jobName))
                        {
                            jobSizeMap[jobName] = jobSizeMap[jobName] + size;
                        }
                        else
                        {
                            jobSizeMap.Add(jobName, size);
                        }

                    }
                    else if (resDir is TifDirectory)
                    {
                        string jobName = ((TifDirectory) resDir).JobName;
                        if (tifSizeMap.ContainsKey(jobName))
                        {
                            tifSizeMap[jobName] = tifSizeMap[jobName] + size;
                        }
                        else
                        {
                            tifSizeMap.Add(jobName, size);
                        }

                    }
                
            }
        }

        /// <summary>
        /// Numeric JTP type codes compared against JTPClass.JtpType; this class uses only Screen,
        /// Proof and Proof2.
        /// </summary>
        protected class JTPType
        {
            public const int HotFolder2 = -4;
            public const int Replate = 14;
            public const int Normalizer = 100;
            public const int Impose = 9;
            public const int Print = 160;
            public const int Proof = 164;
            public const int PdfMerge = 42;
            public const int Preflight = 16;
            public const int DataExport = 40;
            public const int Export = 41;
            public const int DeviceOutput = 166;
            public const int TiffExport = 44;
            public const int Tiff8bit = 47;
            public const int Preview = 25;
            public const int VerifyGen = 45;
            public const int ColorPrint = 161;
            public const int DoVerify = 46;
            public const int OutputEPS = 43;
            public const int DoubleBurn = 20;
            public const int PDFTools = 19;
            public const int Screen = 162;
            public const int PEPScreen = 163;
            public const int Proof2 = 165;
            public const int GenCIP = 29;
            public const int GenInk = 28;
            public const int PDFPreview = 25;
            public const int Trap = 18;
            public const int BeldevoTrap = 17;
            public const int BeldevoPreflight = 15;
            public const int PDFDecrypt = 49;
            public const int PDFColor = 54;
            public const int PDFInk = 34;
            public const int DropResolution = 64;        //拖拽分辨率
            public const int NewImpose = 69;             //新排版
            public const int InkSaveReport = 240;        //自动节省油墨量
            public const int OCEK6250 = 167;             //OCE打印机
            public const int FZP5200 = 168;              //富士施乐打印机
            public const int HPIndigo = 169;             //HPIndigo数字印刷机
            public const int FZC7000 = 170;              //富士施乐打印机
            public const int OceK135 = 171;              //OCE打印机
            public const int OceK2110 = 172;             //OCE打印机
            public const int Bizhub = 173;               //柯尼卡美能达打印机
            public const int LSerial = 174;              //海德堡的串行设备
            public const int OKIC910 = 175;              //OKI数码打印机
            public const int KM1060 = 176;               //柯尼卡美能达打印机  
            public const int BarCode = 71;               //条码
            public const int Marker = 83;                //Mark标记
            public const int FZV5200 = 177;              //富士施乐打印机
        }
    }
}
