using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// One unit of access to the Elecroc database: an ElecrocDataContext (.Context) on its own connection,
    /// or on the connection and transaction of another DBContext. Inside DBTrans.AutoCommit/AutoSubmit the
    /// running one is DBContext.Current, and Default() joins it.
    /// </summary>
    public class DBContext : IDisposable
    {
        [ThreadStatic]
        private static DBContext _current;

        // the innermost DBContext.Default() open on this thread outside a DBTrans, and the one before it
        [ThreadStatic]
        private static DBContext _opened;
        private DBContext _outerOpened;
        private bool _isOpened;

        private readonly ElecrocDataContext _context;
        private readonly DbConnection _connection;

        public DBContext(string connection)
        {
            _connection = new ElecrocConnection(connection);
            _connection.Open();
            _context = new ElecrocDataContext(_connection);
        }

        public DBContext(DBContext db)
        {
            _context = new ElecrocDataContext(db.Context.Connection);
            _context.Transaction = db.Context.Transaction;
        }

        /// <summary>The database the setting ElecrocConnectionString names.</summary>
        internal static string ConnectionString
        {
            get { return global::Beldevo.Brabetra.DB.Properties.Settings.Default.ElecrocConnectionString; }
        }

        public static DBContext Current
        {
            get { return _current; }
            internal set { _current = value; }
        }

        /// <summary>
        /// The data of the running DBTrans, else of the innermost DBContext.Default() open on this thread.
        /// </summary>
        public static ElecrocDataContext CurData
        {
            get
            {
                var db = _current ?? _opened;
                return db == null ? null : db.Context;
            }
        }

        public ElecrocDataContext Context
        {
            get { return _context; }
        }

        public static DBContext Default()
        {
            var db = Current;
            if (db != null)
            {
                return new DBContext(db);
            }
            var opened = new DBContext(ConnectionString) { _outerOpened = _opened, _isOpened = true };
            _opened = opened;
            return opened;
        }

        public static T AutoCommit<A, T>(A arg, Func<DBContext, A, T> func)
        {
            return new DBTrans().AutoCommit(arg, func);
        }

        internal DbTransaction BeginTransaction(IsolationLevel level)
        {
            _context.Transaction = _connection.BeginTransaction(level);
            return _context.Transaction;
        }

        public void SubmitChanges()
        {
            _context.SubmitChanges();
        }

        public void Dispose()
        {
            if (_isOpened && _opened == this)
            {
                _opened = _outerOpened;
            }
            _context.Dispose();
            if (_connection != null)
            {
                _connection.Dispose();
            }
        }

        #region Jobs, nodes, processes
        public DB.Job JobFromID(int jobID)
        {
            return _context.Jobs.SingleOrDefault(o => o.JobID == jobID);
        }

        public IQueryable<DB.Node> NodesFromJob(int jobID)
        {
            return _context.Nodes.Where(o => o.JobID == jobID);
        }

        public IQueryable<int> NodeIDsFromJob(int jobID)
        {
            return NodesFromJob(jobID).Select(o => o.ID);
        }

        public DB.Node NodeFromID(int id)
        {
            return _context.Nodes.SingleOrDefault(o => o.ID == id);
        }

        public DB.Process ProcessFromID(int processID)
        {
            return _context.Processes.SingleOrDefault(o => o.ProcessID == processID);
        }

        public IQueryable<DB.Process> ProcessesFromParent(int parentProcID)
        {
            return _context.Processes.Where(o => o.ParentProcID == parentProcID);
        }

        public DB.JTP LoadJTP(int jtpID)
        {
            return _context.JTPs.SingleOrDefault(o => o.JTPID == jtpID);
        }
        #endregion

        #region Resources and depends
        public DB.Resource ResourceFromID(int id)
        {
            return _context.Resources.SingleOrDefault(o => o.ID == id);
        }

        public DB.Resource ResourceFromName(string name)
        {
            return _context.Resources.FirstOrDefault(o => o.Name == name);
        }

        public IQueryable<DB.Resource> ResourceFromType(byte type)
        {
            return _context.Resources.Where(o => o.Type == type);
        }

        public IQueryable<DB.Resource> ResourcesFromJob(int jobID)
        {
            return _context.Resources.Where(o => o.JobID == jobID);
        }

        /// <summary>IDs of the resources made from resource resID.</summary>
        public IQueryable<int> ResourceDesFiles(int resID)
        {
            return _context.Depends.Where(o => o.Source == resID).Select(o => o.Destination);
        }

        /// <summary>IDs of the resources resource resID is made from.</summary>
        public IQueryable<int> ResourceSourceFiles(int resID)
        {
            return _context.Depends.Where(o => o.Destination == resID).Select(o => o.Source);
        }

        /// <summary>Resources resource resID is made from, with the versions it was made from.</summary>
        public IEnumerable<Stock.SrcStamp> ResourceSrcStamp(int resID)
        {
            return _context.Depends.Where(o => o.Destination == resID).AsEnumerable()
                .Select(o => new Stock.SrcStamp { Source = o.Source, Stamp = o.SourceStamp }).ToList();
        }

        public void AddDepend(int source, int destination, DateTime sourceStamp)
        {
            _context.Depends.InsertOnSubmit(new DB.Depend { Source = source, Destination = destination, SourceStamp = sourceStamp });
        }

        public void addOrUpdateDepend(int source, int destination, DateTime sourceStamp)
        {
            var depend = _context.Depends.FirstOrDefault(o => o.Source == source && o.Destination == destination);
            if (depend == null)
            {
                AddDepend(source, destination, sourceStamp);
            }
            else
            {
                depend.SourceStamp = sourceStamp;
            }
        }

        public void DeleteDependsFromDes(int destination)
        {
            _context.Depends.DeleteAllOnSubmit(_context.Depends.Where(o => o.Destination == destination));
        }

        /// <summary>
        /// ID of the PDF made from surface resID (a page in a PDF or a surface PDF; the one of node nodeID
        /// first), -1 if there is none.
        /// </summary>
        public int PdfResourceID(int resID, int nodeID, int jobID)
        {
            byte page = (byte)Stock.StockType.PDFPage;
            byte surfacePDF = (byte)Stock.StockType.SurfacePDF;
            var pdf = _context.Depends.Where(o => o.Source == resID).Select(o => o.Resource_Child)
                .Where(o => o.JobID == jobID && (o.Type == page || o.Type == surfacePDF))
                .Select(o => new { o.ID, o.NodeID }).AsEnumerable()
                .OrderByDescending(o => o.NodeID == nodeID).Select(o => o.ID).FirstOrDefault();
            return pdf == 0 ? -1 : pdf;
        }

        public void DeleteResource(int id)
        {
            var res = ResourceFromID(id);
            if (res != null)
            {
                _context.Resources.DeleteOnSubmit(res);
            }
        }
        #endregion

        #region Stores
        public DB.Store FindStoreByID(int storeID)
        {
            return _context.Stores.SingleOrDefault(o => o.StoreID == storeID);
        }

        public DB.Store FindStoreByName(int jobID, string name)
        {
            return _context.Stores.FirstOrDefault(o => o.JobID == jobID && o.Name == name);
        }

        public DB.Store NewestStoreFromJob(int jobID)
        {
            return GetStoreList(jobID).OrderByDescending(o => o.CreateTime).FirstOrDefault();
        }

        public IQueryable<DB.Store> GetStoreList(int jobID)
        {
            return _context.Stores.Where(o => o.JobID == jobID);
        }

        public IQueryable<DB.Store> StoresFromJob(int jobID)
        {
            return GetStoreList(jobID);
        }

        public void AddStore(int jobID, string path, string name, string creator, DateTime createTime, string description, byte index)
        {
            _context.Stores.InsertOnSubmit(new DB.Store
            {
                JobID = jobID,
                Path = path,
                Name = name,
                Creator = creator,
                CreateTime = createTime,
                Description = description,
                Index = index
            });
        }

        public void DeleteStore(int storeID)
        {
            var store = FindStoreByID(storeID);
            if (store != null)
            {
                _context.Stores.DeleteOnSubmit(store);
            }
        }

        public IQueryable<DB.StoreResource> ListStoreRes(int jobID, int storeID)
        {
            return _context.StoreResources.Where(o => o.JobID == jobID && o.StoreID == storeID);
        }

        public IQueryable<DB.StoreResource> StoreResFromJob(int jobID)
        {
            return _context.StoreResources.Where(o => o.JobID == jobID);
        }

        public DB.StoreResource FindStoreRes(int jobID, int storeID, int resID)
        {
            return ListStoreRes(jobID, storeID).FirstOrDefault(o => o.ResID == resID);
        }

        public DB.StoreResource FindStoreResByID(int storeResourceID)
        {
            return _context.StoreResources.SingleOrDefault(o => o.StoreResourceID == storeResourceID);
        }

        public void AddStoreRes(int jobID, int storeID, int resID, string user, DateTime time, short count)
        {
            _context.StoreResources.InsertOnSubmit(new DB.StoreResource
            {
                JobID = jobID,
                StoreID = storeID,
                ResID = resID,
                StoredUser = user,
                StoredTime = time,
                StoredCount = count
            });
        }

        public void DeleteStoreResByID(IEnumerable<int> storeResourceIDs)
        {
            var ids = storeResourceIDs.ToList();
            _context.StoreResources.DeleteAllOnSubmit(_context.StoreResources.Where(o => ids.Contains(o.StoreResourceID)));
        }

        public void DeleteStoreRes(int jobID, int storeID, IEnumerable<int> resIDs)
        {
            var ids = resIDs.ToList();
            _context.StoreResources.DeleteAllOnSubmit(ListStoreRes(jobID, storeID).Where(o => ids.Contains(o.ResID)));
        }
        #endregion
    }
}
