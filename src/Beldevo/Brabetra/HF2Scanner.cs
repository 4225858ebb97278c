/*
 * Watches the folders configured on each HotFolder2 node and turns finished .tif files into output
 * records for that node. Start loads every such node and passes it to ResetNode. ResetNode either
 * tears down a held node's watchers and handler, or creates and updates them through AddNode.
 * Later node-change events are queued onto a private task thread and take the same path. Each
 * watcher's ready callback goes through CommitFilesIn to the node's HF2Handler. CommitFiles,
 * called with the scanned files, reads plate geometry, registers new files under a node lock in a
 * transaction via GenOutRes, and passes their IDs on with the node's priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Backup.Template;
using System.IO;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.FileTypeManager;
using Beldevo.Brabetra;
using Beldevo.Threading;
using Beldevo.Collections;

namespace Beldevo.Brabetra
{
    public class HF2Scanner
    {
        /// <summary>
        /// Culture-aware, case-insensitive comparison for folder paths.
        /// </summary>
        public static readonly StringComparer PathComparer = StringComparer.CurrentCultureIgnoreCase;
        /// <summary>
        /// Polling interval in milliseconds, given to each FolderWatcher when it is created;
        /// watchers that already exist keep the interval they were built with.
        /// </summary>
        int interval;

        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        /// <summary>
        /// One entry per watched folder, tagged with the owning node ID, so a node with several
        /// Paths has several entries; only AddNode, RemoveNode and Stop change it.
        /// </summary>
        List<FolderPair> _watch = new List<FolderPair>();
        /// <summary>
        /// Node-change events and Stop queue their work here instead of running it on the caller's
        /// thread.
        /// </summary>
        TaskThread _task = new TaskThread();
        struct FolderPair
        {
            public int NodeID;
            public FolderWatcher Watcher;
        }

        /// <summary>
        /// Per-node handler keyed by node ID; AddNode stores it before creating any watcher whose
        /// callback looks it up in CommitFilesIn.
        /// </summary>
        Dictionary<int, HF2Handler> _handlers = new Dictionary<int, HF2Handler>();

        /// <summary>
        /// The cast assumes every node of the HotFolder2 type is a NodeBase&lt;NodeHF2Detail&gt;; a
        /// node of any other class makes enumeration throw InvalidCastException.
        /// </summary>
        static IEnumerable<NodeBase<NodeHF2Detail>> HF2Nodes(DBContext db)
        {
            var nodes = db.LoadNodeByType((sbyte)MimeTypes.HotFolder2).Cast<NodeBase<NodeHF2Detail>>();
            return nodes;
        }

        /// <summary>
        /// Runs the files through the node's IHFFileFilter service if one is registered; with none
        /// the sequence comes back unchanged.
        /// </summary>
        static IEnumerable<string> NodeFilter(INode node, IEnumerable<string> files)
        {
            var cm = node.Resolver().Services.Find<IHFFileFilter>();
            if (cm != null)
                files = cm.Filter(files);
            return files;
        }

        /// <summary>
        /// 内部使用的方法，提交扫描到的图像文件，最好只在绑定的响应函数中使用此方法提交文件
        /// </summary>
        /// <param name="fileColl">新增的hf文件</param>
        public IList<int> CommitFiles(int nodeID, IEnumerable<HF2TiffData> fileColl)
        {
            // One page description is built for the whole batch and later set on the single page
            // that all new files are linked to.
            DotFilePageInfo pageinfo = new DotFilePageInfo();
            //批量读取dot文件信息，还是逐个读取好些，那要点高速io的功力
            var f = fileColl.First();

            // fileColl must hold at least one item, because First throws on an empty sequence.
            // Only the first file's dot header is read, so its width, height and resolution stand
            // for every file in the batch.
            var infoGetter = ExtPoint.Services.Find<IDotFileHandler>();
            using (var openOp = infoGetter.OpenDot(f.strPlatePath))
            {
                var info = openOp.Instance.DotInfo();
                pageinfo.AntiCurve = string.Empty;
                pageinfo.Height = (int)info.Height;
                pageinfo.Width = (int)info.Width;
                pageinfo.ResX = info.fResX;
                pageinfo.ResY = info.fResY;
                pageinfo.IsInner = false;
            }
            int priority = 0;
            // The node is loaded here only to check hold and read priority; a node that cannot be
            // loaded, or one on hold, yields an empty list and nothing is written.
            using (var db = DBContext.Default())
            {
                var node = db.TryLoadNode(nodeID);
                if (node == null) return new List<int>(0);
                //暂停中，不生成订阅
                var process = node.Service<INodeProcess>();
                if (process.Hold)
                    return new List<int>(0);
                // Priority comes from a copy of the node's settings (50 unless changed) and is
                // passed to FlowNext below.
                var info = (NodeHF2Detail)node.CopyInfo();
                priority = info.Priority;
            }

            var fileids = GenOutRes(nodeID, fileColl, pageinfo);
            // The next step is triggered only when GenOutRes created files; a batch made entirely
            // of known, unchanged files triggers nothing.
            if (fileids.Count > 0)
            {
                CommitHelper.FlowNext(nodeID, fileids, priority);
            }
            return fileids.ToList();
        }

        static List<int> GenOutRes(int nodeID, IEnumerable<HF2TiffData> fileColl, DotFilePageInfo pageinfo)
        {
            // The node's output lock is held for the whole transaction, so the duplicate check and
            // the inserts below run under it together. The lambda's return value becomes the
            // method's result.
            using (NodeLocker.LockResOut(nodeID))
                return DBTrans.Snapshot().AutoSubmit(fileColl,
                    (db, files) =>
                    {
                        var node = db.TryLoadNode(nodeID);
                        var process = node.Service<INodeProcess>();
                        // The lookup maps every pane path already in the node's output to its
                        // Version timestamp; ToDictionary throws ArgumentException if two panes
                        // share a PathName.
                        var resOut = node.Service<INodeResList>();
                        //初始化快速查询表
                        var resRef = resOut.Output.Cast<DotFilePage>()
                            .SelectMany(o => o.Pane)
                            .ToDictionary(o => o.PathName, o => o.Version);
                        //重复文件过滤
                        var fileToGen = files.Where(
                            o =>
                            {
                                DateTime last;
                                // A known path passes only when its LastTime differs from the
                                // stored Version. For example, a path stored at 10:00 and seen
                                // again at 10:00 is dropped, while the same path at 10:05 is
                                // generated again. Unknown paths always pass.
                                if (resRef.TryGetValue(o.strPlatePath, out last))
                                    return o.LastTime != last;
                                return true;
                            }).ToList();
                        // With nothing to generate, no file record or page is created or changed.
                        if (fileToGen.Count == 0)
                            return new List<int>(0);

                        var newFiles = fileToGen.Select(s =>
                        {
                            // LoadOrCreate is keyed by the name built from plate path and colour,
                            // so a regenerated file maps to the same name as before.
                            var nameFile = DotFile.BuildName(s.strPlatePath, s.strColor);
                            var outPath = db.LoadOrCreate<DotFile>(StockTypes.DotChannelFile, nameFile);
                            outPath.SetInfo(
                                new DotFileInfo
                                {
                                    HotFolderName = node.Alias,
                                    HotFolderNodeID = node.JobNodeID.ToString(),
                                    JobName = node.NodeJob().JobName,
                                    SurfaceName = s.strPageName,
                                    SpotVal = new float[4] { 0, 0, 0, 1 }
                                });

                            return outPath;
                        }).ToArray();
                        // The file records are submitted before the page is loaded and the files
                        // are linked to it.
                        db.SubmitChanges();

                        // The page is named after the first item of fileColl, even if that item
                        // was filtered out above, and every new file in the batch is attached to
                        // this one page.
                        var first = fileColl.First();
                        var page = db.LoadOrCreate<DotFilePage>(StockTypes.DotPage, first.strPageName);
                        page.SetInfo(pageinfo);

                        foreach (var item in newFiles)
                        {
                            item.SetJobID(node.JobID);
                            item.DotPage = page;
                        }
                        node.UpdateOutput(page);

                        process.Merge(newFiles);

                        return newFiles.Select(o => o.ID).ToList();
                    });
        }

        /// <summary>
        /// Takes the text between the last '_' and the last '.', so "page1_k.tif" gives "k" and
        /// then "Black". Matching ignores case, and anything other than c, m, y or k falls back to
        /// "Cyan". The name must contain a '.', otherwise Substring gets a length of -1 and throws;
        /// with no '_' the whole stem is used.
        /// </summary>
        private static string ParsePaneName(string strTiff)
        {
            string panename;
            string result = strTiff;
            result = result.Substring(0, result.LastIndexOf('.'));
            result.Trim();
            result = result.Substring(result.LastIndexOf('_') + 1);
            switch (result.ToLower())
            {
                case "c":
                    panename = "Cyan";
                    break;
                case "m":
                    panename = "Magenta";
                    break;
                case "y":
                    panename = "Yellow";
                    break;
                case "k":
                    panename = "Black";
                    break;
                default:
                    panename = "Cyan";
                    break;
            }
            return panename;
        }

        /// <summary>
        /// Settings whose first Filters entry is "HQTiff" (in any case) go to the HQ handler, all
        /// others to the common one. Filters must be non-empty and the node's handler must already
        /// be in _handlers.
        /// </summary>
        private void CommitFilesIn(NodeHF2Detail node, int nodeID, IEnumerable<string> fileColl)
        {
            if (String.Compare(node.Filters[0], "HQTiff", true) == 0)
            {
                _handlers[nodeID].DealWithHQTiffs(fileColl);
            }
            else
            {
                _handlers[nodeID].DealWithCommonTiffs(fileColl);
            }
        }

        private void RemoveNode(NodeBase<NodeHF2Detail> node)
        {
            // The Select is lazy: each of the node's watchers is disposed and its index yielded
            // only when Reverse().ToList() runs the query.
            var inds = _watch.Select((w, inx) =>
            {
                if (w.NodeID == node.ID)
                {
                    w.Watcher.Dispose();
                    return inx;
                }
                return -1;
            }).Where(inx => inx >= 0);
            // Removing from the highest index down keeps the lower indexes still to be removed
            // valid.
            foreach (var inx in inds.Reverse().ToList())
                _watch.RemoveAt(inx);

            _handlers.Remove(node.ID);
        }

        private void AddNode(NodeBase<NodeHF2Detail> node)
        {
            // This serves as an update as well as a first add. An existing handler gets the new
            // settings, and watchers for folders still listed are reconfigured. Watchers for
            // dropped folders are disposed, and folders not yet watched get new watchers.
            int nodeID = node.ID;
            var info = node.CopyInfo();
            if (_handlers.ContainsKey(nodeID))
            {
                _handlers[nodeID].HF2Detail = info;
            }
            else
            {
                _handlers[nodeID] = new HF2Handler(this, nodeID, info);
            }

            // ToList copies the node's entries, so the lambda below can remove from _watch while
            // this copy is iterated.
            var folders = _watch.Where(w => w.NodeID == nodeID).ToList();

            var m = node.Service<INodeHFFilters>();
            Func<string, bool> waitFilter = m.WaitFilter();
            IHFFileFilter commitFilter = m.CommitFilter();
            // Both variants capture this call's settings copy; each AddNode call builds a fresh
            // callback and assigns it to every watcher of the node.
            Action<IEnumerable<string>> commitCall;
            if (commitFilter != null)
                commitCall = files => CommitFilesIn(info, nodeID, commitFilter.Filter(files));
            else
                commitCall = files => CommitFilesIn(info, nodeID, files);

            //更新旧的
            var listfolders = folders.Where(o =>
            {
                FolderWatcher w = o.Watcher;
                // Folder names are compared ignoring case. A kept watcher gets the current
                // extension filter, subfolder flag and callback, and its WaitFilter is replaced
                // only when the node supplies one.
                if (info.Paths.Contains(w.Folder, StringComparer.CurrentCultureIgnoreCase))
                {
                    w.Filters = new[] { ".tif" };
                    w.IncludeSub = info.IncludeSubDir;
                    if (waitFilter != null)
                        w.WaitFilter = waitFilter;
                    w.ReadyCall = commitCall;
                    return true;
                }
                else
                {
                    w.Dispose();
                    _watch.RemoveAt(_watch.FindIndex(p => p.Watcher == w));
                    return false;
                }
            }).ToList();
            //添加了新的
            var diffFolder = info.Paths.Except(listfolders.Select(o => o.Watcher.Folder));
            // If construction or Init throws, the folder is left unwatched; since it is then
            // absent from _watch, the next reset of the node tries it again.
            foreach (var item in diffFolder)
            {
                TimeSpan ins = TimeSpan.FromMilliseconds(Interval);
                try
                {
                    // ReadyFilter lets only files that still exist when they become ready reach
                    // the callback.
                    var w = new FolderWatcher()
                    {
                        Filters = new string[] { ".tif" },
                        Interval = ins,
                        IncludeSub = info.IncludeSubDir,
                        ErrorCall = fault => Watcher_Error(nodeID, fault),
                        ReadyCall = commitCall,
                        WaitFilter = waitFilter,
                        ReadyFilter = File.Exists,
                    };
                    w.Init(item);
                    _watch.Add(new FolderPair { NodeID = nodeID, Watcher = w });
                }
                catch { }//ignore exceptions
            }
        }

        /// <summary>
        /// A node on hold loses its watchers and handler; otherwise it is added or brought up to
        /// date, so the same call serves start-up and every change event.
        /// </summary>
        private void ResetNode(NodeBase<NodeHF2Detail> node)
        {
            var process = node.Service<INodeProcess>();
            if (process.Hold)
                RemoveNode(node);
            else
                AddNode(node);
        }

        /// <summary>
        /// Tries to bring a faulted watcher back; if reactivation throws, the exception is dropped.
        /// </summary>
        private void Watcher_Error(int nodeID, FolderWatcher.WatchFault fault)
        {
            try
            {
                fault.Reactivate();
            }
            catch { }
        }

        /// <summary>
        /// Only the node ID is kept from the event. The node is reloaded on the task thread, so the
        /// reset works on its stored state at that moment, and a node that can no longer be loaded
        /// is skipped.
        /// </summary>
        private void OnNodeHF2Changed(object src, NodeHF2Changed args)
        {
            int nodeID = args.Node.ID;
            _task.QueueItem(_ =>
            {
                using (var db = DBContext.Default())
                {
                    var node = (NodeBase<NodeHF2Detail>)db.TryLoadNode(nodeID);
                    if (node != null)
                        ResetNode(node);
                }
            });
        }

        public void Start()
        {
            var sf = ExtPoint.Services;
            // Subscribing before the initial load means a change raised while existing nodes are
            // being set up is queued rather than missed.
            sf.Connect<NodeHF2Changed>(OnNodeHF2Changed);
            using (var db = DBContext.Default())
            {
                var list = db.LoadNodeByType((sbyte)MimeTypes.HotFolder2).Cast<NodeBase<NodeHF2Detail>>();
                foreach (var node in list)
                {
                    // These initial resets run on the calling thread, not on the task.
                    ResetNode(node);
                }
            }
        }

        public void Stop()
        {
            var sf = ExtPoint.Services;
            sf.Disconnect<NodeHF2Changed>(OnNodeHF2Changed);
            // Disposal of all watchers is queued on the same task as the change handlers instead
            // of running directly.
            _task.QueueItem(_ =>
            {
                foreach (var p in _watch)
                    p.Watcher.Dispose();
                _watch.Clear();
            });
        }
    }
}
