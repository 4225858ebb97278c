/*
 * SolvoVio is a remoting singleton that the server process builds, initializes and publishes under
 * the URI "SolvoVio". Client processes reach it through Instance, which falls back to connecting
 * over TCP on local ports 9090 to 9099. Job and process requests go to a COM shell created fresh
 * on each access. Operation start and finish calls read the process JDF file under JobRoot, fire
 * pre and post extension events around the work, and pass produced resources on to the next nodes.
 * The file also holds two extension services that register themselves through ExtMain, and a
 * helper that merges a page's spot colours with a global spot table.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Runtime.Remoting;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Stock;
using System.Collections;
using System.Collections.Generic;
using EventSys;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Ext;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JobSvc;
using Beldevo.Brabetra.EventSvc;
using System.Runtime.Remoting.Channels;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Client;
using System.Runtime.Remoting.Lifetime;
using Beldevo.Collections;
using System.Reflection;
using Beldevo.Brabetra.JTP;
using JTPClass = Beldevo.Brabetra.JTP.JTPClass;
using Beldevo.Threading;
using System.Linq;
using COORDINATORLib;
using System.Security.Permissions;
using Brabetra.Cache;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// Asserts full trust so that code-access checks made by members of this class are not stopped
    /// by less trusted callers further up the stack.
    /// </summary>
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    public class SolvoVio : MarshalByRefObject
    {
        #region Events

        /// <summary>
        /// Client is notified when server shutdown during busy
        /// </summary>
        public event EventHandler OnShutdown;
        #endregion

        #region Members

        /// <summary>
        /// Maps a job ID to its TicketClass, created lazily. Reads and writes go through SyncRoot
        /// in JobLock and DeleteJob.
        /// </summary>
        protected Hashtable _jobLock = new Hashtable(12);

        /// <summary>
        /// Root folder of jobs
        /// </summary>
        protected string _jobRoot;

        /// <summary>
        /// Alias of root folder of jobs
        /// </summary>
        protected string _jobAlias;
        /// <summary>
        /// Receives the internal operation-start notice in StartProc. Shutdown sets it to null, so
        /// StartProc must not run after Shutdown.
        /// </summary>
        protected ISequEvent _event;
        /// <summary>
        /// Set near the end of Init and disposed in Shutdown when not null.
        /// </summary>
        protected GarbageCollection garbageC;

        /// <summary>
        /// Holds the live object in the server process, or the remoting proxy that CreateClient
        /// cached in a client process.
        /// </summary>
        protected static SolvoVio _inst;

        /// <summary>
        /// Reads both job folders from configuration once at construction. A missing key leaves the
        /// field null.
        /// </summary>
        protected SolvoVio(ISequEvent lord)
        {
            _jobRoot = _key.GetString("JobPath", null) ;
            _jobAlias = _key.GetString("JobAliasPath", null);
            _event = lord;
        }

        /// <summary>
        /// Init runs before Marshal, so the object is reachable under the URI only after its
        /// services and plugins are registered and the startup event has fired.
        /// </summary>
        internal static void PublishServer(ISequEvent lord)
        {
            _inst = new SolvoVio(lord);
            _inst.Init();
            RemotingServices.Marshal(_inst, "SolvoVio"); //Published as singleton remote object
        }

        /// <summary>
        /// Calls svc.Process and returns its result unchanged.
        /// </summary>
        public object ProcessService(IServerService svc)
        {
            return svc.Process();
        }
        #endregion

        /// <summary>
        /// A null lease gives the published singleton an unlimited lifetime, so remoting never
        /// disconnects it for lease expiry.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Public attributes
        /// <summary>
        /// Holding the lock while checking and inserting makes concurrent first calls for the same
        /// job get one shared ticket. Later calls return that same object until DeleteJob removes
        /// it.
        /// </summary>
        public JobSvc.TicketClass JobLock(int JobID)
        {
            lock (_jobLock.SyncRoot)
            {
                if (!_jobLock.ContainsKey(JobID))
                    _jobLock[JobID] = new JobSvc.TicketClass(JobID);
                return (JobSvc.TicketClass)_jobLock[JobID];
            }
        }

        /// <summary>
        /// Formatting with "{0}" turns a missing setting into an empty string rather than null.
        /// </summary>
        public string ServerSetup { get { return string.Format(@"{0}", _key.GetString("Server_SetupDir", null)); } }

        //Server root, maybe in form of UNC
        public string ServerRoot
        {
            // With Server "srv" and NetShare "data" this gives \\srv\data. If NetShare is itself
            // rooted, Path.Combine returns NetShare alone.
            get { return Path.Combine(string.Format(@"\\{0}", _key.GetString("Server", null)), _key.GetString("NetShare", null)); }
        }

        public string UploadRoot
        {
            // With Server "srv" this gives \\srv\Upload.
            get { return string.Format(@"\\{0}\{1}", _key.GetString("Server", null), "Upload"); }
        }

        // 0xffffffff => 00000000~ffffffff
        // JobRoot + '\jdfid.jdf', JobRoot + '\jdfid\'
        public string JobRoot
        {
            get { return _jobRoot; }
        }

        public GarbageCollection gc
        {
            get { return garbageC; }
        }
        #endregion

        public string JobAlias
        {
            get { return _jobAlias; }
        }

        public string UploadPath(string user)
        {
            // The x8 format has no effect on a string argument, so user "alice" yields
            // \\srv\Upload\alice\ with a trailing backslash.
            return string.Format(@"{0}\{1:x8}\", UploadRoot, user);
        }

        //For Client use only
        public IConfigSet Config
        {
            get { return _key; }
        }

        /// <summary>
        /// The file name is the process ID as eight hex digits; ProcID 255 loads
        /// JobRoot\000000ff.jdf. Load errors propagate to the caller.
        /// </summary>
        internal XmlElement ProcJdf(int ProcID)
        {
            XmlDocument doc = new XmlDocFile(); ;
            doc.Load(string.Format(@"{0}\{1:x8}.jdf", JobRoot, ProcID));
            return doc.DocumentElement;
        }

        /// <summary>
        /// Reads ConfigSet.Instance on every access and caches nothing here.
        /// </summary>
        internal ConfigSet _key
        {
            get { return ConfigSet.Instance; }
        }

        /// <summary>
        /// In the server process the probe succeeds locally. When _inst is null, or its remote
        /// server has gone away, the probe throws and a new connection is tried.
        /// </summary>
        public static SolvoVio Instance
        {
            get
            {
                try
                {
                    _inst.ProbeServer();
                    return _inst;
                }
                catch
                {
                    return CreateClient(); //Use in client process
                }
            }
        }
        /// <summary>
        /// JobID 26 gives JobRoot\0000001a\ with a trailing backslash.
        /// </summary>
        public static string JobPath(int JobID)
        {
            return string.Format(@"{0}\{1:x8}\", Instance.JobRoot, JobID);
        }

        /// <summary>
        /// Unlike JobPath, the name is appended as is, with no hex formatting and no trailing
        /// backslash.
        /// </summary>
        public static string JobAliasPath(string jobName)
        {
            return Instance.JobAlias + "\\" + jobName;
        }

        #region Client AP
        /// <summary>
        /// The last three shell arguments are always empty strings. Any nonzero code throws, and
        /// the unsigned ID is cast back to int.
        /// </summary>
        public int CreateJob(string name, int userID, string comment, string billNo)
        {
            uint id;
            uint result = _client.CreateJob(out id, name, (uint)userID, comment, billNo, "", "", "");
            if (result != 0)
                throw new Exception(string.Format("Fail to create job, code=[{0}]", result));
            return (int)id;
        }

        /// <summary>
        /// Node IDs are collected in a snapshot transaction and each node is deleted through the
        /// AtomicDB delete entry. The wrapper service is asked next, and the COM delete runs only
        /// if the wrapper returned 0. Any nonzero code throws, so a normal return is always 0.
        /// </summary>
        public int DeleteJob(int id)
        {
            // ToList forces the query to run inside the transaction callback rather than after it.
            var nodeIDs = DBTrans.Snapshot().AutoCommit(id, (db, jobID) => db.NodeIDsFromJob(jobID).ToList());
            var nodes = ExtPoint.Services.Atomic<AtomicDB>().Find<AtomicNode.Delete>();
            foreach (var nodeID in nodeIDs)
                nodes(nodeID);

            var result = ExtPoint.Services.Find<IWrapperJob>().DelJob(id);
            if (result == 0)
                result = (int)_client.DelJob((uint)id);
            if (result != 0)
                throw new Exception(result.ToString());
            
            //remove lock entity.
            lock (_jobLock.SyncRoot)
            {
                // Drops the ticket so the table does not keep entries for deleted jobs.
                _jobLock.Remove(id);
            }
            //refresh ProcessList map
            ProcessList.refreshMap();
            return result;
        }

        /// <summary>
        /// Returns the shell's code as an int without throwing on failure.
        /// </summary>
        public int ChangePriority(int ProcID, byte Priority)
        {
            return (int)_client.UpdateProcPrio((uint)ProcID, Priority);
        }

        public int AbortProcess(int ProcID)
        {
            return (int)_client.CancelProc((uint)ProcID);
        }

        public int CommitProcess(int jobID, string jdf, int Priority, string Comment, int userID)
        {
            uint id = 0;
            // Priority and userID are cast to byte; in an unchecked context 300 becomes 44.
            uint result = _client.SubmitProc(ref id, (uint)jobID, jdf, (byte)Priority, Comment, (byte)userID);
            if (result != 0)
            {
                Debug.WriteLine(string.Format("Fail to submit process, code=[{0}]", result));
                throw new Exception(string.Format("Fail to submit process, code=[{0}]", result));
            }
            return (int)id;
        }

        /// <summary>
        /// Each read creates a new COM shell, so every client call above talks to its own instance.
        /// </summary>
        protected IClient _client
        {
            get
            {
                return new ShellForClientClass();
            }
        }

        /// <summary>
        /// Tries ports 9090 to 9099 in order and caches the first proxy whose probe succeeds.
        /// Connect alone builds a proxy without contacting the server, so the ProbeServer round
        /// trip confirms it. After ten failures it throws.
        /// </summary>
        public static SolvoVio CreateClient()
        {
            for (int i = 0; i < 10; i++)
            {
                string url = string.Format(@"tcp://localhost:{0}/SolvoVio", 9090 + i);
                try
                {
                    _inst = (SolvoVio)RemotingServices.Connect(typeof(SolvoVio), url);
                    _inst.ProbeServer();
                    return _inst;
                }
                catch
                {
                    //Server not active, ignore
                }
            }
            throw ExceptionBase.Instance(-1, "Server not active");
        }

        /// <summary>
        /// Only the fact that the call completes matters; callers ignore the value.
        /// </summary>
        public int ProbeServer()
        {
            return 9090;
        }

        /// <summary>
        /// Peeks the event queue from the given ID without removing anything.
        /// </summary>
        public EventSys.QueuedEvent[] FetchEvents(int fromID)
        {
            return Beldevo.Brabetra.EventSvc.EventMan.Queue.Peek(fromID);
        }

        #endregion

        #region Server internal
        /// <summary>
        /// Scans the folder of the executing assembly for *.ext.dll. The query is lazy, so each
        /// file is loaded during the foreach, and a failed load stops the remaining files.
        /// </summary>
        static void LoadPlugins()
        {
            string dir = Assembly.GetExecutingAssembly().Location;
            dir = Path.GetDirectoryName(dir);
            string dllPattern = "*.ext.dll";
            string[] files = Directory.GetFiles(dir, dllPattern);
            var assemblies = from file in files
                            select Assembly.LoadFile(file);
            foreach (var asm in assemblies)
                ExtPoint.LoadPlugins(asm);
        }

        /// <summary>
        /// Adds the host's share as a Path entry with IncludeSubPath under SourceFilePathPool in
        /// ServerRoot\SysData\config.cfg. It saves only when the entry is new.
        /// </summary>
        private void AddBeldevoSharePath() 
        {
            // Uses the IConfigSet that Init registers before the startup event fires.
            var cfg = ExtPoint.Services.Find<IConfigSet>();
            var hostname = cfg.GetString("Server", null);
            var beldevoShare = string.Format(@"\\{0}\FounderShare", hostname);
            var cfgFile = Path.Combine(ServerRoot, @"SysData\config.cfg");
            var doc = new XmlDocument();
            doc.Load(cfgFile);
            var basepathPool = (XmlElement)doc.DocumentElement.SelectSingleNode("SourceFilePathPool");
            var paths = from XmlElement e in basepathPool.SelectNodes("Path")
                        select e.GetAttribute("URL");
            // The match ignores case, so \\SRV\... and \\srv\... count as the same share.
            if (paths.Contains(beldevoShare, StringComparer.OrdinalIgnoreCase))
                return;//already configured.
            var xe_path = doc.CreateElement("Path");
            xe_path.SetAttribute("IncludeSubPath", "true");
            xe_path.SetAttribute("URL", beldevoShare);
            basepathPool.AppendChild(xe_path);
            doc.Save(cfgFile);
        }

        /// <summary>
        /// Order matters here. The startup handler is connected first so it sees the final Fire.
        /// Core services are registered before plugins are loaded and ExtPoint.Initial runs.
        /// </summary>
        protected void Init()
        {
            // Starts the MSDTC service on a pool thread if it is not running. Init does not wait
            // for it, and any error is ignored.
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(s =>
            {
                try
                {
                    var msdtc = new System.ServiceProcess.ServiceController("MSDTC");
                    if (msdtc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                        msdtc.Start();
                }
                catch { }
            }, null);
            // Each startup event queues the share update on a pool thread; a failure is only
            // traced.
            ExtPoint.Services.Connect<ServerStartupArgs>((o, a) =>
            {
                System.Threading.ThreadPool.UnsafeQueueUserWorkItem(s =>
                {
                    try
                    { AddBeldevoSharePath(); }
                    catch
                    {
                        Trace.WriteLine("Failed to add BeldevoShare to SourceFilePool");
                    }

                }, null);
            });
            ExtPoint.LoadPlugins(Assembly.GetExecutingAssembly());
            ExtPoint.Services.Register(LockShop.DefaultShop());
            ExtPoint.Services.Register((ISystemPath)new SystemPath());
            ExtPoint.Services.Register<IConfigSet>(Config);
            ExtPoint.Services.Register<IFilterFlowRes>(new Beldevo.Brabetra.Stock.FilterFlowResImp());
            // Builds a context from the current one when there is one, otherwise from the fixed
            // local connection string.
            ExtPoint.Services.Register<DBContext>(hub =>
            {
                var db = DBContext.Current;
                if (db != null)
                    return new DBContext(db);
                else
                    return new DBContext("Data Source=.;Initial Catalog=Elecroc;Integrated Security=True");
            });
            ExtPoint.Services.Register<IAsyncOP>(hub => new AsyncOPDef());

            // Returns false while AtomicDB is not yet available, and true once DeleteJob is
            // registered as its job-delete entry.
            ExtPoint.InitCall(() =>
            {
                var atomic = ExtPoint.Services.Atomic<AtomicDB>();
                if (atomic == null)
                    return false;
                atomic.Register((AtomicDB.DelJob)DeleteJob);
                return true;
            });

            // The first resolution loads the JTP records and creates the "JTPS" cache keyed by
            // JTPID. A null or empty load initializes it with null. Later resolutions only fetch
            // the existing cache.
            ExtPoint.Services.Register<IIntKeyCache<JTPClass>>(hub => {
                if (!CacheManager.Current.Constains("JTPS"))
                {
                    JTPClass[] jtps;
                    using (var db = DBContext.Default())
                        jtps = db.LoadJTP();
                    CacheManager.Current.CreateIntKeyCache<JTPClass>("JTPS").Initialize(
                        !(jtps != null && jtps.Length != 0) ? null : jtps.Select(o=>
                            new CacheItem<int, JTPClass>()
                            {
                                 Key = o.JTPID,
                                 Value = o
                            }).ToArray());
                }
                var cache = CacheManager.Current.Fetch<IIntKeyCache<JTPClass>>("JTPS");
                return cache;
            });

            LoadPlugins();
            garbageC = GarbageCollection.GetInstance();
            ExtPoint.Initial();
            ExtPoint.Services.Fire<ServerStartupArgs>(this, null);
        }

        /// <summary>
        /// Disconnecting first stops new remote calls before scanners stop, extensions and
        /// OnShutdown handlers are notified, statics are cleared and configuration is closed. With
        /// _inst null, a later Instance read goes to CreateClient.
        /// </summary>
        internal void Shutdown()
        {
            RemotingServices.Disconnect(this);

            HFScanner.Instance().Shutdown();
            OutputHFScanner.Instance().Shutdown();
            ExtPoint.Services.Fire<ServerShutdownArgs>(this, null);
            if (OnShutdown != null)
                OnShutdown(this, null);
            _event = null;
            _inst = null;
            if (null != garbageC)
                garbageC.Dispose();
            ConfigSet.Instance.Close();
        }

        #endregion

        #region Node support

        /// <summary>
        /// Fires the pre event, sends the internal submit notice, then fires the post event, all
        /// with the IDs parsed from the process JDF.
        /// </summary>
        internal void StartProc(int JobID, int ProcID)
        {
            int OperID, JTPID;
            ParseProc(ProcID, out JTPID, out OperID);

            ExtPoint.Services.Fire<PreOperStartArgs>(new PreOperStartArgs() { OperID = OperID, ProcID = ProcID, JobID = JobID });

            //internal notification
            _event.SubmitOp((uint)JobID, (uint)ProcID, (uint)OperID, (uint)JTPID);

            ExtPoint.Services.Fire<PostOperStartArgs>(new PostOperStartArgs() { OperID = OperID, ProcID = ProcID, JobID = JobID });
        }

        /// <summary>
        /// Takes the child JDF element's ID, skips its first three characters and splits at the
        /// first underscore; "abc12_7" gives JTPID 12 and OperID 7. With no underscore,
        /// Substring(0, -1) throws.
        /// </summary>
        protected void ParseProc(int ProcID, out int JTPID, out int OperID)
        {
            var jdf = ProcJdf(ProcID);
            var nc = (XmlElement)jdf.SelectSingleNode("JDF");
            string JTPOper = nc.GetAttribute("ID").Substring(3);
            int pos = JTPOper.IndexOf('_');
            JTPID = XmlConvert.ToInt32(JTPOper.Substring(0, pos));
            OperID = XmlConvert.ToInt32(JTPOper.Substring(pos + 1));
        }

        /// <summary>
        /// Called from Server to finish an operation
        /// </summary>
        internal void OpOver(int JobID, int ProcID, int OperID, int Result)
        {
            ExtPoint.Services.Fire<PreOperFinishArgs>(new PreOperFinishArgs() { OperID = OperID, ProcID = ProcID, JobID = JobID });

            var jdf = ProcJdf(ProcID);
            var nodeID = GetNodeRowID(jdf);
            var nodes = GenOperRes(nodeID, JobID, ProcID, Result, jdf);
            if (nodes.Count > 0)
                CommitHelper.FlowNext(nodeID, ProcID, Result, nodes);//Modify node flow

            ExtPoint.Services.Fire<PostOperFinishArgs>(new PostOperFinishArgs() { OperID = OperID, ProcID = ProcID, JobID = JobID });
        }

        /// <summary>
        /// Does the same as OpOver but fires no post-finish event.
        /// </summary>
        internal void OpPageOver(int JobID, int ProcID, int OperID, int Result)
        {
            ExtPoint.Services.Fire<PreOperFinishArgs>(new PreOperFinishArgs() { OperID = OperID, ProcID = ProcID, JobID = JobID });

            var jdf = ProcJdf(ProcID);
            var nodeID = GetNodeRowID(jdf);
            var nodes = GenOperRes(nodeID, JobID, ProcID, Result, jdf);
            if (nodes.Count > 0)
                CommitHelper.FlowNext(nodeID, ProcID, Result, nodes);//Modify node flow
        }

        /// <summary>
        /// First deletes each in_Pdl file whose name without extension ends in "_ofd" as tested by
        /// Right(4). "C:\x\a_ofd.pdf" becomes "C:\x\a_ofd" and is deleted if it exists.
        /// </summary>
        private List<int> GenOperRes(int nodeID, int JobID, int ProcID, int Result, XmlElement jdf)
        {

            var poolEle = jdf.SelectSingleNode("ResourcePool");
            var pdlRun = poolEle.SelectNodes("RunList[@ID='in_Pdl']//FileSpec");
            foreach (XmlNode pdlFile in pdlRun)
            {
                string fileName = pdlFile.Attributes["FileName"].Value.ToString();
                string newFile = System.IO.Path.ChangeExtension(pdlFile.Attributes["FileName"].Value.ToString(), null);
                if (!string.IsNullOrEmpty(newFile))
                {
                    if (newFile.Right(4).Equals("_ofd"))
                    {
                        if (System.IO.File.Exists(fileName))
                            System.IO.File.Delete(fileName);
                    }
                }
            }


            // A node without an INodeProcessJDF service yields an empty list, so the caller skips
            // FlowNext. Otherwise its outputs are merged into the node's resource list and saved,
            // and their IDs are returned.
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                var node = db.LoadNode(nodeID);
                var op = node.Service<INodeProcessJDF>();

                if (op==null)
                    return new List<int>(0);
                var tmps = op.ReadOutput(db, new OperResult() { JobID = JobID, ProcID = ProcID, Result = Result, JDF = jdf });
                node.Service<INodeResList>().Merge(tmps);
                db.SubmitChanges();
                return (from r in tmps select r.ID).ToList();
            });
        }

        /// <summary>
        /// Root ID "Node42" gives 42. The assert runs only in debug builds, and int.Parse throws on
        /// a non-numeric remainder.
        /// </summary>
        public static int GetNodeRowID(XmlElement jdf)
        {
            string node = jdf.GetAttribute("ID");
            Debug.Assert(node.StartsWith("Node"));
            return int.Parse(node.Substring(4));//NODEID
        }

        #endregion

        #region 图件交换
        /// <summary>
        /// The job's write lock is released in finally, even when the guarded block throws.
        /// </summary>
        internal void WritePage(int jobID, int procID, int nodeID, string pdlFile, int pageNo
            , string pdfFile, int FileSize, float x0, float y0, float x1, float y1, string sepColors)
        {
            JobService svc = new JobService(jobID);
            svc.AcquireService(Beldevo.Brabetra.JobSvc.TicketSvc.LockLevel.Write, -1);
            try
            {
            }
            finally
            {
                svc.ReleaseService();
            }
        }

        internal void AddSpot(int jobID, string pdfFile, string spotName, float c, float m, float y, float k)
        {
        }

        #endregion

        #region Spot samples
        /// <summary>
        /// Entries are split on '|', and each may carry a page number after a newline, defaulting
        /// to 1. "a.pdf\n3|b.pdf" gives (a.pdf, 3) and (b.pdf, 1).
        /// </summary>
        internal ISpotList PageSpot(int jobID, string files)
        {
            var fs = files.Split(new char[] { '|' });
            var list = new SpotListImp();
            using (var db = DBContext.Default())
            {
                for (int i = 0; i < fs.Length; i++)
                {
                    var name_no = fs[i].Split('\n');
                    int pageNo = 1;
                    if (name_no.Length > 1)
                        pageNo = int.Parse(name_no[1]);
                    var resName = PageFile.BuildName(name_no[0], pageNo);
                    var pages = db.TryLoadByName<PageFile>(resName);
                    pages.FillSpot(list);
                }
            }
            // Adds the fixed proof spot with c and m of 0.5 when no page supplied it.
            if (!list.HasSpot("PROOF200402041614"))
                list.AddSpot(new SpotRec() { name = "PROOF200402041614", c = 0.5f, m = 0.5f });
            return list;
        }

        #endregion
    }

    /// <summary>
    /// 内医的JTP服务
    /// </summary>
    [ElecrocExtension]
    class JTPControl : IJTPControl
    {
        /// <summary>
        /// Registers one shared instance in the given hub.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IJTPControl>(new JTPControl());
        }
        /// <summary>
        /// Each call creates its own COM shell and releases it in finally when it is a COM object.
        /// The shell's out code is returned as an int.
        /// </summary>
        public int StartJTP(int jtpID)
        {
            ShellForServerClass shell = new ShellForServerClass();
            try
            {
                uint result;
                shell.StartJTP((uint)jtpID, out result);
                return (int)result;
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(shell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(shell);
            }
        }

        public int StopJTP(int jtpID)
        {
            ShellForServerClass shell = new ShellForServerClass();
            try
            {
                uint result;
                shell.StopJTP((uint)jtpID, out result);
                return (int)result;
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(shell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(shell);
            }
        }
    }

    /// <summary>
    /// 提交工艺
    /// </summary>
    [ElecrocExtension]
    class OperService : Beldevo.Brabetra.JTP.IOperService
    {
        /// <summary>
        /// Puts a doctype pointing at the server's JDF.DTD on the document and saves it as a
        /// GUID-named file in the job folder. The path is submitted, and the file is deleted after
        /// CommitProcess returns.
        /// </summary>
        public int Submit(int jobID, System.Xml.XmlElement jdf, int Priority, string Comment)
        {
            var doc = jdf.OwnerDocument;
            var jdt = doc.DocumentType;
            // A document can hold only one DocumentType node, so any existing one is removed
            // before the new one is inserted.
            if (jdt != null)
                jdt.ParentNode.RemoveChild(jdt);
            var dtd = SolvoVio.Instance.ServerRoot + @"\sysdata\JDF.DTD";
            jdt = doc.CreateDocumentType("JDF", null, dtd, null);
            doc.InsertBefore(jdt, doc.DocumentElement);
            var jdfFile = Path.Combine(SolvoVio.JobPath(jobID), Guid.NewGuid() + ".xml");
            doc.Save(jdfFile);

            var userID = UserContext.UserID();

            var id = SolvoVio.Instance.CommitProcess(jobID, jdfFile, Priority, Comment, userID);
            File.Delete(jdfFile);
            return id;
        }

        public int AbortProcess(int ProcID)
        {
            return SolvoVio.Instance.AbortProcess(ProcID);
        }

        /// <summary>
        /// Registers one shared instance in the given hub.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<Beldevo.Brabetra.JTP.IOperService>(new OperService());
        }
    }

    //Spot samples support
    public static class PageSpotExtension 
    {
        /// <summary>
        /// Any failure reading the global table yields an empty list, so every spot falls back to
        /// the page's own values.
        /// </summary>
        public static SpotListImp GlobalSpot(string[] spots)
        {
            try
            {
                return SpotTable.Select(spots);
            }
            catch
            {
                return new SpotListImp();
            }
        }

        /// <summary>
        /// When SpotUsage is not 1, a spot found in the global table is taken from it. Otherwise a
        /// record is built from the page's four colour values with angle 75 and output on. With
        /// usage 1, every spot uses the page values.
        /// </summary>
        public static void FillSpot(this PageFile page, SpotListImp list)
        {
            var info = page.CopyInfo();
            var usage = info.SpotUsage;
            var pdfSpots = info.Spots;
            var globalSpots = GlobalSpot(pdfSpots.Keys.ToArray());
            foreach (var pdfSpot in pdfSpots)
            {
                if (usage != 1)
                {
                    if (globalSpots.HasSpot(pdfSpot.Key))
                    {
                        list.AddSpot(globalSpots[pdfSpot.Key]);
                        continue;
                    }
                }
                list.AddSpot(new SpotRec()
                                 {
                                     name = pdfSpot.Key,
                                     c = pdfSpot.Value[0],
                                     m = pdfSpot.Value[1],
                                     y = pdfSpot.Value[2],
                                     k = pdfSpot.Value[3],
                                     angle = 75.0f,
                                     output = true
                                 });
            }
        }
    }
}
