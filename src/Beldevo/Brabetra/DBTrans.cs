using System;
using System.Data;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// A unit of work on the Elecroc database at one isolation level. AutoCommit runs the body in a
    /// transaction and commits it; AutoSubmit also submits the body's changes first. A body that throws
    /// rolls the transaction back. Inside another unit of work on this thread, the body joins that one
    /// (its joined DBContext is DBContext.Current while it runs).
    /// </summary>
    public class DBTrans
    {
        private readonly IsolationLevel _level;

        public DBTrans()
            : this(IsolationLevel.ReadCommitted)
        {
        }

        public DBTrans(IsolationLevel level)
        {
            _level = level;
        }

        public static DBTrans Snapshot()
        {
            return new DBTrans(IsolationLevel.Snapshot);
        }

        public static DBTrans ReadCommitted()
        {
            return new DBTrans(IsolationLevel.ReadCommitted);
        }

        public static DBTrans RepeatableRead()
        {
            return new DBTrans(IsolationLevel.RepeatableRead);
        }

        public static DBTrans Serializable()
        {
            return new DBTrans(IsolationLevel.Serializable);
        }

        public T AutoCommit<T>(Func<DBContext, T> func)
        {
            return Run(func, false);
        }

        public void AutoCommit(Action<DBContext> action)
        {
            Run(db => { action(db); return 0; }, false);
        }

        public T AutoCommit<A, T>(A arg, Func<DBContext, A, T> func)
        {
            return Run(db => func(db, arg), false);
        }

        public T AutoSubmit<T>(Func<DBContext, T> func)
        {
            return Run(func, true);
        }

        public void AutoSubmit(Action<DBContext> action)
        {
            Run(db => { action(db); return 0; }, true);
        }

        public T AutoSubmit<A, T>(A arg, Func<DBContext, A, T> func)
        {
            return Run(db => func(db, arg), true);
        }

        private T Run<T>(Func<DBContext, T> func, bool submit)
        {
            var outer = DBContext.Current;
            if (outer != null)
            {
                using (var joined = new DBContext(outer))
                {
                    DBContext.Current = joined;
                    try
                    {
                        T result = func(joined);
                        if (submit)
                        {
                            joined.SubmitChanges();
                        }
                        return result;
                    }
                    finally
                    {
                        DBContext.Current = outer;
                    }
                }
            }

            using (var db = new DBContext(DBContext.ConnectionString))
            using (var transaction = db.BeginTransaction(_level))
            {
                DBContext.Current = db;
                try
                {
                    T result = func(db);
                    if (submit)
                    {
                        db.SubmitChanges();
                    }
                    transaction.Commit();
                    return result;
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
                finally
                {
                    DBContext.Current = null;
                }
            }
        }
    }
}
