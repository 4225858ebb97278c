// Stands in for SQL Server (database "Elecroc"): an ADO.NET connection over a SQLite file (Mono.Data.Sqlite) that LINQ to SQL and AccessDB use as if it were SQL Server.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// Connection string: "Data Source=file.db" names the SQLite file (relative to the program's folder);
    /// a SQL Server one ("Data Source=.;Initial Catalog=Elecroc;...") names the file Elecroc.db in the program's folder.
    /// A new file gets the schema db/Elecroc.sql (embedded resource).
    /// </summary>
    public class ElecrocConnection : DbConnection
    {
        private const string SchemaResource = "Beldevo.Brabetra.DB.Elecroc.sql";

        private readonly SqliteConnection _inner;
        private string _connectionString;
        private string _file;

        public ElecrocConnection(string connectionString)
        {
            _inner = new SqliteConnection();
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
                _file = FileOf(value);
                _inner.ConnectionString = "Data Source=" + _file + ";Version=3;Default Timeout=30";
            }
        }

        public override string Database
        {
            get { return Path.GetFileNameWithoutExtension(_file); }
        }

        public override string DataSource
        {
            get { return _file; }
        }

        /// <summary>LINQ to SQL picks its SQL dialect from this: SQL Server 2008.</summary>
        public override string ServerVersion
        {
            get { return "10.00.1600"; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void Open()
        {
            bool isNew = !File.Exists(_file) || new FileInfo(_file).Length == 0;
            _inner.Open();
            Execute("PRAGMA foreign_keys = ON");
            if (isNew)
            {
                ApplySchema();
            }
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("ChangeDatabase");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite locks the whole file; every level becomes BEGIN IMMEDIATE, which never deadlocks on a lock upgrade.
            return new ElecrocTransaction(this, _inner.BeginTransaction(IsolationLevel.Serializable), isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new ElecrocCommand(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string FileOf(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? string.Empty;
            object value;
            string file;
            if (builder.TryGetValue("Initial Catalog", out value) || builder.TryGetValue("Database", out value))
            {
                file = value + ".db";
            }
            else if (builder.TryGetValue("Data Source", out value))
            {
                file = (string)value;
            }
            else
            {
                throw new ArgumentException("No database named in the connection string", "connectionString");
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        private void ApplySchema()
        {
            using (var tx = _inner.BeginTransaction(IsolationLevel.Serializable))
            {
                using (var probe = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'", _inner, tx))
                {
                    if (Convert.ToInt64(probe.ExecuteScalar()) == 0)
                    {
                        string script;
                        using (var stream = typeof(ElecrocConnection).Assembly.GetManifestResourceStream(SchemaResource))
                        using (var reader = new StreamReader(stream))
                        {
                            script = reader.ReadToEnd();
                        }
                        using (var cmd = new SqliteCommand(script, _inner, tx))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                tx.Commit();
            }
        }

        private void Execute(string sql)
        {
            using (var cmd = new SqliteCommand(sql, _inner))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }

    public class ElecrocTransaction : DbTransaction
    {
        private readonly ElecrocConnection _connection;
        private readonly IsolationLevel _level;

        internal ElecrocTransaction(ElecrocConnection connection, SqliteTransaction inner, IsolationLevel level)
        {
            _connection = connection;
            Inner = inner;
            _level = level;
        }

        internal SqliteTransaction Inner { get; private set; }

        public override IsolationLevel IsolationLevel
        {
            get { return _level; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class ElecrocCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private ElecrocConnection _connection;
        private ElecrocTransaction _transaction;

        public ElecrocCommand(ElecrocConnection connection)
        {
            DbConnection = connection;
        }

        /// <summary>SqlCommand's form: the text and the connection.</summary>
        public ElecrocCommand(string commandText, ElecrocConnection connection)
            : this(connection)
        {
            CommandText = commandText;
        }

        /// <summary>SqlCommand's parameters (AddWithValue).</summary>
        public new SqliteParameterCollection Parameters
        {
            get { return _inner.Parameters; }
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get
            {
                return CommandType.Text;
            }
            set
            {
                if (value != CommandType.Text)
                {
                    throw new NotSupportedException("Stored procedures are not kept in the SQLite stand-in");
                }
            }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = (ElecrocConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return _transaction;
            }
            set
            {
                _transaction = (ElecrocTransaction)value;
                _inner.Transaction = _transaction == null ? null : _transaction.Inner;
            }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            _inner.CommandText = TSqlToSqlite.Rewrite(CommandText);
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                return reader.Read() ? reader.GetValue(0) : null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            _inner.CommandText = TSqlToSqlite.Rewrite(CommandText);
            return new ElecrocDataReader(_inner.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
