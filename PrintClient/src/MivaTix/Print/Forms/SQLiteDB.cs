using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// The client's local database (report templates): Data\zForm.db beside the program,
    /// made from Data\zForm.sql when it is new
    /// </summary>
    public class SQLiteDB
    {
        private static readonly object _lock = new object();

        public static string DBFile
        {
            get { return Path.Combine(SysVar.AppPath, "Data", "zForm.db"); }
        }

        public static DataSet GetDataSet(string aSql)
        {
            DataSet ds = new DataSet();
            lock (_lock)
            {
                using (SqliteConnection conn = Open())
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(aSql, conn))
                {
                    adapter.Fill(ds);
                }
            }
            return ds;
        }

        private static SqliteConnection Open()
        {
            bool isNew = !File.Exists(DBFile);
            SqliteConnection conn = new SqliteConnection("Data Source=" + DBFile);
            conn.Open();
            if (isNew)
            {
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(Path.Combine(SysVar.AppPath, "Data", "zForm.sql"));
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }
    }
}
