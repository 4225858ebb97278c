/*
 * TicketClass is the remotable per-job object that clients use to work on one job's nodes,
 * resources, surfaces, backups and cached files. It keeps the job id, which sets the job's shared
 * paths and scopes node queries, plus a TicketAssistant that receives this ticket and does most
 * resource, surface and cleanup work. Node creation runs inside a DBTrans.AutoCommit callback that
 * builds the node, numbers it with NextNodeID on the same context, submits it and returns its id.
 * Backup and restore go through a keyed packager found in ExtPoint.Services, with a per-name
 * folder under the server root. Callers can take a read or write lock on the ticket through
 * AcquireService.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.IO;

using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;
using Template = Beldevo.Brabetra.Backup.Template;


namespace Beldevo.Brabetra.JobSvc
{
    public partial class TicketClass : MarshalByRefObject
    {
        #region field

        /// <summary>
        /// Set only in the constructor. The paths, node queries and new nodes all use this value.
        /// </summary>
        protected int _jobID;

        /// <summary>
        /// Created in the constructor with this ticket. Many public and internal methods below only
        /// forward to it.
        /// </summary>
        TicketAssistant _assistant;

        #endregion

        #region aquire service

        /// <summary>
        /// The service object does the work with this ticket as its context, and its return value
        /// is passed straight back to the caller.
        /// </summary>
        public object ProcessService(TicketSvc.TicketService svc)
        {
            return svc.Process(this);
        }

        public void ClearImposeRegOp(int jobid, int nodeID)
        {
            _assistant.ClearImposeRegOp(jobid, nodeID);
        }

        #endregion

        #region shared path

        public int JobID
        {
            get { return _jobID; }
        }

        public string PathRoot
        {
            // PagePath and SurfacePath add their folder names with no separator, so they only
            // point inside the job folder if JobPath's result ends in one.
            get { return SolvoVio.JobPath(_jobID); }
        }

        public string PagePath
        {
            get { return PathRoot + "Pages"; }
        }

        public string SurfacePath
        {
            get { return PathRoot + "Surfaces"; }
        }

        #endregion

        #region service version atomic operation among agent

        /// <summary>
        /// One lock per ticket instance, shared by every caller that goes through AcquireService.
        /// </summary>
        protected MutualLock _lock = new MutualLock();

        public LockWrapper AcquireService(TicketSvc.LockLevel level, int time)
        {
            // Read maps to LockRead and Write to LockWrite, with the timeout passed through. Any
            // other level throws.
            if (level == TicketSvc.LockLevel.Read)
                return _lock.LockRead(time);
            else if (level == TicketSvc.LockLevel.Write)
                return _lock.LockWrite(time);
            else
                throw new Exception("Invalid level specified !");
        }

        #endregion

        #region node method

        protected int MaxImpliedNode
        {
            get { return 192; }
        }

        #endregion

        #region some nodeoper function

        public int[] NodeID()
        {
            using (DBContext db = DBContext.Default())
            {
                // ToArray runs the query while the context is still open; a lazy sequence returned
                // from inside the using block would be read after disposal.
                return db.NodeIDsFromJob(JobID).ToArray();
            }
        }

        internal int NextNodeID(DBContext db)
        {
            // Takes the caller's context so the read happens in the same AutoCommit callback that
            // adds the new node.
            var nodes = from o in db.Nodes()
                        where o.JobID == JobID
                        select o.NodeID;
            // Max is only called on a non-empty list, because Max on an empty sequence throws.
            // Example: existing ids 193 and 195 give 196, and a job with no nodes gives 192 + 1 =
            // 193.
            var list = nodes.ToList();
            if (list.Count > 0)
                return list.Max() + 1;
            else
                return MaxImpliedNode + 1;
        }

        internal void PostProcessHotFolderFile(string HotFolderName, int HotFolderNodeID, string FilePath, int ProofNodeID)
        {
        }

        public void RemoveNode(int id)
        {
            _assistant.RemoveNode(id);
        }

        public int CreateNode(int JtpID)
        {
            // The JTP is read from the cache before the transaction. Its type and name choose the
            // node created, and its id and parameter file fill the node.
            var jtp = ExtPoint.Services.Find<global::Brabetra.Cache.IIntKeyCache<Beldevo.Brabetra.JTP.JTPClass>>().Get(JtpID);

            // AutoCommit returns the lambda's value, here the new node's ID once SubmitChanges has
            // run.
            int nodeID = new DBTrans().AutoCommit(db =>
            {
                var node = db.CreateNode(jtp.JTPType, jtp.JTPName);
                node.DBRow.JtpID = jtp.JTPID;
                node.JobID = this.JobID;
                // New nodes start with a zeroed four-value bound box.
                node.BoundBox = new float[4];
                node.JobNodeID = this.NextNodeID(db);
                node.Parameter = jtp.LoadParamFile();
                db.SubmitChanges();
                return node.ID;
            });

            return nodeID;
        }

        public int CreateHotFolder()
        {
            // The default 50 is used if administrator.xml cannot be loaded or the element or
            // attribute is missing or empty. A non-numeric attribute makes TryParse set nPriority
            // to 0, not 50.
            int nPriority = 50; //hot folder priority
            try
            {
                string administratorPath = SolvoVio.Instance.ServerRoot + @"\Sysdata\config\administrator.xml";
                var doc = new XmlDocFile();
                doc.Load(administratorPath);
                var JtpProInfo = (XmlElement)doc.SelectSingleNode(".//JtpSubmittedMode");
                // These throws only jump to the catch, which resets the priority to 50.
                if (JtpProInfo == null) throw new Exception();
                string attributeValue = JtpProInfo.GetAttribute("HotfolderPriority");
                if (attributeValue == "") throw new Exception();
                int.TryParse(attributeValue, out nPriority);
            }
            catch
            {
                nPriority = 50;
            }

            int nodeID = new DBTrans().AutoCommit(db =>
                {
                    // The cast needs CreateNode to return a NodeBase<NodeHFDetail> for these
                    // arguments, or it throws InvalidCastException.
                    var node = (NodeBase<Template.NodeHFDetail>)db.CreateNode(-1, "HotFolder");
                    // The new hot folder starts with no watched paths, the listed file extensions
                    // as filters, the priority read above and post-processing "Nothing".
                    Template.NodeHFDetail hotfolderDetail = new Template.NodeHFDetail
                    {
                        Paths = new string[] { },
                        Filters = new string[] { ".PS", ".EPS", ".PRN", ".TIFF", ".TIF", ".PDF" },
                        Priority = nPriority,
                        PostProcess = "Nothing"
                    };
                    node.SetInfo<Template.NodeHFDetail>(hotfolderDetail);
                    node.JobID = this.JobID;
                    node.JobNodeID = this.NextNodeID(db);
                    node.BoundBox = new float[4];
                    // Hold is set on the node's process service before SubmitChanges, so the node
                    // is held from when it is created.
                    node.Service<INodeProcess>().Hold = true;
                    db.SubmitChanges();
                    return node.ID;
                });

            return nodeID;
        }

        public int CreateOutputHotFolder()
        {
            int nodeID = new DBTrans().AutoCommit(db =>
            {
                // Same steps as CreateHotFolder, but with the NodeHF2Detail settings type, a
                // different type number and fixed defaults instead of values from a config file.
                var node = (NodeBase<NodeHF2Detail>)db.CreateNode(-4, "OutputHotFolder");

                NodeHF2Detail hotfolderInfo = new NodeHF2Detail
                {
                    Paths = new string[] { },
                    IncludeSubDir = false,
                    Filters = new string[] { string.Empty },
                    NameRule = "BasicRule",
                    bSubmitWhenTimeOut = true,
                    TimeOut = 10,
                    bSubmitColorPlateEq = true,
                    ColorPlateNum = 4,
                    bDeleteFile = true,
                    MoveFilePath = string.Empty
                };

                node.SetInfo<NodeHF2Detail>(hotfolderInfo);

                node.JobID = this.JobID;
                node.JobNodeID = this.NextNodeID(db);
                node.BoundBox = new float[4];
                node.Service<INodeProcess>().Hold = true;
                db.SubmitChanges();
                return node.ID;
            });
            return nodeID;
        }

        #endregion

        #region Backup
        public void SaveTicket(string name, string creator, string createTime)
        {
            // The packager is looked up and a Ticket backup object is made on every call.
            var packager = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, Template.ITicketBackup>>();
            var backupObj = packager.Make(RestoreEnum.Ticket);
            var shareFileRoot = SolvoVio.Instance.ServerRoot;
            // Example: server root "D:\Srv" and name "A" give "D:\Srv\jt\A\". CreateDirectory does
            // nothing if the folder already exists.
            shareFileRoot = string.Format(@"{0}\jt\{1}\", shareFileRoot, name);
            Directory.CreateDirectory(shareFileRoot);
            backupObj.Backup(JobID, shareFileRoot, creator, createTime);
        }


        // new interface
        public void LoadTicket(string name, int xOffset, int yOffset)
        {
            // Restores the backup saved by SaveTicket from the same ServerRoot\jt\name\ folder,
            // shifted by the given offsets and with no extra arguments. Unlike SaveTicket, it does
            // not create the folder.
            var packager = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, Template.ITicketBackup>>();
            var backupObj = packager.Make(RestoreEnum.Ticket);

            var shareFileRoot = SolvoVio.Instance.ServerRoot;
            shareFileRoot = string.Format(@"{0}\jt\{1}\", shareFileRoot, name);

            backupObj.Restore(JobID, shareFileRoot, xOffset, yOffset, new object[0]);
        }

        public void LoadProofTicket(string name, int jtpID)
        {
            var packager = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, Template.ITicketBackup>>();
            // Uses the ProofTicket key instead of Ticket, with zero offsets and the JTP id as the
            // only extra argument.
            var backupObj = packager.Make(RestoreEnum.ProofTicket);
            var shareFileRoot = SolvoVio.Instance.ServerRoot;


            object[] args = new object[] { jtpID };

            shareFileRoot = string.Format(@"{0}\jt\{1}\", shareFileRoot, name);

            backupObj.Restore(JobID, shareFileRoot, 0, 0, args);

        }
        #endregion
        #region res file method

        public void DeleteResource(int[] res, int NodeID)
        {
            // NodeID is not used; every overload ends in the int[] version below.
            DeleteResource(res);
        }

        public void DeleteResource(string res)
        {
            // int.Parse throws FormatException for text that is not a whole number.
            DeleteResource(int.Parse(res));
        }


        public void DeleteResource(int res)
        {
            DeleteResource(new int[] { res });
        }

        public void DeleteResource(int[] res)
        {
            // One atomic delete object is fetched and invoked once per id, in array order. An
            // exception stops the loop, and later ids are not processed.
            var atomic = ExtPoint.Services.Atomic<Beldevo.Brabetra.Client.AtomicDB, Beldevo.Brabetra.Stock.AtomicRes.Delete>();
            foreach (int resID in res)
                atomic.Invoke(resID);
        }

        public void DeleteCheckLine(string[] fileName, int nodeID)
        {
            foreach (string outputfilename in fileName)
            {
                // The first four characters of each entry are removed to get the file path, so an
                // entry shorter than four characters throws. A missing file is skipped, and nodeID
                // is not used.
                string _fileName = outputfilename.Substring(4);
                if (File.Exists(_fileName))
                    File.Delete(_fileName);
            }
        }
        public void ReplaceResource(string[][] replacedMap)
        {
            // Each inner array gives its first two elements, in order, to the two-string
            // ReplaceResource. An inner array with fewer than two elements throws
            // IndexOutOfRangeException.
            foreach (string[] item in replacedMap)
                ReplaceResource(item[0], item[1]);
        }

        public void DeletePitstopPreflightResource(string[] res, int NodeID)
        {
            _assistant.DeletePitstopPreflightResource(res, NodeID);
        }

        public void DeleteAccPreflightResource(string[] res, int NodeID)
        {
            _assistant.DeleteAccPreflightResource(res, NodeID);
        }

        public void DeleteManualRes(string[] res, int nodeID)
        {
            _assistant.DeleteManualRes(res, nodeID);
        }

        #endregion

        #region internal res method
        /// <summary>
        /// Remove certain Paper's ref
        /// </summary>
        internal void RemoveRef(string ResID)
        {
            _assistant.RemoveRef(ResID);
        }

        /// <summary>
        /// Remove certain Paper's ref
        /// </summary>
        internal void RemoveRef(string ResID, int NodeID)
        {
            _assistant.RemoveRef(ResID, NodeID);
        }

        protected void RemoveSurfaceRef(string ResID)
        {
            _assistant.RemoveSurfaceRef(ResID);
        }

        internal void RemoveSurfaceRef(string ResID, int NodeID)
        {
            _assistant.RemoveSurfaceRef(ResID, NodeID);
        }

        public void DeletePreparedRef(int nodeID)
        {
        }
        #endregion

        #region surface
        public bool SurfaceExist(string name)
        {
            return _assistant.SurfaceExist(name);
        }

        public void RenameSurface(int nodeID, string resID, string newName)
        {
            _assistant.RenameSurface(nodeID, resID, newName);
        }
        #endregion

        #region clear cache

        public void ClearJobHistroy()
        {
            // Clears in order: the skeleton, then the files under the page and surface folders,
            // then the hot folder scan history.
            _assistant.ClearSkeletion();
            _assistant.ClearJobFiles(PagePath, SurfacePath);
            _assistant.ClearHFScanHistory(); 
        }

        #endregion

        #region internal helper method

        [Obsolete("no longer useful, skeleton file age remnants")]
        internal void Initiate()
        {
        }

        /// <summary>
        /// just a interface
        /// </summary>
        [Obsolete("no longer useful, skeleton file age remnants")]
        public void SaveFile()
        {
        }

        #endregion

        #region mod-able interface
        internal TicketClass(int jobID)
        {
            // The job id is set before the assistant is built, so the ticket it receives already
            // has its JobID.
            _jobID = jobID;
            _assistant = new TicketAssistant(this);
        }

        internal void WriteLog(params string[] info)
        {
        }

        internal void WriteLog(int procID, int flag, string jtpName, string subModule, string info)
        {
        }
        #endregion
    }
}
