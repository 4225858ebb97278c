/*
 * Scans registered hot folders on a one-shot timer, groups the files it finds into jobs according
 * to each folder's pattern, and decides when each job's plate files are ready to submit. OnTimer
 * copies the folder table under lock(this), walks each folder recursively through ScanFolderSub
 * and the pattern-specific Do* methods, then re-arms itself. Each registered folder has its scan
 * parameters in _dirTable and a per-file status table in _JobList. SubmitJob records files as
 * Normal when it first sees them and marks them Submitted once a submit condition holds.
 * PostProcess, DeleteJob and RemoveFromList drop those entries later, and AddFolder, ResumeFolder,
 * HoldFolder and RemoveFolder start or stop the timer as _dirTable goes between empty and
 * non-empty.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;

using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra
{
    internal class OutputHFScanner
    {		
        /// <summary>
        /// Eagerly created singleton; the constructor is protected, so Instance is the only way
        /// callers reach the scanner.
        /// </summary>
        protected static OutputHFScanner _instance = new OutputHFScanner();
        /// <summary>
        /// One-shot timer: every schedule uses period Timeout.Infinite, and OnTimer re-arms it only
        /// after a full pass, so two scans never overlap.
        /// </summary>
        protected System.Threading.Timer _timer;
        /// <summary>
        /// Maps a root folder path to its scan parameters and is guarded by lock(this); a folder
        /// missing here is not scanned, even if _JobList still holds its status table.
        /// </summary>
        protected Dictionary<string,OutputHFParam> _dirTable = new Dictionary<string,OutputHFParam>(6);

        //根据目录文件是否已经提交输出抓取服务,可以分为已提交和未提交两类
        //已提交的每个目录文件对应一个HashTable,由此组成一个Hashtable
        protected Hashtable _JobList = new Hashtable(6);

        /// <summary>
        /// 构造函数，用当前实例初始化timer
        ///	 </summary>
        protected OutputHFScanner()
        {
            // Due time and period are both Infinite, so nothing fires until AddFolder or
            // ResumeFolder calls Change(0, Infinite) for the first folder.
            _timer = new System.Threading.Timer(new TimerCallback(OnTimer), null, Timeout.Infinite,Timeout.Infinite);			
        }

        public static OutputHFScanner Instance()
        {
            return _instance;
        }

        public void Shutdown()
        {
           // A due time of Infinite disables further callbacks; the timer object itself stays
           // alive.
           _timer.Change(Timeout.Infinite,0);        
        }

        /// <summary>
        /// 定时扫描所有目录
        /// </summary>
        /// <param name="state"></param>
        protected void OnTimer(Object state)
        {

                //复制_dirTable
                Dictionary<string,OutputHFParam> localCopy;
                // Same lock as the folder add/remove/hold/resume methods, so the copy is
                // consistent; the slow directory scan then runs outside the lock, letting folders
                // be registered during a pass.
                lock(this)
                {
                    localCopy = new Dictionary<string,OutputHFParam>(_dirTable.Count);

                    foreach(String key in _dirTable.Keys)
                    {
                        String s1 = key;
                        localCopy.Add(s1, _dirTable[s1]);
                    }

                }//dirTable复制完

                //抓取文件
                foreach(String f in localCopy.Keys)
                {
                    String s = f;
                    // Each folder gets its own try, so an exception in one folder (a vanished
                    // directory, a bad numeric setting in SubmitJob) only produces debug output
                    // and the remaining folders are still scanned.
                    try
                    {
                        ScanFolder(s,localCopy[s]);						
                    }
                    catch
                    {
                        Debug.WriteLine(String.Format("Exception thrown when scanning {0}.",s));
                        Debug.WriteLine(String.Format("On behalf of Job {0}, Node {1}",localCopy[s].JobID,localCopy[s].NodeID));
                    }
                }

                // Re-arming after the pass makes the interval run from the end of one scan to the
                // start of the next; with the default 60 this is 60000 ms, and a -1 from Interval
                // equals Timeout.Infinite, so scanning stops.
                _timer.Change(this.Interval,Timeout.Infinite);		
        }


        public int Interval
        {
            get
            {
                try
                {
                    // HFInterval is read in seconds and converted to milliseconds for the timer,
                    // e.g. 30 becomes 30000; a missing key falls back to 60.
                    return SolvoVio.Instance.Config.GetInt32("HFInterval", 60)*1000;	
                }
                catch
                {
                    // -1 is the value of Timeout.Infinite, so a failure reading the configuration
                    // leaves the timer stopped after the current pass.
                    return -1;
                }			
            }
        }

        //扫描文件夹并提交子目录任务
        protected void ScanFolder(string Folder, OutputHFParam e)
        {
            // The root is passed both as the job-table key and as the starting subfolder;
            // recursion changes only the second argument.
            ScanFolderSub(Folder, Folder, e);
        }
        //新的扫描方法，
        protected void ScanFolderSub(string Folder, string SubFolder, OutputHFParam param)
        {

            // Starts empty so an unrecognised Pattern yields no jobs and nothing is submitted.
            ArrayList JobList = new ArrayList();
            //新的修改：
            string Pattern = param.Pattern;

            //遍历目录，列举大小完整且符合条件的文件
            ArrayList fileList = CollectFiles(SubFolder, param);

            // Dispatch is by exact, case-sensitive pattern name; the Do* methods return null only
            // for an empty list, which this check excludes.
            if (fileList.Count!=0)
            {
                if (Pattern.CompareTo("CommonTiff") == 0)
                {
                    JobList = DoCommonTiff(Folder, fileList, param);
                }
                else if (Pattern.CompareTo("V8Tiff") == 0)
                {
                    JobList = DoV8Tiff(Folder, fileList, param);
                }
                else if(Pattern.CompareTo("FMPFile") == 0)
                {
                    JobList = DoFMPFile(Folder, fileList, param);
                }
                else if (Pattern.CompareTo("HQTiff") == 0)
                {
                    // HQTiff is the only pattern whose parser receives the current subfolder
                    // rather than the root, because the parser reads the directory itself.
                    JobList = DoHQTiff(SubFolder, fileList, param);
                }
			
                // Jobs are submitted against the root Folder, so files found in any subfolder
                // share the root's status table in _JobList.
                if (JobList.Count!=0)
                {
                    //提交任务
                    SubmitJob(Folder, JobList,param);
                }
            }

            //大版模板文件的判定：大版模板都在一个目录，该目录下不再遍历其他目录
            if(Pattern.CompareTo("V8Tiff") == 0)
            {
                // A folder that contains the V8 setup file is treated as one complete job, so its
                // subfolders are not scanned; only folders without it are descended, and this
                // happens whatever SubDir says.
                if (fileList.Count != 0)
                    return;

                string[] dir = Directory.GetDirectories(SubFolder);
                for(int i = 0;i<dir.Length;i++)
                {
                    string path = dir[i];
                    // Folder stays the root on every level of recursion; only the directory being
                    // listed changes.
                    ScanFolderSub(Folder,path,param);
                }
            }
            else if(param.SubDir == "true")
            {
                // For the other patterns, recursion happens only when SubDir is exactly the string
                // "true".
                string[] dir = Directory.GetDirectories(SubFolder);
                for(int i = 0;i<dir.Length;i++)
                {
                    string path = dir[i];
                    ScanFolderSub(Folder, path, param);
                }
            }
        }

        //返回所有JobNode，使用指定的服务提交任务
        protected void SubmitJob(string Folder, ArrayList jobList, OutputHFParam e)
        {
            //用以保存文件的状态
            Hashtable table = new Hashtable(6);

            //获取对应文件夹下的任务的HashTable
            if (_JobList.Contains(Folder))
                table = (Hashtable)_JobList[Folder];
            else
                return;

            // Each job element is judged independently; any rejection uses continue, so the
            // service call below runs only for elements that passed a submit condition.
            for (int i = 0; i < jobList.Count; i++)
            {
                JobElement elem = (JobElement)jobList[i];

                // The whole decision and status update runs under _JobList.SyncRoot, the same lock
                // PostProcess, DeleteJob and RemoveFromList take, so an entry can't be removed
                // halfway through a decision.
                lock(_JobList.SyncRoot)
                {
                    // 如果有文件不存在或版面名为空字符串(经典汉字库下的Postscript的基本文件），则不Submit
                    bool bExitsEmpty = false;
                    // Empty plate names are placeholders and are ignored; if any named plate file
                    // is missing, the element is skipped for this pass and judged again on the
                    // next tick.
                    for (int j = 0; j < elem.PlatesNames.Count; j++)
                    {
                        String plateFile = (String)elem.PlatesNames[j];

                        if (plateFile.Length == 0)
                            continue;

                        // 如果文件不存在，则不Submit
                        if (!System.IO.File.Exists(plateFile))
                        {
                            bExitsEmpty = true;
                            break;
                        }
                    }
                    if (bExitsEmpty)
                        continue;

                    // 如果文件已经提交过了或者没有达到提交的条件，则不submit
                    int availableNum = 0;
                    // availableNum counts non-empty plate names for the plate-count condition;
                    // files not yet in the table are recorded as Normal with the current time,
                    // which becomes the start of their overtime wait.
                    for (int j = 0; j < elem.PlatesNames.Count; j++)
                    {
                        String fileName = (String)elem.PlatesNames[j];

                        if (fileName.Length == 0)
                            continue;

                        availableNum++;

                        if (!table.Contains(fileName))
                        {
                            FileElement fe;
                            // FileElement is a struct filled field by field, and the table stores
                            // that value, so changing a status later means writing a new value
                            // back under the same key.
                            fe.Status = OperationStatus.Normal;
                            fe.Time = DateTime.Now;
                            fe.type = elem.type;
                            table[fileName] = fe;
                        }
                    }

                    // 是否全部文件均处于未提交状态
                    for (int j = 0; j < elem.PlatesNames.Count; j++)
                    {
                        String fileName = (String)elem.PlatesNames[j];

                        if (fileName.Length == 0)
                            continue;

                        FileElement fe = (FileElement)table[fileName];
                        OperationStatus status = fe.Status;

                        // If any plate is already Submitted, the whole element is skipped; this
                        // keeps a job from being submitted twice until its entries are removed
                        // from the table.
                        if (status == OperationStatus.Submitted)
                        {
                            bExitsEmpty = true;
                            break;
                        }
                    }
                    if (bExitsEmpty)
                        continue;

                    //符合提交条件
                    //首先判断是否已收齐所有拼版文件
                    bool bSubmit = false;
                    // Completeness applies only to BeldevoTiff elements: they submit as soon as
                    // the number of plates found (RealNum) equals the expected TotalNum.
                    if (elem.type == TiffType.BeldevoTiff)
                    {
                        if (elem.RealNum == elem.BeldevoElement.TotalNum)
                            bSubmit = true;
                    }

                    if(!bSubmit)
                    {
                        //客户端端配置参数OverTime值不为空
                        if(e.bOverTimeSubmit == "true")
                        {
                            // Overtime needs every plate to have been first seen at least
                            // OverTimeValue seconds ago; with "120" and a file first seen at time
                            // t, a scan at t+90s waits and a scan at t+120s submits.
                            bool bAchieveTime = true;
                            for (int j = 0; j < elem.PlatesNames.Count; j++)
                            {
                                String plateFile = (String)elem.PlatesNames[j];

                                if (plateFile.Length == 0)
                                    continue;

                                FileElement fe = (FileElement)table[plateFile];

                                DateTime filetime = fe.Time;
                                DateTime currenttime = DateTime.Now;

                                // int.Parse throws on a non-numeric setting; the exception leaves
                                // SubmitJob and ScanFolderSub and is caught per folder in OnTimer.
                                int value = int.Parse(e.OverTimeValue);

                                //当前时间小于filetime + value时间
                                if(currenttime.CompareTo(filetime.AddSeconds(value)) < 0)
                                {
                                    bAchieveTime = false;
                                    break;
                                }
                            }
                            bSubmit = bAchieveTime;
                        }
                    }

                    // 当前版数（或是面数）大于或等于设定最大版数（或是面数）
                    if (!bSubmit)
                    { 
                        if (e.bPlateNumSubmit == "true")
                        {
                            // Plate-count condition: with PlateNumValue "4", four non-empty plate
                            // names are enough to submit even if overtime has not elapsed.
                            if (availableNum >= int.Parse(e.PlateNumValue))
                                bSubmit = true; 
                        }
                    }

                  
                    // When no condition holds, the entries stay Normal with their original
                    // first-seen times, so the overtime wait keeps counting across later scans.
                    if(!bSubmit)
                        continue;

                    //设置文件已经Submit
                    for (int j = 0; j < elem.PlatesNames.Count; j++)
                    {
                        String fileName = (String)elem.PlatesNames[j];

                        if (fileName.Length == 0)
                            continue;

                        FileElement fe;

                        // Submitted status is what blocks resubmission above; the time is cleared
                        // to MinValue because it is no longer used for waiting.
                        fe.Status = OperationStatus.Submitted;
                        fe.Time = DateTime.MinValue;
                        fe.type = elem.type;

                        table[fileName] = fe;
                    }
                }

                //获取拼版任务服务，submit this job
                Beldevo.Brabetra.JobSvc.JobService svc = new Beldevo.Brabetra.JobSvc.JobService(e.JobID);
                // The service is acquired for each submitted element and released in the finally
                // below, so the release happens even if the work between them throws.
                svc.AcquireService(Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.Write, -1);
                try
                {
                }
                catch (System.Exception ex) 
                {
                    Debug.WriteLine(ex);
                }
                finally
                {
                    // Pairs with AcquireService above for this element's JobID.
                    svc.ReleaseService();
                }
            }
        }

        //遍历目录，列举所有符合该过滤器的文件
        internal ArrayList CollectFiles(string Folder,OutputHFParam e)
        {
            //初版要求：1.大小完整2.按时间顺序
            string Pattern = e.Pattern;
            string subDir = e.SubDir;
            // Lists only the top level of Folder; ScanFolderSub does the recursion, and an unknown
            // pattern returns an empty list.
            ArrayList result = new ArrayList();

            if(Pattern.CompareTo("CommonTiff") == 0)
            {
                // Files are added grouped by extension, .tif results first and then .tiff, in the
                // order GetFiles returns them.
                string[] fileArray = Directory.GetFiles(Folder, "*.tif",SearchOption.TopDirectoryOnly);
                string[] filetiffArray = Directory.GetFiles(Folder, "*.tiff",SearchOption.TopDirectoryOnly);

                for (int i = 0; i < fileArray.Length; i++)
                    result.Add(fileArray[i]);

                for (int i = 0; i < filetiffArray.Length; i++)
                    result.Add(filetiffArray[i]);
                    
            }
            else if(Pattern.CompareTo("V8Tiff") == 0)
            {
                // V8 folders are recognised only by this exact setup file name; no image files are
                // collected for them.
                string[] fileArray = Directory.GetFiles(Folder, "_fzrip_setup.ini",SearchOption.TopDirectoryOnly);
                for (int i = 0; i < fileArray.Length; i++)
                    result.Add(fileArray[i]);
            }
            else if(Pattern.CompareTo("FMPFile") == 0)
            {
                string[] fileArray = Directory.GetFiles(Folder, "*.tif",SearchOption.TopDirectoryOnly);
                string[] filetiffArray = Directory.GetFiles(Folder, "*.tiff",SearchOption.TopDirectoryOnly);
                // .fmp files are appended after the image files, so DoFMPFile sees the images
                // before the fmp files.
                string[] fileFMP = Directory.GetFiles(Folder, "*.fmp",SearchOption.TopDirectoryOnly);

                for (int i = 0; i < fileArray.Length; i++)
                    result.Add(fileArray[i]);

                for (int i = 0; i < filetiffArray.Length; i++)
                    result.Add(filetiffArray[i]);

                for (int i = 0; i < fileFMP.Length; i++)
                    result.Add(fileFMP[i]);
            }
            else if (Pattern.CompareTo("HQTiff") == 0)
            {
                string[] fileArray = Directory.GetFiles(Folder, "*.tif", SearchOption.TopDirectoryOnly);
                string[] filetiffArray = Directory.GetFiles(Folder, "*.tiff", SearchOption.TopDirectoryOnly);

                for (int i = 0; i < fileArray.Length; i++)
                    result.Add(fileArray[i]);

                for (int i = 0; i < filetiffArray.Length; i++)
                    result.Add(filetiffArray[i]);

            }

            return result;
        }

        internal ArrayList DoCommonTiff(string Folder, ArrayList fileList,OutputHFParam e)
        {
            if (fileList.Count == 0)
                return null;

            ArrayList result = new ArrayList();

            int j = 0;
            int k = 0;

            ArrayList localFileList = new ArrayList();

            //根据optiopn.xml中定义的规则处理无规则文件
            string ComnamingRuleFile = SolvoVio.Instance.ServerRoot;
            // Built-in naming rules are listed in a file under the server root; ParseBasicRule
            // returns their names joined with '|'.
            ComnamingRuleFile = Path.Combine(ComnamingRuleFile, @"Resources\proof2\NamingRule\BasicRule.ini");

            NamingRule namingRule = new NamingRule();
            char[] separator = { '|' };
            string ruleStr = NamingRule.ParseBasicRule(ComnamingRuleFile);
            string[] ruleFiles = ruleStr.Split(separator);

            // Rules are applied in order against the shrinking fileList; each GetJob call yields
            // one job until the rule runs out, and claimed files are removed so later rules and
            // external rules see only what is left.
            for (j = 0; j < ruleFiles.Length; j++)
            {
                if (!namingRule.LoadRule(ruleFiles[j], fileList))
                    continue;

                while (namingRule.GetJob())
                {
                    foreach (String fileName in namingRule.AllPlates)
                    {
                        if (fileList.Contains(fileName))
                        {
                            // Removing from fileList changes the caller's list; later steps depend
                            // on this to skip files already grouped.
                            fileList.Remove(fileName);
                        }
                    }

                    JobElement newJobEle = new JobElement();
                    newJobEle.type = TiffType.BasicTiff;
                    newJobEle.JobName = namingRule.Name;

                    newJobEle.PlatesNames = new ArrayList();
                    foreach (String fileName in namingRule.AllPlates)
                    {
                        newJobEle.PlatesNames.Add(fileName);
                    }
                    newJobEle.SpotNames = new ArrayList();
                    foreach (String fileName in namingRule.Spots)
                    {
                        newJobEle.SpotNames.Add(fileName);
                    }
                    result.Add(newJobEle);
                }
            }

            // External rules run only when bUseExternRule is exactly "true"; NameRuleFile holds
            // '|'-separated rule file names relative to the NamingRule resource folder.
            if (e.bUseExternRule.CompareTo("true") == 0)
            {
                //根据外部规则处理普通Tiff文件
                string extnamingRuleFile = e.NameRuleFile;

                char[] extSeparator = { '|' };
                string[] extRuleFiles = extnamingRuleFile.Split(extSeparator);

                // The snapshot is iterated while fileList is edited, which avoids changing the
                // collection being looped over; names already claimed are skipped by the Contains
                // check.
                localFileList.Clear();
                foreach (String fileName in fileList)
                {
                    localFileList.Add(fileName);
                }

                for (j = 0; j < localFileList.Count; j++)
                {
                    //局部变量
                    String fileName = localFileList[j].ToString();

                    if (!fileList.Contains(fileName))
                        continue;

                    // Rules are tried in order for each remaining file; the first one that loads
                    // and applies creates a ComTiff job and the break stops further rules for that
                    // file.
                    for (k = 0; k < extRuleFiles.Length; k++)
                    {
                        //局部变量
                        String RuleFileName = SolvoVio.Instance.ServerRoot;
                        RuleFileName = Path.Combine(RuleFileName, @"Resources\proof2\NamingRule");                        
                        RuleFileName = Path.Combine(RuleFileName, extRuleFiles[k]);
                        // The rule file is loaded again for every file and rule pair, so a rule
                        // file edited on disk takes effect during the pass.
                        ExternNamingRule namingRuleNode = new ExternNamingRule(RuleFileName);

                        if (!namingRuleNode.LoadingRule())
                            continue;

                        if (!namingRuleNode.ApplyingRule(fileName, fileList))
                            continue;

                        JobElement newJobEle = new JobElement();

                        newJobEle.JobName = namingRuleNode.JobName;
                        newJobEle.PlatesNames = new ArrayList();

                        foreach (String docPath in namingRuleNode.PlateList)
                        {
                            newJobEle.PlatesNames.Add(docPath);
                        }
                        newJobEle.SpotNames = new ArrayList();
                        foreach (String spotPath in namingRuleNode.SPlateList)
                        {
                            newJobEle.SpotNames.Add(spotPath);
                        }

                        newJobEle.type = TiffType.ComTiff;

                        result.Add(newJobEle);

                        // Plates claimed by this rule are removed so later snapshot entries
                        // belonging to the same job are skipped.
                        foreach (string ffFile in namingRuleNode.PlateList)
                        {
                            if (fileList.Contains(ffFile))
                                fileList.Remove(ffFile);
                        }
                        break;
                    }
                }
            }
            return result;
        }

        //解析V8模式文件
        internal ArrayList DoV8Tiff(string Folder, ArrayList fileList, OutputHFParam e)
        {
            if (fileList.Count == 0)
                return null;

            // If the setup file can't be parsed, the empty list is returned and nothing is
            // submitted for this folder.
            ArrayList result = new ArrayList();
            //每次扫描到大版IniTiff文件，将其放到一个数组里
            string file = fileList[0].ToString();

            // Only the first collected file is parsed; CollectFiles searches for one exact setup
            // file name per directory.
            V8Tiff v8 = new V8Tiff();
            if(v8.GetJob(file))
                result = v8.Jobs;
            return result;

        }

        /// <summary>
        /// fmpFile文件在FileList中按照说明文件、基本文件、fmp文件的顺序排放，前提说明文件和基本文件只能有一个
        /// </summary>
        /// <param name="Folder"></param>
        /// <param name="fileList"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        internal ArrayList DoFMPFile(string Folder, ArrayList fileList, OutputHFParam e)
        {
            if (fileList.Count == 0)
                return null;

            ArrayList result = new ArrayList();
            ArrayList FMPFileSet = new ArrayList();
            
            FMPFile fmp = new FMPFile();
            int i = 0;
            int j = 0;

            // Snapshot copy, for the same reason as in DoCommonTiff: fileList shrinks as plates
            // are claimed.
            ArrayList localFileList = new ArrayList();
            foreach (string path in fileList)
            {
                localFileList.Add(path);
            }

            for (i = 0; i < localFileList.Count; i++)
            {
                //局部变量
                String fileName = localFileList[i].ToString();

                if (!fileList.Contains(fileName))
                    continue;

                //如果当前文件为FMP文件，调用全局读取FMP文件的函数
                if (fmp.GetJob(fileName) == true)
                {
                    
                    // count is the number of non-empty plate names in the fmp; exactly 1 means a
                    // single-plate description that is collected in FMPFileSet and grouped later
                    // by GetSepJob, while any other count becomes a job right away.
                    int count = 0;
                    ArrayList spot = new ArrayList();
                    foreach (string path in fmp.AllPlates)
                    {
                        spot.Add(path);
                    }
                    for (j = 0; j < spot.Count; j++)
                    {
                        if (spot[j].ToString().Length != 0)
                            count++;
                    }
                    if(count == 1)
                    {
                        //应该按照文件名段信息排序插入FMPFileSet中 
                        for(j = 0;j<FMPFileSet.Count;j++)
                        {
                            string foreP = FMPFileSet[j].ToString();
                            int res = String.Compare(fileName,foreP,true);

                            if(res == 0)
                                break;

                            if(j<0)
                            {
                                FMPFileSet.Insert(j,fileName);
                                break;
                            }
                        }
                        // j reaches Count only when no entry matched case-insensitively, so each
                        // name is appended once; a match breaks early and skips the add.
                        if(j>=FMPFileSet.Count)
                            FMPFileSet.Add(fileName);
                    }
                    else //不同的文件按照返回次序插入到ArrayList中
                    {
                        //即使是单独的FMPFile文件也应该加到JobEle中进行下一步处理 
                        JobElement newJobEle = new JobElement();
                        // Multi-plate fmp: the job is built directly from this description and its
                        // plates are removed from fileList.
                        newJobEle.type = TiffType.FMPFile;
                        newJobEle.JobName = fmp.Name;

                        newJobEle.PlatesNames = new ArrayList();

                        ArrayList allPlates = new ArrayList();
                        foreach (string path in fmp.AllPlates)
                        {
                            allPlates.Add(path);
                        }
                        for (j = 0; j < allPlates.Count; j++)
                        {
                            String platePath = allPlates[j].ToString();

                            newJobEle.PlatesNames.Add(platePath);
                            if (fileList.Contains(platePath))
                                fileList.Remove(platePath);
                        }

                        newJobEle.SpotNames = new ArrayList();
                        for (j = 0; j < fmp.Spots.Count; j++)
                        {
                            string spotPath = fmp.Spots[j].ToString();
                            newJobEle.SpotNames.Add(spotPath);
                        }

                        result.Add(newJobEle);
                        
                    }
                }
                else 
                {
                    //不是FMP，直接插入
                    if (Path.GetExtension(fileName).CompareTo(".fmp") == 0)
                    {
                        //应该按照文件名段信息排序插入FMPFileSet中
                        for (j=0;j<FMPFileSet.Count;j++)
                        {
                            // A file GetJob rejects but whose extension is exactly ".fmp"
                            // (case-sensitive) is still queued for grouping, with the same
                            // case-insensitive de-duplication as above.
                            string foreS = FMPFileSet[j].ToString();
                            int res = String.Compare(fileName,foreS,true);

                            if(res == 0)
                                break;

                            if(j<0)
                            {
                                FMPFileSet.Insert(j,fileName);
                                break;
                            }
                        }
                        if(j>=FMPFileSet.Count)
                            FMPFileSet.Add(fileName);
                    }
                }
            } 

            // GetSepJob builds one job at a time from the queued single-plate files; each job's
            // plates are removed from FMPFileSet, and the loop ends when the set is empty or
            // GetSepJob returns false.
            while(FMPFileSet.Count>0)
            {
                if (!fmp.GetSepJob(FMPFileSet)) break;
                {
                    JobElement newJobEle = new JobElement();
                    newJobEle.type = TiffType.FMPFile;
                    newJobEle.JobName = fmp.Name;

                    ArrayList allPlates = new ArrayList();
                    foreach (string path in fmp.AllPlates)
                    {
                        allPlates.Add(path);
                    }

                    ArrayList spots = new ArrayList();

                    foreach (string path in fmp.Spots)
                    {
                        spots.Add(path);
                    }

                    newJobEle.PlatesNames = new ArrayList();
                    for (j = 0; j < allPlates.Count; j++)
                    {
                        String platePath = allPlates[j].ToString();

                        newJobEle.PlatesNames.Add(platePath);
                        if (fileList.Contains(platePath))
                            fileList.Remove(platePath);

                        // Removing the grouped plates from FMPFileSet is what shrinks the set
                        // between GetSepJob calls.
                        if (FMPFileSet.Contains(platePath))
                            FMPFileSet.Remove(platePath);

                    }

                    newJobEle.SpotNames = new ArrayList();
                    for (j = 0; j < spots.Count; j++)
                    {
                        String spotPath = spots[j].ToString();
                        newJobEle.SpotNames.Add(spotPath);
                    }

                    result.Add(newJobEle);
                }
            }
           
            return result;
        }

        internal ArrayList DoHQTiff(string Folder, ArrayList fileList, OutputHFParam e)
        {
            if (fileList.Count == 0)
                return null;

            ArrayList result = new ArrayList();

            HQTiffParser parser = new HQTiffParser();

            // The parser reads the folder directly; fileList only decides whether there is
            // anything to parse.
            parser.GetJob(Folder);
            result = parser.Jobs;

            return result;
        }

        /// <summary>
        /// Returns null for a folder not in _dirTable, which includes held folders; when both flags
        /// are "true", delete wins over move, and when neither is, FileOp keeps its default.
        /// </summary>
        internal PostAction GetPostAction(string folder)
        {
            if (!_dirTable.ContainsKey(folder))
                return null;

            PostAction result = new PostAction();

            OutputHFParam scanParam = _dirTable[folder];

            if (scanParam.bAutoDelete == "true")
            {
                result.FileOp = FileOpEnum.DeleteFile;
            }
            else if (scanParam.bMoveToPath == "true")
            {
                result.FileOp = FileOpEnum.MoveFile;
                result.DestDir = scanParam.MoveToPath;
            }

            return  result;
        }

        /// <summary>
        /// Runs after a tracked file has been processed; it acts only when the file is in the
        /// folder's status table and the folder is active in _dirTable, so for a held folder the
        /// entry stays until it is resumed.
        /// </summary>
        public void PostProcess(string FileName, string Folder)
        {
            Hashtable JobTable;

            //保证该任务确实存在于后处理目录HashTable中，且该任务的中文件确实存在于后处理目录对应的HashTable中
            lock (_JobList.SyncRoot)
            {
                //不存在对应的目录入口
                if (!_JobList.Contains(Folder))
                    return ;

                JobTable = (Hashtable)_JobList[Folder];

                //不存在对应的任务入口
                if (!JobTable.Contains(FileName))
                    return ;

                //保证对应的目录存在于文件监视器中
                bool bExist = false;
                // Ordinal string comparison against each key; the path must match exactly as
                // registered.
                foreach(String s in _dirTable.Keys)
                {
                    if (s == Folder)
                    {
                        bExist = true;
                        break;
                    }
                }

                if (!bExist)
                    return;

                //文件确实存在于后处理目录重，进行后处理
                OutputHFParam scanEle = _dirTable[Folder];

                FileElement fileEle = (FileElement)JobTable[FileName];

                 //input V8模式文件在submit过程中将input后生成的分版文件加入真正后处理
                if(!(fileEle.type == TiffType.V8Tiff))
                    ProFile(FileName, scanEle, fileEle.type);

                else
                    System.IO.File.Delete(FileName);
                
                //将该job从Hashtable中删除
                JobTable.Remove(FileName);
            }
        }

        //input模式下：input分解后需要删除调用原来的job,将没有处理的文件也放入文件拾取队列
        internal void DeleteJob(string f, string Folder)
        {
            // Removing the entry makes the next scan treat the file as unseen (Normal with a fresh
            // time), so its job can be parsed and submitted again; for an unknown folder the
            // Hashtable indexer returns null and nothing happens.
            lock (_JobList.SyncRoot)
            {
                Hashtable JobTable = (Hashtable)_JobList[Folder];
                //如果存在,将其删除,则可以进行重新调用解析job，自然也有了submit的过程
                if (JobTable != null)
                {
                    if(JobTable.Contains(f))
                        JobTable.Remove(f);
                }
            }
        }

        /// <summary>
        /// Works like PostProcess but only forgets the file and does not delete or move it.
        /// </summary>
        public void RemoveFromList(string FileName, string Folder)
        {
            Hashtable JobTable;

            // 保证该任务确实存在于后处理目录HashTable中，且该任务的中文件确实存在于后处理目录对应的HashTable中
            lock (_JobList.SyncRoot)
            {
                //不存在对应的目录入口
                if (!_JobList.Contains(Folder))
                    return;

                JobTable = (Hashtable)_JobList[Folder];

                //不存在对应的任务入口
                if (!JobTable.Contains(FileName))
                    return; 

                //文件确实存在于后处理目录中，从列表中删除，这样在清理Hotfolder的时候才可以删除这一文件
                JobTable.Remove(FileName);
            }
        }

        //删除与保留第三方文件
        private void ProFile(string FileName, OutputHFParam hfEle, TiffType type)
        {
            // 删除与移动输入文件
            String bAutoDelete = hfEle.bAutoDelete;
            String bMoveToPath = hfEle.bMoveToPath;
            // Unlike the other flag checks in this class, these comparisons ignore case.
            if (String.Compare(bAutoDelete, "true", true) == 0)
            {				
                //分别删除tiff，新增的fmp(如果有)，和prn文件(如果有)	
                if (type == TiffType.FMPFile)
                {
                    // For an fmp job the sibling .prn and .tif with the same base name go with it,
                    // e.g. a.fmp also removes a.prn and a.tif.
                    string prnFile = Path.ChangeExtension(FileName, ".prn");
                    string tiffFile = Path.ChangeExtension(FileName, ".tif");
                    if(File.Exists(prnFile))
                        File.Delete(prnFile);
                    if(File.Exists(tiffFile))
                        File.Delete(tiffFile);
                }
                File.Delete(FileName);
            }
            else if (String.Compare(bMoveToPath, "true", true) == 0)
            {
                String moveToPath = hfEle.MoveToPath;
                // An empty destination list leaves the input files in place.
                if (moveToPath.Length == 0)
                    return;

                // Destinations are '|'-separated; the source is copied to each one and deleted
                // only after the last copy, e.g. "D:\A|D:\B" copies to A, copies to B, then
                // deletes.
                String[] subPath = moveToPath.Split('|');
                for (int i = 0; i < subPath.Length; i++)            
                {
                    String ssDirName = subPath[i];

                    String ssFileName = Path.GetFileName(FileName);

                    String destFile = Path.Combine(ssDirName, ssFileName);

                    if (type == TiffType.FMPFile)
                    {
                        string prnFile = Path.ChangeExtension(FileName, ".prn");
                        string tiffFile = Path.ChangeExtension(FileName, ".tif");

                        String destPrnFile = Path.ChangeExtension(destFile, ".prn");
                        String destTiffFile = Path.ChangeExtension(destFile, ".tif");

                        if (File.Exists(prnFile))
                        {
                            File.Delete(destPrnFile);
                            File.Copy(prnFile, destPrnFile, false);
                            if(i == subPath.Length-1)
                                File.Delete(prnFile);
                        }
                        if (File.Exists(tiffFile))
                        {
                            File.Delete(destTiffFile);
                            File.Copy(tiffFile, destTiffFile, false);

                            if(i == subPath.Length-1)
                                File.Delete(tiffFile);
                        }
                    }
                    // An existing destination is deleted first because Copy with overwrite false
                    // throws when the target exists; deleting a missing file does not throw.
                    File.Delete(destFile);
                    File.Copy(FileName, destFile, false);

                    if(i == subPath.Length-1)
                        File.Delete(FileName);
                }
				
            }
        }

        /// <summary>
        /// The timer is started only when going from empty to non-empty, because otherwise the scan
        /// chain is already running; a due time of 0 scans at once.
        /// </summary>
        public void AddFolder(string Folder,OutputHFParam e)
        {
            lock (this)
            {
                if (_dirTable.Count == 0)
                { 
                    //启动timer
                    _timer.Change(0, Timeout.Infinite); 
                }

                // Re-adding a folder replaces its parameters and starts a new, empty status table,
                // so earlier Submitted marks are lost.
                _dirTable[Folder] = e;				

                Hashtable table = new Hashtable(6);
                _JobList[Folder] = table;
            }
        }

        /// <summary>
        /// Removes both the parameters and the status table; when the last folder is gone the timer
        /// stops.
        /// </summary>
        public void RemoveFolder(string Folder)
        {
            lock (this)
            {
                bool bExist = false;
                foreach (String s in _dirTable.Keys)
                {
                    if (s == Folder)
                    {
                        bExist = true;
                        break;
                    }
                }
                if(bExist)
                    _dirTable.Remove(Folder);

                _JobList.Remove(Folder);

                if (_dirTable.Count == 0)
                { 
                    //timer停止
                    _timer.Change(Timeout.Infinite, 0);
                }
            }
        }

        /// <summary>
        /// Only the parameters are removed, so the folder is no longer scanned while its status
        /// table in _JobList keeps the Submitted marks.
        /// </summary>
        public void HoldFolder(string Folder)
        {
            lock (this)
            {
                _dirTable.Remove(Folder);

                if (_dirTable.Count == 0)
                {
                    //timer停止
                    _timer.Change(Timeout.Infinite, 0);
                }
            }
        }

        /// <summary>
        /// Unlike AddFolder, an existing status table is kept, so files submitted before the hold
        /// are not submitted again.
        /// </summary>
        public void ResumeFolder(string Folder, OutputHFParam e)
        {
            lock (this)
            {
                if (_dirTable.Count == 0)
                {
                    //启动timer
                    _timer.Change(0, Timeout.Infinite);
                }

                _dirTable[Folder] = e;		

                if (!_JobList.Contains(Folder))
                {
                    Hashtable table = new Hashtable(6);
                    _JobList[Folder] = table;
                }
            }
        }
    }

    /// <summary>
    /// Value holder that pairs a job and node id with a pattern array and a subdirectory flag; the
    /// constructor just copies its arguments.
    /// </summary>
    struct HFElement
    {
        public int JobID;
        public int NodeID;

        public string[] Pattern;		//存在多个扫描器？0为文件通配符，1为质量通配符
        public string SubDir;

        public HFElement(int jobID, int nodeID, string[] pattern, string subDir)
        {
            this.JobID = jobID;
            this.NodeID = nodeID;
            this.Pattern = pattern;
            this.SubDir = subDir;
        }
    }
}
