// Stand-in for the native Elecroc coordinator (COORDINATORLib COM interop: ShellForClientClass /
// IClient, ShellForServerClass, ISequEvent). It keeps jobs and processes in the database with
// their ids and answers as the coordinator does: 0 for success, an error code otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;

namespace COORDINATORLib
{
    public static class CoordinatorError
    {
        public const uint NotFound = 0x80040001;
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

        public uint SubmitProc(ref uint id, uint jobID, string jdf, byte priority, string comment, byte userID)
        {
            using (var db = DBContext.Default())
            {
                if (!db.Context.Jobs.Any(o => o.JobID == (int)jobID))
                    return CoordinatorError.NotFound;
                var now = DateTime.Now;
                var proc = new Process() { JobID = (int)jobID, SubmitTime = now, UpdatePrioTime = now, Priority = priority, FromWhich = userID };
                db.Context.Processes.InsertOnSubmit(proc);
                db.Context.SubmitChanges();
                id = (uint)proc.ProcessID;
            }
            return 0;
        }

        private static uint UpdateProc(uint procID, Action<Process> change)
        {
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
            return UpdateProc(procID, o => o.CancelTag = 1);
        }
    }

    /// <summary>The coordinator's JTP control: which JTPs are started.</summary>
    public class ShellForServerClass
    {
        private static readonly HashSet<uint> _started = new HashSet<uint>();

        public void StartJTP(uint jtpID, out uint result)
        {
            lock (_started)
                _started.Add(jtpID);
            result = 0;
        }

        public void StopJTP(uint jtpID, out uint result)
        {
            lock (_started)
                result = _started.Remove(jtpID) ? 0 : CoordinatorError.NotFound;
        }
    }

    /// <summary>The coordinator as the server's lord: it keeps the operations the server submits.</summary>
    public class SequEventClass : ISequEvent
    {
        private readonly List<uint[]> _ops = new List<uint[]>();

        public void SubmitOp(uint jobID, uint procID, uint operID, uint jtpID)
        {
            lock (_ops)
                _ops.Add(new uint[] { jobID, procID, operID, jtpID });
        }
    }
}
