/*
 * Watches a folder and passes batches of readable file paths with chosen extensions to ReadyCall.
 * It combines FileSystemWatcher events, a first full scan and a retry set of files that are still
 * locked. Scans split each batch with WaitFilter and report the readable files. Paths from events
 * go into the shared _scan set, which DoScan polls under a lock on the TaskThread. When
 * postProcess is not "Nothing", Init watches a "Ready" subfolder instead, and a five-second timer
 * rescans the root and moves files into Ready so the watcher reports them from there. Set
 * postProcess, Filters, the filters and the callbacks before calling Init.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Beldevo.Threading;
using System.Timers;

namespace Beldevo.Brabetra.Process
{
    // 文件夹监视器 - 监视并定时扫描
    public sealed class FolderWatcher : IDisposable
    {
        /// <summary>
        /// Culture-aware, case-insensitive comparison, shared by the extension set in FilterExt and
        /// the _scan set, so "A.TXT" and "a.txt" count as one entry.
        /// </summary>
        public static readonly StringComparer PathComparer
            = StringComparer.CurrentCultureIgnoreCase;

        /// <summary>
        /// Passed to ErrorCall after the watcher stops raising events; calling Reactivate resumes
        /// watching and rescans for files that may have been missed.
        /// </summary>
        public class WatchFault
        {
            public FolderWatcher Watcher;
            public Exception Fault;
            public Action Reactivate;
        }

        public FolderWatcher()
        {
            Task = new TaskThread();
            Watcher = new FileSystemWatcher();
        }

        /// <summary>
        /// Timer handler: scans the real root with the watched Ready folder as the move target, and
        /// swallows any exception so the timer keeps running.
        /// </summary>
        public void AutoSearch(object sender, ElapsedEventArgs e)
        {
            try
            {
                ScanFolder(_strRealPath, Watcher.Path);
            }
            catch { }
        }

        public TaskThread Task { get; private set; }

        // 回调方法 - 文件准备就绪
        public Action<IEnumerable<string>> ReadyCall { get; set; }
        // 回调方法 - 报告错误
        public Action<WatchFault> ErrorCall { get; set; }

        // 过滤器 - 扫描阶段文件列表的真假
        public Func<string, bool> ScanFilter { get; set; }
        // 过滤器 - 等待规则, 通常为文件可否读取
        public Func<string, bool> WaitFilter { get; set; }
        // 过滤器 - 就绪规则, 扫描阶段假的文件总是无法就绪
        public Func<string, bool> ReadyFilter { get; set; }

        // 筛选感兴趣的扩展名
        public string[] Filters { get; set; }

        // 定时扫描间隔
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Owned by this instance; Folder, IncludeSub and Enable read or write its settings
        /// directly.
        /// </summary>
        public FileSystemWatcher Watcher { get; private set; }

        public string Folder
        {
            get { return Watcher.Path; }
        }

        /// <summary>
        /// Compared case-insensitively with "Nothing" and "MoveScanOnly"; any other value,
        /// including null, turns on the Ready-folder mode and moves non-matching files as well.
        /// </summary>
        public string postProcess { get; set; }

        public bool IncludeSub
        {
            get { return Watcher.IncludeSubdirectories; }
            set
            {
                Watcher.IncludeSubdirectories = value;
            }
        }
        public bool Enable
        {
            get { return Watcher.EnableRaisingEvents; }
        }
        // 释放
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Close();
            }

            // Events are turned off before disposal so no handler runs against a disposed watcher.
            Watcher.EnableRaisingEvents = false;
            Watcher.Dispose();
        }
        // 监视器报告错误
        private void Watcher_Error(ErrorEventArgs e)
        {
            Watcher.EnableRaisingEvents = false;// 先不进行监视
            // ErrorCall is invoked directly, so it must be set before the watcher can raise an
            // error.
            ErrorCall(new WatchFault()
            {
                Fault = e.GetException(),
                Watcher = this,
                Reactivate = () =>
                {
                    Watcher.EnableRaisingEvents = true;
                    // The rescan runs on the task thread so Reactivate returns at once.
                    Task.QueueItem(_ => ScanFolder(Folder));// 可能丢失了文件
                }
            });
        }
        // 枚举所有文件
        public static IEnumerable<string> ScanFolder(string path, bool includeSub)
        {
            // Only this directory's GetFiles runs eagerly; files in subdirectories are read lazily
            // as the caller enumerates, each inside its own try.
            try
            {
                var all = Directory.GetFiles(path);
                IEnumerable<string> result = all;
                if (includeSub)
                {
                    try
                    {
                        var dirs = Directory.GetDirectories(path);
                        result = result.Concat(dirs.SelectMany(dir => ScanFolder(dir, includeSub)));
                    }
                    catch { }// 不可访问的子目录忽略
                }
                return result;
            }
            catch// 不可访问的目录则返回空
            {
                return new string[0];
            }
        }
        /// <summary>
        /// Instance variant used by scans: it moves other files out of each directory it visits and
        /// skips the move-target folder at the top level. Because of SelectMany, the visits below
        /// the top level, and so their moves, happen only while the result is enumerated.
        /// </summary>
        public IEnumerable<string> ScanFolder(string currpath, string currSubExpPath, string path, string subExpPath, bool includeSub)
        {
            try
            {
                var all = Directory.GetFiles(currpath);
                IEnumerable<string> result = all;

                MoveOther(currpath, path, subExpPath);
                if (includeSub)
                {
                    try
                    {
                        var dirs = Directory.GetDirectories(currpath);
                        // Only the top-level call passes the move folder; deeper calls pass an
                        // empty string, so only a direct child named exactly like it is skipped.
                        if (currSubExpPath != string.Empty)
                            dirs = dirs.Except(new string[] { currSubExpPath }).ToArray();
                        result = result.Concat(dirs.SelectMany(dir => ScanFolder(dir, string.Empty, path, subExpPath, includeSub)));
                    }
                    catch { }// 不可访问的子目录忽略
                }
                return result;
            }
            catch// 不可访问的目录则返回空
            {
                return new string[0];
            }
        }
        // 筛选拓展(HashSet 重建开销有点大)
        public static IEnumerable<string> FilterExt(IEnumerable<string> files, params string[] validExt)
        {
            // A null or empty extension list lets every file through, including names starting
            // with "._".
            if (validExt == null) return files;
            if (validExt.Length == 0) return files;
            var filter = new HashSet<string>(validExt, PathComparer);
            return files.Where(f =>
            {
                var ext = Path.GetExtension(f);
                var js = Path.GetFileName(f);
                // Names starting with "._" are rejected whatever their extension.
                if (js.StartsWith("._", StringComparison.Ordinal))
                {
                    return false;
                }
                else
                {
                    // Path.GetExtension keeps the dot, so Filters entries must look like ".pdf";
                    // "x.PDF" matches ".pdf" through PathComparer.
                    return filter.Contains(ext);

                }
            });
        }
        // 阻塞读取文件 - 可阻塞时返回 true
        public static bool WaitRead(string file)
        {
            try
            {
                // Returns false (do not wait) when the file opens or no longer exists; any other
                // failure returns true only if the file still exists, so a locked file keeps
                // waiting.
                using (File.OpenRead(file)) return false;
            }
            catch (FileNotFoundException) { return false; }
            catch { return File.Exists(file); }//有可能仍然在生成一个占用中的文件 - 继续等之
        }
        // 附加过滤假文件
        private IEnumerable<string> FilterFiles(IEnumerable<string> files)
        {
            // Extension filter first, then the optional ScanFilter; both stay lazy until
            // enumerated.
            var filter = FilterExt(files, Filters);
            var scf = ScanFilter;
            if (scf != null)
            {
                filter = filter.Where(scf);
            }
            return filter;
        }
        private void ScanFolder(string path)
        {
            ScanFolder(path, string.Empty);
        }

        /// <summary>
        /// With an empty subExpPath no files are moved and every readable file is reported; with a
        /// move folder, readable files are moved instead of reported.
        /// </summary>
        private void ScanFolder(string path, string subExpPath)
        {
            // Files are handed on in chunks; for example, 800 matching files give calls with 367,
            // 367 and 66 paths.
            const int RunTogether = 367;
            var section = new List<string>(RunTogether);
            int count = 0;
            foreach (var errfile in FilterFiles(ScanFolder(path, subExpPath, path, subExpPath, IncludeSub)))
            {
                section.Add(errfile);
                ++count;
                if (count >= RunTogether)// 积累一定的块大小
                {
                    Ready(section, path, subExpPath);
                    count = 0;
                    // Clear reuses the same list, which Ready never keeps because it reassigns its
                    // own parameter.
                    section.Clear();
                }
            }
            if (section.Count > 0)
                Ready(section, path, subExpPath);
        }
        private void Ready(List<string> section, string path, string subExpPath)
        {
            var wait = new List<string>(30);
            // WaitFilter returning true means "not yet readable"; those files are set aside in
            // wait, and the rest stay in section.
            section = section.Where(file =>
            {
                if (WaitFilter(file))
                {
                    wait.Add(file);
                    return false;
                }
                return true;
            }).ToList();//得到可读文件
            // When nothing in the chunk is readable, the method returns here and the waiting files
            // are not added to _scan.
            if (section.Count == 0) return;

            // 移动不需回调的可读文件
            if (String.Compare(postProcess, "Nothing",true) != 0 && subExpPath != string.Empty)
            {
                // Both branches move the readable files from under path to the same relative place
                // under subExpPath; clearing the list afterwards means none of them is reported
                // here.
                if (string.Compare(postProcess, "MoveScanOnly", true) == 0)
                {
                    doConvert(path, subExpPath, section, false);
                }
                else
                {
                    doConvert(path, subExpPath, section, true);
                }
                section.Clear();
            }

            lock (_scan)
            {
                // Files already queued for polling are left to DoScan, so they are not reported
                // twice.
                section = section.Where(file => !_scan.Contains(file)).ToList();// 排除已在扫描列表中的文件
                _scan.UnionWith(wait);// 生成等待队列
            }
            if (section.Count == 0) return;

            CallReady(section);
        }

        /// <summary>
        /// Moves files from currpath whose extension is not in Filters to the matching place under
        /// strMovePath. This is done only when postProcess is neither "Nothing" nor "MoveScanOnly"
        /// and a move path is given. Hidden and zero-length files stay where they are.
        /// </summary>
        public void MoveOther(string currpath, string path, string strMovePath)
        {
            if (String.Compare(postProcess, "Nothing", true) != 0 && strMovePath != string.Empty)
            {
                if (string.Compare(postProcess, "MoveScanOnly", true) != 0)
                {
                    string[] paths = Directory.GetFiles(currpath);
                    if (paths.Length != 0)
                    {
                        for (int i = 0; i < paths.Length; i++)
                        {
                            bool isFlag = false;

                            string ext = Path.GetExtension(paths[i]);
                        
                            foreach (string extitem in Filters)
                            {
                                if (string.Compare(ext, extitem, true) == 0)
                                {
                                    isFlag = true;
                                    break;
                                }
                            }

                            if (isFlag)
                            {
                                continue;
                            }

                            // Keeps the relative path: root\sub\a.txt becomes Ready\sub\a.txt when
                            // path is root and strMovePath is Ready.
                            string fileCurrPath = paths[i].Replace(path, strMovePath);
                            try
                            {
                                FileInfo fi = new FileInfo(paths[i]);
                                if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                                if (fi.Length == 0) continue;

                                string currPath = Path.GetDirectoryName(fileCurrPath);
                                if (!Directory.Exists(currPath))
                                    Directory.CreateDirectory(currPath);
                                // An existing file at the destination is deleted first, because
                                // File.Move does not overwrite; any failure skips only this file.
                                File.Delete(fileCurrPath);
                                File.Move(paths[i], fileCurrPath);
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // An empty directory starts a sweep of empty folders from the root,
                        // skipping the watched folder.
                        DelEmptySir(path, Watcher.Path, _strRealPath);
                    }
                }
            }
        }

        private void doConvert(string path, string strMovePath, List<string> paths, bool moveOther)
        {
            foreach (var file in paths)
            {
                // Uses the same prefix replacement as MoveOther, so moved files keep their
                // subfolder layout under strMovePath.
                var fileCurrPath = file.Replace(path, strMovePath);
                try {
                    string currPath = Path.GetDirectoryName(fileCurrPath);
                    if (!Directory.Exists(currPath))
                        Directory.CreateDirectory(currPath);
                    // The file may have been removed since the scan; then only the destination
                    // folder is created.
                    if (File.Exists(file))
                    {
                        File.Delete(fileCurrPath);
                        File.Move(file, fileCurrPath);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Deletes each subfolder of path that holds no files at any depth. The root (dirpath) is
        /// never deleted, and the branch named moveto is never entered.
        /// </summary>
        private void DelEmptySir(string path, string moveto, string dirpath)
        {
            if (path != dirpath)
            {
                int filecnt = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Length;
                if (filecnt == 0)
                {
                    // The folder must still be empty after this three-second pause before it is
                    // deleted, which leaves time for files that are being copied in.
                    Thread.Sleep(3000);
                    filecnt = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Length;
                    if (filecnt == 0)
                    {
                        Directory.Delete(path, true);
                        return;
                    }
                }
            }

            string[] tojiedian = Directory.GetDirectories(path);
            for (int i = 0; i < tojiedian.Length; i++)
            {
                string childpath = tojiedian[i];

                if (childpath != moveto)
                {
                    DelEmptySir(childpath, moveto, dirpath);
                }
            }
        }

        // 将就绪的文件列表投出去
        private void CallReady(IEnumerable<string> files)
        {
            // ReadyFilter runs last, just before the callback, and lazily, so ReadyCall sees only
            // files that pass it.
            var scf = ReadyFilter;
            if (scf != null)
            {
                files = files.Where(scf);
            }
            ReadyCall(files);
        }
        // 定时检查可读文件
        private void DoScan(object state)
        {
            // Drains _scan in rounds: it takes up to 128 paths under the lock and tests them
            // without holding the lock.
            List<string> files;
            lock (_scan)
            {
                int len = _scan.Count;
                if (len == 0)
                {
                    // Clearing the flag under the lock lets the next AddForNode start a new
                    // polling run.
                    _inScan = false;
                    return;
                }
                if (len > 128) len = 128;// 每次不超过128个
                files = _scan.Take(len).ToList();
            }
            var ready = files.Where(o => !WaitFilter.Invoke(o)).ToList();
            if (ready.Count == 0)// 如果当前没有就绪，延后执行检查，否则持续检查
            {
                // Nothing was readable yet, so the next check waits Interval instead of spinning.
                TimerHelper.CallOnce(o => { Task.QueueItem(DoScan); }, Interval);
            }
            else
            {
                lock (_scan)
                {
                    _scan.ExceptWith(ready);// 移除就绪文件
                }
                CallReady(ready);
                // Some files were ready, so the rest are checked again at once without waiting.
                Task.QueueItem(DoScan);// 检查剩余的文件
            }
        }
        /// <summary>
        /// True while a DoScan chain is queued or running; guarded by the _scan lock so that only
        /// one chain runs.
        /// </summary>
        private bool _inScan;
        /// <summary>
        /// Adds filtered paths to _scan and starts polling after a short delay unless it is already
        /// running; duplicates collapse in the set.
        /// </summary>
        private void AddForNode(IEnumerable<string> files)
        {
            var filter = FilterFiles(files).ToList();
            lock (_scan)
            {
                _scan.UnionWith(filter);
                if (_inScan) return;
                _inScan = true;
            }
            //扫描引导开始或重新开始
            TimerHelper.CallOnce(o => { Task.QueueItem(DoScan); }, 1300);
        }
        private void AddForNode2(params string[] files)
        {
            AddForNode(files);
        }
        // 添加一个文件投入扫描
        private void ScanFile(string file)
        {
            AddForNode2(file);
        }
        // 尝试扫描目录或者文件
        private void TryScanPath(string path)
        {
            // A new or renamed folder is scanned as a whole on the task thread; anything else is
            // treated as a possible file.
            if (Directory.Exists(path))
            {
                Task.QueueItem(state => ScanFolder(path));
            }
            else TryScanFile(path);
        }
        // 尝试扫描文件 - 可能文件被删除了
        private void TryScanFile(string path)
        {
            // Paths that no longer exist are dropped, which covers files deleted soon after the
            // event.
            if (File.Exists(path))
                ThreadPool.QueueUserWorkItem(state => ScanFile(path));
        }

        System.Timers.Timer _timer = null;
        public void SetTimer()
        {
            _timer = new System.Timers.Timer();
            _timer.Elapsed += new ElapsedEventHandler(AutoSearch);
            // Rescans the root every 5000 ms until Dispose stops the timer; Elapsed runs on a
            // thread-pool thread.
            _timer.Interval = 5000;
            _timer.AutoReset = true;
            _timer.Start();
        }
        
        object objNotifyTimerLock = new object();
        /// <summary>
        /// Root folder given to Init; in Ready mode the timer scans it and DelEmptySir never
        /// deletes it.
        /// </summary>
        string _strRealPath = string.Empty;
        // 设定监视器参数
        public void Init(string path)
        {
            // Defaults: wait while a file cannot be opened for reading, and poll every 16 seconds.
            if (WaitFilter == null)
                WaitFilter = o => WaitRead(o);// 缺省等待读取
            if (Interval == TimeSpan.Zero)
                Interval = TimeSpan.FromSeconds(16);// 缺省时间间隔

            if (String.Compare(postProcess, "Nothing", true) == 0) {
                Watcher.Path = path;// 监视的文件夹
            }
            else {
                 // The Ready subfolder is created when missing, so the watcher has a path that
                 // exists.
                 var currreadypath = Path.Combine(path, "Ready");
                if (!Directory.Exists(currreadypath))
                    Directory.CreateDirectory(currreadypath);
                Watcher.Path = Path.Combine(path, "Ready");// 监视的文件夹
                SetTimer();
            }
            _strRealPath = path;

            Watcher.Filter = "*.*";// 监视的内容
            Watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Security;
            // Renamed and Created may refer to folders, so they go through TryScanPath; Changed
            // only applies to files.
            Watcher.Renamed += (o, args) => TryScanPath(args.FullPath);// 添加名称
            Watcher.Changed += (o, args) => TryScanFile(args.FullPath);// 设置时间
            Watcher.Created += (o, args) => TryScanPath(args.FullPath);
            Watcher.Error += (o, args) => Watcher_Error(args);

            // Events are enabled before the first scan, so files created during the scan are still
            // reported.
            Watcher.EnableRaisingEvents = true;
            Task.QueueItem(state => ScanFolder(Watcher.Path));// 扫描当前已有文件
        }

        /// <summary>
        /// Files waiting to become readable, shared by Ready, AddForNode and DoScan; every access
        /// takes a lock on the set itself.
        /// </summary>
        HashSet<string> _scan = new HashSet<string>(PathComparer);
    }
}
