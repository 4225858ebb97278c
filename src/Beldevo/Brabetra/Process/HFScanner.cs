/*
 * HFScanner keeps a folder watcher for each path of each node loaded by type -1, and commits the
 * files those watchers report as ready. Start subscribes to node-change events and queues a first
 * pass on _task; every later add, remove or stop is also queued there. When files are ready, they
 * pass the node's commit filter and then its IHFFileFilter service. They are then loaded or
 * created as SrcFile rows under the node's input lock, and only new or re-stamped files are
 * merged, marked latest and flowed on with the node's priority. Held nodes lose their watchers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Beldevo.Collections;
using Beldevo.Threading;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
	public class HFScanner
	{
		/// <summary>
		/// Milliseconds; read only when a new watcher is built, so existing watchers keep their old
		/// interval.
		/// </summary>
		int _nInterval;
		//The files watched
		List<FolderPair> _watch = new List<FolderPair>();
		/// <summary>
		/// Every change to _watch is queued here rather than made directly in event handlers.
		/// </summary>
		TaskThread _task = new TaskThread();
		//Ignore the difference between lower and upper caps
		public static readonly StringComparer PathComparer = StringComparer.CurrentCultureIgnoreCase;

		public HFScanner()
		{
		}

		public int Interval
		{
			get { return _nInterval; }
			set { _nInterval = value; }
		}

		static IEnumerable<NodeBase<NodeHFDetail>> HFNodes(DBContext db)
		{
			return db.LoadNodeByType(-1).Cast<NodeBase<NodeHFDetail>>();
		}

		/// <summary>
		/// With no IHFFileFilter service, the files pass through unchanged.
		/// </summary>
		static IEnumerable<string> NodeFilter(INode node, IEnumerable<string> files)
		{
			IHFFileFilter ff = node.Resolver().Services.Find<IHFFileFilter>();
			if (ff != null)
				files = ff.Filter(files);
			return files;
		}
		//当“文件节点”中的文件监视模块发现新文件时触发.
		//commit the new file
		IList<int> CommitFiles(int nodeID, IEnumerable<string> fileColl)//return the id list of succeed commited file
		{
			int nPrior;
			// This context only checks that the node exists and is not held, filters the files and
			// reads the priority; it is disposed before UpdateInput opens its own transaction.
			using (var db = DBContext.Default())
			{
				INode node = db.TryLoadNode(nodeID);
				if (node==null)
					return new List<int>(0);
				INodeProcess proc = node.Service<INodeProcess>();
				if (proc.Hold)
					return new List<int>(0);
				// ToList runs the filter now, while this context is still open, instead of lazily
				// later.
				fileColl = NodeFilter(node, fileColl).ToList();
				var info = (NodeHFDetail)node.CopyInfo();
				nPrior = info.Priority;
			}
			var lstID = UpdateInput(nodeID, fileColl);
			// Each ID is flowed on by itself; for example, IDs {5,7} give FlowNext(nodeID,[5],p)
			// and FlowNext(nodeID,[7],p), and their results are concatenated.
			return lstID.SelectMany(id => CommitHelper.FlowNext(nodeID, new[]{id}, nPrior)).ToList();
		}

		List<int> UpdateInput(int nodeID, IEnumerable<string> input)
		{
			// The stamp check, merge and mark all run while the lock for this node is held.
			using (NodeLocker.LockResIn(nodeID))
				return DBTrans.Snapshot().AutoSubmit(input,
					(db, files) =>
					{
						INode node = db.TryLoadNode(nodeID);
						// The node may have been deleted since CommitFiles checked it.
						if (node == null)
							return new List<int>(0);
						INodeProcess proc = node.Service<INodeProcess>();
						var srcFiles = LoadSrcFile(db, files).ToList();
						// Newly created rows are submitted before their IDs are passed to
						// ResInRef.
						db.SubmitChanges();
						var nodeRef = node.Service<INodeProcess2>();
						var resRef = nodeRef.ResInRef(srcFiles.Select(o => o.ID))
							.ToDictionary(o => o.ResID, o => o.Stamp);
						//直接根据文件夹判断文件是否已经在数据库中存在, 对于instack中的节点前提条件之一是此节点为元节点!
						//filter out the files which already in database
						srcFiles = srcFiles.Where(o =>
							{
								// A file is kept when the node has no stamp for it or its current
								// stamp differs; for example, 10:00 recorded against 10:05 now
								// keeps it, while equal stamps drop it.
								DateTime? nstamp;
								if (!resRef.TryGetValue(o.ID, out nstamp))
									return true;
								DateTime stamp = o.Stamp();
								return (stamp != nstamp);
							}).ToList();
						//merge file resource, return the IDs which had been commit an version to KB
						proc.Merge(srcFiles.Cast<IResource>());
						nodeRef.MarkLatest(srcFiles);
						return srcFiles.Select(o => o.ID).ToList();
					});
		}

		/// <summary>
		/// Lazy: rows are loaded or created only as the caller enumerates, and PathName is set only
		/// on newly created ones.
		/// </summary>
		IEnumerable<SrcFile> LoadSrcFile(DBContext db, IEnumerable<string> files)
		{
			return files.Select(s =>
				{
					var file = db.LoadOrCreate<SrcFile>(1, s);
					if (file.IsCreated())
						file.PathName = s;
					return file;
				});
		}

		void RemoveNode(NodeBase<NodeHFDetail> node)
		{
			// The Select disposes matching watchers as a side effect, so it must run exactly once;
			// the ToList below does that before any RemoveAt.
			var ls = _watch.Select((w, inx) =>
				{
					if (w.NodeID == node.ID)
					{
						w.Watcher.Dispose();
						return inx;
					}
					else
						return -1;
				})
				.Where(inx => inx >= 0);
			// Indices are removed highest first so the lower ones stay valid; for example, matches
			// at 1 and 3 remove 3 and then 1.
			foreach (int inx in ls.Reverse().ToList())
			{
				_watch.RemoveAt(inx);
			}
		}

		/// <summary>
		/// Updates the node's existing watchers whose folder is still listed, drops the rest, and
		/// adds watchers for listed paths that have none.
		/// </summary>
		void AddNode(NodeBase<NodeHFDetail> node)
		{
			int nodeID = node.ID;
			NodeHFDetail info = node.CopyInfo();
			// A snapshot of this node's entries, taken before the Where below removes some of them
			// from _watch.
			List<FolderPair> ls = _watch.Where((w, inx) => w.NodeID == nodeID).ToList();
			INodeHFFilters nodeFilters = node.Service<INodeHFFilters>();
			var waitFilter = nodeFilters.WaitFilter();
			var commitFilter = nodeFilters.CommitFilter();
			Action<IEnumerable<string>> commitCall;//Called when the ending of writing is determined
			// A commit filter runs before CommitFiles, which then also applies the IHFFileFilter
			// service.
			if (commitFilter != null)
				commitCall = files => CommitFiles(nodeID, commitFilter.Filter(files));
			else
				commitCall = files => CommitFiles(nodeID, files);
			//Modify the Watcher matched the folder
			//Remove previous watcher while its folder is not current present
			ls = ls.Where(o =>
				      {
					      FolderWatcher w = o.Watcher;
					      //修改
					      if (info.Paths.Contains(w.Folder, PathComparer))
					      {
						      w.Filters = info.Filters;
						      w.IncludeSub = info.IncludeSubDir;
						      w.postProcess = info.PostProcess;
						      // A null wait filter leaves the watcher's previous one in place.
						      if (waitFilter != null)
							      w.WaitFilter = waitFilter;
						      w.ReadyCall = commitCall;
						      return true;
					      }
					      else
					      {
						      w.Dispose();
						      // The entry is found by watcher reference, since FolderPair is a
						      // struct.
						      _watch.RemoveAt(_watch.FindIndex(p => p.Watcher == w));
						      return false;

					      }
				      }
				).ToList();
			// The ToList above has already applied every update and removal, so only paths still
			// without a watcher are left here.
			var paths = info.Paths.Except(from o in ls select o.Watcher.Folder);
			foreach (string path in paths)
			{
				TimeSpan time = TimeSpan.FromMilliseconds(Interval);
				// If construction or Init fails, no entry is added, so the path is tried again on
				// the node's next reset.
				try
				{
					var w = new FolderWatcher() { Filters = info.Filters, Interval = time, IncludeSub = info.IncludeSubDir, ErrorCall = fault => Watcher_Error(nodeID, fault), ReadyCall = commitCall, WaitFilter = waitFilter, ReadyFilter = File.Exists, postProcess = info.PostProcess };
					w.Init(path);
					_watch.Add(new FolderPair() { NodeID = nodeID, Watcher = w });
				}
				catch
				{
				} //Folder may not exist at present
			}
		}

		void ResetNode(NodeBase<NodeHFDetail> node, bool hold)
		{
			if (hold)
				RemoveNode(node);
			else
				AddNode(node);
		}

		//Process folder watching fault
		void Watcher_Error(int nodeID, FolderWatcher.WatchFault fault)
		{
			// The fault is logged, then the watcher is reactivated; a failure to reactivate is
			// swallowed.
			var trace = ExtPoint.Services.Find<TraceSource>();
			trace.TraceEvent(TraceEventType.Error, 555, fault.Fault.ToString());
			try
			{
				fault.Reactivate();
			}
			catch
			{
			}
		}

		void OnNodeHFChanged(object src, NodeHFChanged args)
		{
			INodeProcess proc = args.Node.Service<INodeProcess>();
			// The hold flag is taken from the event now, not from the node reloaded later on the
			// task.
			int nodeID = args.Node.ID; bool hold = proc.Hold;
			_task.QueueItem(state =>
				{
					using (var db = DBContext.Default())
					{
						var node = (NodeBase<NodeHFDetail>)(db.TryLoadNode(nodeID));
						if (node != null)
							ResetNode(node, hold);
					}
				});
		}

		void DoStart(object state)
		{
			using (var db = DBContext.Default())
				foreach (var node in db.LoadNodeByType(-1).Cast<NodeBase<NodeHFDetail>>())
				{
					INodeProcess proc = node.Service<INodeProcess>();
					ResetNode(node, proc.Hold);
				}
		}

		public void Start()
		{
			// Subscribing before queuing puts change events raised after this point behind the
			// first pass.
			ExtPoint.Services.Connect<NodeHFChanged>(OnNodeHFChanged);
			_task.QueueItem(DoStart);
		}

		public void Stop()
		{
			ExtPoint.Services.Disconnect<NodeHFChanged>(OnNodeHFChanged);
			// Disposal is queued on the same task as the resets instead of running on the caller's
			// thread.
			_task.QueueItem(state =>
				{
					foreach (var p in _watch)
						p.Watcher.Dispose();
					_watch.Clear();
				});
		}

		struct FolderPair
		{
			public int NodeID;
			public FolderWatcher Watcher;
		}
	}
}
