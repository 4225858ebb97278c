using System;
using System.Data;
using System.Data.Common;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.DBSvc
{
    /// <summary>
    /// Plain SQL on the Elecroc database. Inside a DBTrans unit of work on this thread it runs on that
    /// unit's connection and transaction; elsewhere on a connection of its own.
    /// </summary>
    public class AccessDB
    {
        private readonly string _connectionString;

        private AccessDB(string connectionString)
        {
            _connectionString = connectionString;
        }

        public static AccessDB CreateInstance()
        {
            return new AccessDB(DBContext.ConnectionString);
        }

        public DataTable CreateTable(string tableName, string sql)
        {
            return Run(sql, cmd =>
            {
                var table = new DataTable(tableName);
                using (var reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
                return table;
            });
        }

        public DataRow SelectSingle(string sql)
        {
            var table = CreateTable("Table", sql);
            if (table.Rows.Count == 0)
            {
                throw new DataException("No row: " + sql);
            }
            return table.Rows[0];
        }

        public void FillDataSet(DataSet ds, string tableName, string sql)
        {
            if (ds.Tables.Contains(tableName))
            {
                ds.Tables[tableName].Merge(CreateTable(tableName, sql));
            }
            else
            {
                ds.Tables.Add(CreateTable(tableName, sql));
            }
        }

        public object ExecuteScalar(string sql)
        {
            return Run(sql, cmd => cmd.ExecuteScalar());
        }

        public int Execute(string sql)
        {
            return Run(sql, cmd => cmd.ExecuteNonQuery());
        }

        private T Run<T>(string sql, Func<DbCommand, T> func)
        {
            var current = DBContext.CurData;
            if (current != null)
            {
                using (var cmd = current.Connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Transaction = current.Transaction;
                    return func(cmd);
                }
            }
            using (var connection = new ElecrocConnection(_connectionString))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return func(cmd);
                }
            }
        }
    }
}
