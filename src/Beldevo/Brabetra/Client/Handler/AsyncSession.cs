/*
 * Keeps a per-WCF-instance queue of asynchronous job-deletion operations and runs them one at a
 * time. Handlers register a job id and then an operation under the same Guid. The first operation
 * added while none is running starts at once, and each completion callback picks the next queued
 * job id and starts its operation. Both tables are created in Attach and set to null in Detach,
 * and Add, Fetch, Remove and the completion callback all lock the operation table, so Attach must
 * have run first. Each worker checks the job in the database, destroys its stores and deletes the
 * job, reporting progress 100 and result 0.
 */
using Beldevo.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Beldevo.Brabetra.DB;
using System.Data.Linq;

namespace Beldevo.Brabetra.Client.Handler
{
    public class AsyncSession : IExtension<InstanceContext>
    {
        /// <summary>
        /// Job id of the running operation; when no job id was registered for its Guid, TryGetValue
        /// leaves it 0.
        /// </summary>
        public int CurrentJobID = new int();

        /// <summary>
        /// Operations by Guid; entries stay after completion until Remove drops them, so polls can
        /// still read the final result.
        /// </summary>
        private Dictionary<Guid, IAsyncOP> OP
        {
            get { return opTable; }
            set { opTable = value; }
        }
        private Dictionary<Guid, IAsyncOP> opTable;
        /// <summary>
        /// Job ids by Guid, holding only jobs not yet finished; the completion callback removes
        /// each entry and takes the next one as the queue head.
        /// </summary>
        private Dictionary<Guid, Int32> JobIDs
        {
            get { return jobIDTable; }
            set { jobIDTable = value; }
        }
        private Dictionary<Guid, int> jobIDTable;
        public Action<IAsyncOP> Worker
        {
            get { return worker; }
            set { worker = value; }
        }
        private Action<IAsyncOP> worker;
        /// <summary>
        /// Stores the operation and starts it only if none is running; otherwise it waits until a
        /// completion callback reaches its Guid. The job id must be added first under the same
        /// Guid, as DestroyJobHandler does, or the worker gets job id 0.
        /// </summary>
        public void Add(Guid id, IAsyncOP op)
        {
            lock (OP)
            {
                OP.Add(id, op);
                if (CurrentOP == null)
                {
                    CurrentOP = op;
                    JobIDs.TryGetValue(id, out CurrentJobID);
                    StartCurrentOPWorker(id, CurrentJobID);
                }
            }            
        }

        private IAsyncOP CurrentOP = null;
        
        /// <summary>
        /// The completion callback is set before Start is called, so it is in place before the
        /// operation can finish.
        /// </summary>
        private void StartCurrentOPWorker(Guid id, int jobid)
        {
            CurrentOP.OnComplete = (obj) =>
            {
              lock (OP)
              {
                JobIDs.Remove(id);
                int IDCount = JobIDs.Count();
                // Takes whichever entry the dictionary enumerates first; on an empty table this is
                // the default Guid, which is not used because IDCount is 0.
                Guid nextid = JobIDs.FirstOrDefault().Key;
                if (IDCount > 0)
                {
                    // If no operation was added under that Guid yet, CurrentOP becomes null and
                    // nothing starts here; the later Add(Guid, IAsyncOP) starts it instead.
                    OP.TryGetValue(nextid, out CurrentOP);
                    
                }
                else
                    CurrentOP = null;
                if (CurrentOP != null)
                {
                    CurrentJobID = JobIDs.FirstOrDefault().Value;                    
                    StartCurrentOPWorker(nextid, CurrentJobID);
                }
              }
            };

            CurrentOP.Start((o) =>
            {
                // A nonzero check code stops the work by throwing an exception whose message is
                // the code, e.g. "2" when the job still has unfinished processes.
                int canDelete = CheckCanDelete(jobid);
                if (canDelete != 0)
                    throw new Exception(canDelete.ToString()); 
                // Stores are destroyed before the job row itself is deleted.
                DeleteStore.DestroyStores(jobid);
                ExtPoint.Services.Atomic<AtomicDB, AtomicDB.DelJob>().Invoke(jobid);

                o.SetProgress(100f);
                o.Complete(0);
            });
        }
        /// <summary>
        /// Returns 1 when the job does not exist, 3 when its brdStatus is nonzero, 2 when any of
        /// its processes has FinishTag 0, and 0 when deletion may go ahead. The two checks run in
        /// separate snapshot transactions, and the second runs only if the first returned 0.
        /// </summary>
        private int CheckCanDelete (int jobID)
        {
            int canDelete = DBTrans.Snapshot().AutoSubmit((db) =>
            {
                Job j = db.JobFromID(jobID);
                if (j == null)
                    return 1;
                if (j.brdStatus != 0)
                    return 3;
                return 0;
            });
            if (canDelete != 0)
                return canDelete;
            canDelete = DBTrans.Snapshot().AutoSubmit((db) =>
            {
                Table<DB.Process> processes = db.Context.Processes;
                int count = processes.Where(o => o.JobID == jobID).Where (o=> o.FinishTag == 0).Count();

                if (count == 0)
                    return 0;
                else
                    return 2;
            });

            return canDelete;
        }
        /// <summary>
        /// Registers the job id for a Guid; it must precede Add(Guid, IAsyncOP) with the same Guid,
        /// and a duplicate Guid throws from Dictionary.Add.
        /// </summary>
        public void Add(Guid id, int jobid)
        {
            lock (OP)
            {
                JobIDs.Add(id, jobid);
            }            
        }
        /// <summary>
        /// Returns null for an unknown or already removed Guid.
        /// </summary>
        public IAsyncOP Fetch(Guid id)
        {
            IAsyncOP op;
            lock (OP)
            {
                OP.TryGetValue(id, out op);                

                return op;
            }
        }
        public void Remove(Guid id)
        {
            lock (OP)
            {
                OP.Remove(id);
            }
        }

        public void Attach(InstanceContext owner)
        {
            OP = new Dictionary<Guid, IAsyncOP>();
            JobIDs = new Dictionary<Guid, int>();
        }

        public void Detach(InstanceContext owner)
        {
            OP = null;
            JobIDs = null;
        }

        /// <summary>
        /// Works only inside a WCF operation, where OperationContext.Current is set.
        /// </summary>
        public static AsyncSession Current()
        {
            return Find(OperationContext.Current.InstanceContext);
        }

        /// <summary>
        /// Double-checked lookup: a lock-free Find first, then a second Find under a lock on the
        /// extension collection, so two concurrent callers add only one session. Adding it to the
        /// collection makes WCF call Attach, which creates the tables.
        /// </summary>
        public static AsyncSession Find(InstanceContext ctx)
        {
            IExtensionCollection<InstanceContext> xcol = ctx.Extensions;
            AsyncSession s = xcol.Find<AsyncSession>();
            if (s != null) return s;
            lock (xcol)
            {
                s = xcol.Find<AsyncSession>();
                if (s == null)
                {
                    s = new AsyncSession();
                    xcol.Add(s);
                }
            }
            return s;
        }
    }
}
