/*
 * Wraps one database row from a process query and exposes its columns as typed read-only
 * properties. Each property parses the column's text form on every read, so a bad or missing value
 * only fails when that property is accessed. Rows come from a caller-supplied DataRow, from a
 * ProcessID lookup built with ProcessList.BuildQuery, or, for type "bak", from the same query run
 * on a separate SQL Server connection.
 */
using System;
using System.Data;


namespace Beldevo.Brabetra.DBSvc
{
    public class Process
    {
        /// <summary>
        /// Every property reads this row, so it must hold the columns named in the getters; nothing
        /// here changes it after construction.
        /// </summary>
        protected DataRow _row;

        #region Property
        public int ProcID
        {
            get { return int.Parse(_row["ProcessID"].ToString()); }
        }

        public int NodeID
        {
            get { return int.Parse(_row["OperID"].ToString()); }
        }

        public int JTPID
        {
            get { return int.Parse(_row["JTPID"].ToString()); }
        }

        public int JobID
        {
            get { return int.Parse(_row["JobID"].ToString()); }
        }

        public int SubmitMode
        {
            get { return int.Parse(_row["FromWhich"].ToString()); }
        }

        public long SubmitTime
        {
            // DateTime.Parse reads the text in the current culture, and the value is returned as
            // ticks.
            get { return DateTime.Parse(_row["SubmitTime"].ToString()).Ticks; }
        }

        public long OverTime
        {
            get
            {
                // A DBNull column gives "" from ToString, so an unset time comes back as 0 ticks
                // instead of a parse error.
                String otTime = _row["OverTime"].ToString();
                if (otTime.Equals(""))
                    return 0;
                else
                    return DateTime.Parse(otTime).Ticks;
            }
        }

        public long EndTime
        {
            get
            {
                String endTime = _row["EndTime"].ToString();
                if (endTime.Equals(""))
                    return 0;
                else
                    return DateTime.Parse(endTime).Ticks;

            }
        }

        public byte Priority
        {
            get { return byte.Parse(_row["Priority"].ToString()); }
        }

        public byte Status
        {
            get { return byte.Parse(_row["Status"].ToString()); }
        }

        public bool Canceled
        {
            // Only a value whose text is exactly "1" counts as true; "0", "" (DBNull) or any other
            // text gives false.
            get { return _row["CancelTag"].ToString().Equals("1"); }
        }

        public bool Error
        {
            get { return _row["ErrorTag"].ToString().Equals("1"); }
        }

        public bool Finished
        {
            get { return _row["FinishTag"].ToString().Equals("1"); }
        }

        #endregion

        internal Process(DataRow row)
        {
            _row = row;
        }

        public Process(int ProcID)
        {
            // Example: ProcID 42 gives the filter "where Process.ProcessID=42", which BuildQuery
            // turns into the full select.
            String select = String.Format("where Process.ProcessID={0}", ProcID);
            AccessDB accessDB = AccessDB.CreateInstance();
            try
            {
                // Any exception from the lookup is caught and passed to ExceptionBase.Raise with
                // the not-exist error number and the requested id.
                _row = accessDB.SelectSingle(ProcessList.BuildQuery(select));
            }
            catch { ExceptionBase.Raise(ErrorNo.DB_TargetName_NotExsit, ProcID); }
        }

        public Process(int ProcID,string type)
        {
            String select = String.Format("where Process.ProcessID={0}", ProcID);
            // Only type "bak" loads a row here; for any other value _row is not assigned by this
            // constructor.
            if(type == "bak")
            { 
                System.Data.SqlClient.SqlConnection bakConn = new System.Data.SqlClient.SqlConnection("Integrated Security=true;initial catalog=ElecrocBak;data source=.");
                bakConn.Open();
                System.Data.SqlClient.SqlDataAdapter bakdataAdapter = new System.Data.SqlClient.SqlDataAdapter(ProcessList.BuildQuery(select), bakConn);
                DataTable bakdataTable = new DataTable();
                bakdataAdapter.Fill(bakdataTable);
                // Only the first row of the result is kept, and the table and adapter are not used
                // after this.
                _row = bakdataTable.Rows[0];
                bakConn.Close();
            }
        }
    }
}
