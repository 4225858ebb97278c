using System;
using System.Data.Common;
using System.Data.Linq;

namespace Beldevo.Brabetra
{
    public static class DBExtension
    {
        /// <summary>以 trans 的工作单元执行 action; db 只是入口, 用后释放</summary>
        public static void AutoCommit(this DBContext db, DBTrans trans, Action<DBContext> action)
        {
            using (db)
                trans.AutoCommit(action);
        }

        /// <summary>以 trans 的工作单元执行 action 并提交其改动; db 只是入口, 用后释放</summary>
        public static void AutoSubmit(this DBContext db, DBTrans trans, Action<DBContext> action)
        {
            using (db)
                trans.AutoSubmit(action);
        }

        public static T AutoCommit<T>(this DBTrans trans, Func<DBContext, T> func)
        {
            return trans.AutoCommit(func);
        }

        public static void AutoCommit(this DBTrans trans, Action<DBContext> action)
        {
            trans.AutoCommit(action);
        }

        public static T AutoCommit<A, T>(this DBTrans trans, A arg, Func<DBContext, A, T> func)
        {
            return trans.AutoCommit(arg, func);
        }

        /// <summary>Runs the unit of work again, up to retry times in all, while the database refuses it (locks, conflicts).</summary>
        public static T AutoCommit<A, T>(this DBTrans trans, int retry, A arg, Func<DBContext, A, T> func)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return trans.AutoCommit(arg, func);
                }
                catch (Exception e) when (attempt < retry && DBContext.Current == null
                    && (e is DbException || e is ChangeConflictException))
                {
                }
            }
        }

        public static T AutoSubmit<T>(this DBTrans trans, Func<DBContext, T> func)
        {
            return trans.AutoSubmit(func);
        }

        public static void AutoSubmit(this DBTrans trans, Action<DBContext> action)
        {
            trans.AutoSubmit(action);
        }

        public static T AutoSubmit<A, T>(this DBTrans trans, A arg, Func<DBContext, A, T> func)
        {
            return trans.AutoSubmit(arg, func);
        }
    }
}
