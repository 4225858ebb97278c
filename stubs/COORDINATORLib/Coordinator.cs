// Stand-in for the native Elecroc coordinator (COORDINATORLib COM interop: ShellForClientClass /
// IClient, ShellForServerClass, ISequEvent), the native server that the managed server (SolvoVio)
// runs in. It keeps jobs (and makes each job's folder), processes and operations in the database
// with their ids and answers as the coordinator does: 0 for success, an error code otherwise. It
// runs the JTPs of this machine: it creates each through the JTP factory (068), initialises and
// connects it with its own IJTPEvent, hands it the submitted operations it asks for (IOper), and
// records their progress and end (Oper: Progress, Status, OverTime; Process: FinishTag, ErrorTag,
// EndTime), handing the end on to the server (SolvoVio.OpOver), which writes the results and flows
// them on. Operation messages (IOper.ReportOpInfo) go to the server's console. An operation answers
// IJobRes too: the job's pages folder, the pages written (handed to SolvoVio.WritePage/AddSpot and
// reported on the console) and the spot colours of PDF files. The JTPs' font events (IFontEvent)
// keep the fonts found missing (LackFonts).
// A process handed to a JTP gets its run record (RunInfo: ProcessID, MachineName, StartTime), which
// its operation's end completes (EndTime; Info: finished, aborted or failed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.JTP;
using Beldevo.Collections;

namespace COORDINATORLib
{
    public static class CoordinatorError
    {
        public const uint NotFound = 0x80040001;
        /// <summary>the JTP can't be created or connected</summary>
        public const uint JTPFailed = 0x80040002;
    }

    /// <summary>Oper.Status: where an operation stands.</summary>
    public static class OperStatus
    {
        public const byte Waiting = 0, Running = 1, Finished = 2, Aborted = 3, Failed = 4;
    }

    /// <summary>The coordinator's notifications to the managed server it started.</summary>
    public interface ISequEvent
    {
        void SubmitOp(uint jobID, uint procID, uint operID, uint jtpID);
    }

    public interface IClient
    {
        uint CreateJob(out uint id, string name, uint userID, string comment, string billNo, string reserved1, string reserved2, string reserved3);
        uint DelJob(uint id);
        uint SubmitProc(ref uint id, uint jobID, string jdf, byte priority, string comment, byte userID);
        uint UpdateProcPrio(uint procID, byte priority);
        uint CancelProc(uint procID);
    }

    public class ShellForClientClass : IClient
    {
        public uint CreateJob(out uint id, string name, uint userID, string comment, string billNo, string reserved1, string reserved2, string reserved3)
        {
            using (var db = DBContext.Default())
            {
                var job = new Job() { JobName = name };
                db.Context.Jobs.InsertOnSubmit(job);
                db.Context.SubmitChanges();
                id = (uint)job.JobID;
            }
            Directory.CreateDirectory(Beldevo.Brabetra.SolvoVio.JobPath((int)id));
            return 0;
        }

        public uint DelJob(uint id)
        {
            using (var db = DBContext.Default())
            {
                var job = db.Context.Jobs.FirstOrDefault(o => o.JobID == (int)id);
                if (job == null)
                    return CoordinatorError.NotFound;
                db.Context.Jobs.DeleteOnSubmit(job);
                db.Context.SubmitChanges();
            }
            return 0;
        }

        /// <summary>
        /// Keeps the process and its JDF (the file jdf) as {JobRoot}\{id:x8}.jdf; the JDF of a JTP node
        /// (root ID "Node{row}") becomes the operation of its JTP (JDF node ID "JTP{jtp}_{node}"), which
        /// the server starts.
        /// </summary>
        public uint SubmitProc(ref uint id, uint jobID, string jdf, byte priority, string comment, byte userID)
        {
            var doc = new XmlDocFile();
            doc.Load(jdf);
            Node node;
            using (var db = DBContext.Default())
            {
                if (!db.Context.Jobs.Any(o => o.JobID == (int)jobID))
                    return CoordinatorError.NotFound;
                string root = doc.DocumentElement.GetAttribute("ID");
                int row;
                node = root.StartsWith("Node") && int.TryParse(root.Substring(4), out row)
                    ? db.Context.Nodes.FirstOrDefault(o => o.ID == row) : null;
                var now = DateTime.Now;
                var proc = new Process() { JobID = (int)jobID, SubmitTime = now, UpdatePrioTime = now, Priority = priority, FromWhich = userID };
                db.Context.Processes.InsertOnSubmit(proc);
                db.Context.SubmitChanges();
                id = (uint)proc.ProcessID;
                if (node != null && node.JtpID != null)
                {
                    proc.OpsCount = 1;
                    db.Context.Opers.InsertOnSubmit(new Oper
                    {
                        JobID = (int)jobID, ProcessID = proc.ProcessID, OperID = node.NodeID, JTPID = node.JtpID.Value,
                        SubmitTime = now, UpdatePrioTime = now, Priority = priority, Status = OperStatus.Waiting,
                    });
                    db.Context.SubmitChanges();
                    var jdfNode = (XmlElement)doc.DocumentElement.SelectSingleNode("JDF");
                    if (jdfNode != null)
                        jdfNode.SetAttribute("ID", string.Format("JTP{0}_{1}", node.JtpID, node.NodeID));
                }
            }
            doc.Save(Coordinator.JdfPath(id));
            if (node != null && node.JtpID != null)
                Beldevo.Brabetra.SolvoVio.Instance.StartProc((int)jobID, (int)id);
            return 0;
        }

        private static uint UpdateProc(uint procID, Action<Process> change)
        {
            lock (Coordinator.RowLock)
            using (var db = DBContext.Default())
            {
                var proc = db.Context.Processes.FirstOrDefault(o => o.ProcessID == (int)procID);
                if (proc == null)
                    return CoordinatorError.NotFound;
                change(proc);
                db.Context.SubmitChanges();
            }
            return 0;
        }

        public uint UpdateProcPrio(uint procID, byte priority)
        {
            return UpdateProc(procID, o => { o.Priority = priority; o.UpdatePrioTime = DateTime.Now; });
        }

        public uint CancelProc(uint procID)
        {
            uint result = UpdateProc(procID, o => o.CancelTag = 1);
            if (result == 0)
                Coordinator.Instance.Cancel(procID);
            return result;
        }
    }

    /// <summary>The coordinator's JTP control: which JTPs run.</summary>
    public class ShellForServerClass
    {
        public void StartJTP(uint jtpID, out uint result)
        {
            result = Coordinator.Instance.Start(jtpID);
        }

        public void StopJTP(uint jtpID, out uint result)
        {
            result = Coordinator.Instance.Stop(jtpID);
        }
    }

    /// <summary>The coordinator as the server's lord: it keeps the operations the server submits for their JTPs.</summary>
    public class SequEventClass : ISequEvent
    {
        public void SubmitOp(uint jobID, uint procID, uint operID, uint jtpID)
        {
            Coordinator.Instance.Enqueue(new OperClass(jobID, procID, operID, jtpID));
        }

        /// <summary>Starts the JTPs of the JTPs table on this machine.</summary>
        public void StartJTPs()
        {
            List<int> ids;
            using (var db = DBContext.Default())
                ids = db.Context.JTPs.Select(o => new { o.JTPID, o.MachineName }).AsEnumerable()
                    .Where(o => string.Equals(o.MachineName.Trim(), Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                    .Select(o => o.JTPID).ToList();
            foreach (int id in ids)
            {
                uint result = Coordinator.Instance.Start((uint)id);
                if (result != 0)
                    Console.WriteLine("JTP {0} not started, code=[{1:x8}]", id, result);
            }
        }
    }

    /// <summary>The runtime of the coordinator: the running JTPs and the operations for them.</summary>
    internal class Coordinator : IJTPEvent, IFontEvent
    {
        public static readonly Coordinator Instance = new Coordinator();

        private readonly Dictionary<uint, IJTP> _jtps = new Dictionary<uint, IJTP>();
        private readonly List<OperClass> _waiting = new List<OperClass>();
        private readonly List<OperClass> _running = new List<OperClass>();

        /// <summary>Held while a Process or Oper row is read and written: a JTP reports from several threads at once.</summary>
        public static readonly object RowLock = new object();

        public static string JdfPath(uint procID)
        {
            return string.Format(@"{0}\{1:x8}.jdf", Beldevo.Brabetra.SolvoVio.Instance.JobRoot, procID);
        }

        /// <summary>Creates the JTP of the JTPs row jtpID through the JTP factory and connects it.</summary>
        public uint Start(uint jtpID)
        {
            lock (this)
            {
                if (_jtps.ContainsKey(jtpID))
                    return 0;
            }
            JTP row;
            using (var db = DBContext.Default())
                row = db.Context.JTPs.FirstOrDefault(o => o.JTPID == (int)jtpID);
            if (row == null)
                return CoordinatorError.NotFound;
            try
            {
                var hub = ExtPoint.Services.Find<IKeyedPackager<int, JTPHub>>().Make(row.JTPType);
                object created = hub.Services.Find<AtomicJTP.Create>()();
                var jtp = (IJTP)created;
                var managed = (IJTPManaged)created;
                managed.Initialize(DongleID(), jtpID, 0);
                managed.AddSlave(row.MachineName.Trim());
                lock (this)
                    _jtps[jtpID] = jtp;
                jtp.Connect(this, jtpID);
                return 0;
            }
            catch (Exception e)
            {
                lock (this)
                    _jtps.Remove(jtpID);
                Console.WriteLine("JTP {0} ({1}): {2}", jtpID, row.JTPType, e.Message);
                return CoordinatorError.JTPFailed;
            }
        }

        /// <summary>Disconnects the JTP; its operations wait until it starts again.</summary>
        public uint Stop(uint jtpID)
        {
            IJTP jtp;
            lock (this)
            {
                if (!_jtps.TryGetValue(jtpID, out jtp))
                    return CoordinatorError.NotFound;
                _jtps.Remove(jtpID);
            }
            jtp.DisConnect();
            return 0;
        }

        // the dongle's id, which the JTPs hand to their engines; 0 where there is no dongle
        private static uint DongleID()
        {
            var dongle = new DongleInfoCom.Interop.DongleOpClass();
            return dongle.Initialize() == 0 ? (uint)dongle.GetSubDongleID() : 0;
        }

        public void Enqueue(OperClass oper)
        {
            lock (this)
                _waiting.Add(oper);
        }

        /// <summary>An operation not yet handed out ends aborted; a running one is cancelled at its JTP.</summary>
        public void Cancel(uint procID)
        {
            OperClass waiting, running;
            IJTP jtp = null;
            lock (this)
            {
                waiting = _waiting.FirstOrDefault(o => o.ProcID == procID);
                if (waiting != null)
                    _waiting.Remove(waiting);
                running = _running.FirstOrDefault(o => o.ProcID == procID);
                if (running != null)
                    _jtps.TryGetValue(running.JTPID, out jtp);
            }
            if (waiting != null)
                waiting.Over(1);
            if (jtp != null)
                jtp.CancelOp(running.ProcID, running.OperID);
        }

        #region IJTPEvent

        public void RequestOp(uint dwJTPID, out object pIUnk, out uint pdwCount)
        {
            OperClass oper;
            lock (this)
            {
                oper = _jtps.ContainsKey(dwJTPID)
                    ? _waiting.Where(o => o.JTPID == dwJTPID).OrderByDescending(o => o.Priority).FirstOrDefault()
                    : null;
                if (oper != null)
                {
                    _waiting.Remove(oper);
                    _running.Add(oper);
                }
            }
            pIUnk = oper;
            pdwCount = oper == null ? 0u : 1u;
            if (oper != null)
            {
                oper.Update(o => o.Status = OperStatus.Running);
                // the run record of the process (RunInfo), completed at the operation's end
                Beldevo.Brabetra.DBSvc.AccessDB.CreateInstance().Execute(string.Format(
                    "INSERT INTO RunInfo (ProcessID, MachineName, StartTime) VALUES ({0}, '{1}', GETDATE())", oper.ProcID, Environment.MachineName));
            }
        }

        public void ReportJTPStatus(uint dwJTPID, byte nStatus, string bstrDes)
        {
            Console.WriteLine("JTP {0} status {1}: {2}", dwJTPID, nStatus, bstrDes);
        }

        #endregion

        #region IFontEvent

        // the fonts of the JTPs: not kept by this coordinator
        public void AddFont(uint dwJTPID, string bstrKV, out uint pdwRes)
        {
            throw new NotSupportedException();
        }

        public void DelFont(uint dwJTPID, string bstrKV, out uint pdwRes)
        {
            throw new NotSupportedException();
        }

        public void GetAllFontID(uint dwJTPID, out string pbstrIDs, out uint pdwRes)
        {
            throw new NotSupportedException();
        }

        public void GetFontInfo(uint dwFontID, out string pbstrName, out string pbstrType, out uint pdwRes)
        {
            throw new NotSupportedException();
        }

        /// <summary>Keeps the fonts found missing (names separated by ';' or line ends) that are not kept yet.</summary>
        public void AddLackFont(string bstrKV, out uint pdwRes)
        {
            var names = (bstrKV ?? string.Empty).Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => o.Trim()).Where(o => o.Length > 0).Distinct().ToList();
            var db = Beldevo.Brabetra.DBSvc.AccessDB.CreateInstance();
            foreach (string name in names)
            {
                string quoted = "'" + name.Replace("'", "''") + "'";
                if (Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM LackFonts WHERE LackFontName = " + quoted)) == 0)
                    db.Execute("INSERT INTO LackFonts (LackFontName) VALUES (" + quoted + ")");
            }
            pdwRes = 0;
        }

        public void ResetLackFont(out uint pdwRes)
        {
            Beldevo.Brabetra.DBSvc.AccessDB.CreateInstance().Execute("DELETE FROM LackFonts");
            pdwRes = 0;
        }

        #endregion

        public void Finished(OperClass oper)
        {
            lock (this)
                _running.Remove(oper);
        }
    }

    /// <summary>An operation handed to a JTP: its ids, its JDF, and the reports of its progress and end.</summary>
    internal partial class OperClass : IOper, IOper2, IJobRes, Beldevo.Brabetra.JTP.SimpleJTP.MergePDF.IPDFMergeSheetLevel
    {
        private uint _jobID, _procID, _operID, _jtpID;
        private object _mussy;

        public OperClass(uint jobID, uint procID, uint operID, uint jtpID)
        {
            _jobID = jobID;
            _procID = procID;
            _operID = operID;
            _jtpID = jtpID;
            using (var db = DBContext.Default())
            {
                var proc = db.Context.Processes.FirstOrDefault(o => o.ProcessID == (int)procID);
                Priority = proc == null ? 0 : proc.Priority;
            }
        }

        public uint ProcID { get { return _procID; } }
        public uint OperID { get { return _operID; } }
        public uint JTPID { get { return _jtpID; } }
        public int Priority { get; private set; }

        public void Update(Action<Oper> change)
        {
            lock (Coordinator.RowLock)
            using (var db = DBContext.Default())
            {
                var row = db.Context.Opers.FirstOrDefault(o => o.ProcessID == (int)_procID && o.OperID == (int)_operID);
                if (row == null)
                    return;
                change(row);
                db.Context.SubmitChanges();
            }
        }

        /// <summary>The operation ended: 0 finished, 1 aborted, else failed.</summary>
        public void Over(uint result)
        {
            try
            {
                Beldevo.Brabetra.SolvoVio.Instance.OpOver((int)_jobID, (int)_procID, (int)_operID, (int)result);
            }
            catch (Exception e)
            {
                ReportOpInfo("Server", e.Message, 2);
                if (result == 0)
                    result = 2;
            }
            var now = DateTime.Now;
            Update(o =>
            {
                o.Status = result == 0 ? OperStatus.Finished : result == 1 ? OperStatus.Aborted : OperStatus.Failed;
                o.OverTime = now;
            });
            Beldevo.Brabetra.DBSvc.AccessDB.CreateInstance().Execute(string.Format("UPDATE RunInfo SET EndTime = GETDATE(), Info = '{1}' WHERE ProcessID = {0} AND EndTime IS NULL",
                _procID, result == 0 ? "finished" : result == 1 ? "aborted" : "failed"));
            lock (Coordinator.RowLock)
            using (var db = DBContext.Default())
            {
                var proc = db.Context.Processes.FirstOrDefault(o => o.ProcessID == (int)_procID);
                if (proc != null)
                {
                    proc.FinishTag = 1;
                    proc.ErrorTag = (byte)(result == 0 || result == 1 ? 0 : 1);
                    proc.EndTime = now;
                    db.Context.SubmitChanges();
                }
            }
            Coordinator.Instance.Finished(this);
        }

        #region IOper

        public void SetJobID(uint dwJobID) { _jobID = dwJobID; }
        public void GetJobID(out uint pdwJobID) { pdwJobID = _jobID; }
        public void SetProcID(uint dwProcID) { _procID = dwProcID; }
        public void GetProcID(out uint pdwProcID) { pdwProcID = _procID; }
        public void SetOperID(uint dwOperID) { _operID = dwOperID; }
        public void GetOperID(out uint pdwOperID) { pdwOperID = _operID; }
        public void SetJTPID(uint dwJTPID) { _jtpID = dwJTPID; }

        public void GetJDFDocPtr(out object ppIUnk)
        {
            try
            {
                var doc = new XmlDocFile();
                doc.Load(Coordinator.JdfPath(_procID));
                ppIUnk = doc;
            }
            catch (Exception)
            {
                ppIUnk = null;
            }
        }

        public void SetMussyPtr(object pIUnk) { _mussy = pIUnk; }

        public void ReportPrg(string bstrPrg)
        {
            Update(o => o.Progress = bstrPrg);
        }

        public void ReportOpInfo(string bstrSubModule, string bstrOpInfo, byte nQuality)
        {
            Console.WriteLine("OpInfo job {0} proc {1} oper {2} [{3}] {4}: {5}", _jobID, _procID, _operID, bstrSubModule, nQuality, bstrOpInfo);
        }

        public void OpOver(uint dwResult)
        {
            Over(dwResult);
        }

        public void OpPageOver(uint dwResult)
        {
            Beldevo.Brabetra.SolvoVio.Instance.OpPageOver((int)_jobID, (int)_procID, (int)_operID, (int)dwResult);
        }

        #endregion

        #region IOper2

        public void GetJDFile(out string path)
        {
            path = Coordinator.JdfPath(_procID);
        }

        public void WriteRes(object res) { }

        #endregion

        #region IPDFMergeSheetLevel

        /// <summary>The per-sheet billing of a merge: the dongle's check, which refuses here.</summary>
        public void ReportValid(float fParamW, float fParamH, int type, ref bool bH)
        {
            bH = false;
        }

        #endregion

        #region IJobRes

        /// <summary>The job's pages folder, a path of this system with its separator at the end (names are appended to it).</summary>
        public void GetPagesLoc(out string pbstrPagesLoc)
        {
            string path = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)_jobID);
            pbstrPagesLoc = path.Replace('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        // the pages written by this operation, by their ids (from 1)
        private readonly List<string> _pages = new List<string>();

        /// <summary>A page of the operation's output (its PDF file, the page's crop box and colours) to the server.</summary>
        public void WritePage(string bstrPDLFile, uint dwPageNo, string bstrPDFFile, uint dwPDFFileSize, float fX0, float fY0, float fX1, float fY1, string bstrSeparateColor, out int pPageID)
        {
            Beldevo.Brabetra.SolvoVio.Instance.WritePage((int)_jobID, (int)_procID, (int)_operID, bstrPDLFile, (int)dwPageNo,
                bstrPDFFile, (int)dwPDFFileSize, fX0, fY0, fX1, fY1, bstrSeparateColor);
            lock (_pages)
            {
                _pages.Add(bstrPDFFile);
                pPageID = _pages.Count;
            }
            Console.WriteLine("Page job {0} proc {1} oper {2} [{3}]: {4} page {5} {6}", _jobID, _procID, _operID, pPageID, bstrPDFFile, dwPageNo, bstrSeparateColor);
        }

        public void WritePageSet(string bstrPS)
        {
            throw new NotSupportedException();
        }

        public void GetLayout(out string pbstrLayout)
        {
            pbstrLayout = string.Empty;
        }

        /// <summary>A spot colour of a page written (its id) to the server.</summary>
        public void AddSpecialColor(string bstrSpecialColorName, int dwPageID, float flCyan, float flMagenta, float flYellow, float flBlack)
        {
            string pdf;
            lock (_pages)
                pdf = _pages[dwPageID - 1];
            Beldevo.Brabetra.SolvoVio.Instance.AddSpot((int)_jobID, pdf, bstrSpecialColorName, flCyan, flMagenta, flYellow, flBlack);
            Console.WriteLine("Spot job {0} proc {1} oper {2} [{3}]: {4}", _jobID, _procID, _operID, dwPageID, bstrSpecialColorName);
        }

        public string inkPath
        {
            get { return string.Empty; }
        }

        /// <summary>The spot colours of the PDF files named (separated by '|'), as the page-info engine reads them.</summary>
        public ISpotList get_spotList(string bstrName)
        {
            var spots = new Dictionary<string, float[]>();
            foreach (string file in bstrName.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var info = new Beldevo.PDF.DoPageInfoClass();
                info.Open(file);
                try
                {
                    for (int page = 1; page <= info.GetTotalPages(); page++)
                    {
                        var obj = info.GetPageInfo(page);
                        int count;
                        obj.GetSpotsCount(out count);
                        for (int i = 0; i < count; i++)
                        {
                            string name;
                            var cmyk = new byte[4];
                            obj.GetSpotNameTable(i, out name);
                            obj.GetSpotValue(i, cmyk);
                            spots[name] = cmyk.Select(o => o / 255f).ToArray();
                        }
                    }
                }
                finally
                {
                    info.Close();
                }
            }
            return new SpotList(spots.ToList());
        }

        #endregion
    }

    /// <summary>A list of spot colours (name, CMYK 0-1), read one after the other.</summary>
    internal class SpotList : ISpotList
    {
        private readonly List<KeyValuePair<string, float[]>> _spots;
        private int _next;

        public SpotList(List<KeyValuePair<string, float[]>> spots)
        {
            _spots = spots;
        }

        public int count
        {
            get { return _spots.Count; }
        }

        public void get_next(out string pbstrName, out float fC, out float fM, out float fY, out float fK, out float fAngle, out bool pisOutput)
        {
            var spot = _spots[_next++ % _spots.Count];
            pbstrName = spot.Key;
            fC = spot.Value[0];
            fM = spot.Value[1];
            fY = spot.Value[2];
            fK = spot.Value[3];
            fAngle = 0;
            pisOutput = true;
        }

        public void reset()
        {
            _next = 0;
        }
    }
}
