/*
 * Wraps the JTPs database table in a DataTable that is loaded on first use and then cached, and
 * offers lookups by JTPID plus a list of entries sorted by JTPID. The Table property fills _table
 * once; every later lookup reuses that same DataTable.
 */
using System.Data;

using Beldevo;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.DBSvc
{
    public class JTPList
    {
        protected DataTable _table;
        public JTPClass this[int ID]
        {
            get
            {
                DataRow[] results = this.Table.Select(string.Format("JTPID={0}", ID));
                if (results.Length == 0)
                    ExceptionBase.Raise(ErrorNo.JTPInfosNotFoundFromID, ID);
                return new JTPClass(results[0]);
            }
        }
        public JTPClass[] List
        {
            get
            {
                // Rows whose JTPType is 500 or more are left out of List, but the indexer and
                // isExist still find them.
                string query = "JTPType<500";
                string sort = "JTPID";

                DataRow[] tmp = this.Table.Select(query,sort);
                JTPClass[] list = new JTPClass[tmp.Length];
                int idx = 0;
                foreach (DataRow row in tmp)
                    list[idx++] = new JTPClass(row);
                return list;
            }
        }
        public bool isExist(int ID)
        {
            return this.Table.Select(string.Format("JTPID={0}", ID)).Length > 0;
        }
        protected DataTable Table
        {
            get
            {
                // The first access loads the whole JTPs table, ordered by JTPID, and each later
                // call returns that cached copy.
                if (_table != null)
                    return _table;
                AccessDB db = AccessDB.CreateInstance();
                _table = db.CreateTable("JTPs", "select * from JTPs order by JTPID");
                return _table;
            }
        }
    }
}
