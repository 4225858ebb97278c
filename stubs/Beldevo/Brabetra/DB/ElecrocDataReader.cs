// Stands in for SQL Server's data reader: hands SQLite rows on with SQL Server's CLR types (Int columns and counts as Int32).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Beldevo.Brabetra.DB
{
    public class ElecrocDataReader : DbDataReader
    {
        private readonly DbDataReader _inner;

        public ElecrocDataReader(DbDataReader inner)
        {
            _inner = inner;
        }

        public override int Depth
        {
            get { return _inner.Depth; }
        }

        public override int FieldCount
        {
            get { return _inner.FieldCount; }
        }

        public override bool HasRows
        {
            get { return _inner.HasRows; }
        }

        public override bool IsClosed
        {
            get { return _inner.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return _inner.RecordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        /// <summary>SQL Server's Int (and COUNT) is Int32; only BigInt columns stay Int64.</summary>
        private bool IsInt32(int ordinal)
        {
            return _inner.GetFieldType(ordinal) == typeof(long)
                && !string.Equals(_inner.GetDataTypeName(ordinal), "BIGINT", StringComparison.OrdinalIgnoreCase);
        }

        public override Type GetFieldType(int ordinal)
        {
            return IsInt32(ordinal) ? typeof(int) : _inner.GetFieldType(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            if (value is long && IsInt32(ordinal))
            {
                long number = (long)value;
                if (number >= int.MinValue && number <= int.MaxValue)
                {
                    return (int)number;
                }
            }
            return value;
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(_inner.GetValue(ordinal));
        }

        public override byte GetByte(int ordinal)
        {
            return Convert.ToByte(_inner.GetValue(ordinal));
        }

        public override short GetInt16(int ordinal)
        {
            return Convert.ToInt16(_inner.GetValue(ordinal));
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(_inner.GetValue(ordinal));
        }

        public override long GetInt64(int ordinal)
        {
            return Convert.ToInt64(_inner.GetValue(ordinal));
        }

        public override float GetFloat(int ordinal)
        {
            return Convert.ToSingle(_inner.GetValue(ordinal));
        }

        public override double GetDouble(int ordinal)
        {
            return Convert.ToDouble(_inner.GetValue(ordinal));
        }

        public override decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(_inner.GetValue(ordinal));
        }

        public override string GetString(int ordinal)
        {
            return Convert.ToString(_inner.GetValue(ordinal));
        }

        public override char GetChar(int ordinal)
        {
            return _inner.GetChar(ordinal);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return _inner.GetDateTime(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return _inner.GetGuid(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return _inner.GetDataTypeName(ordinal);
        }

        public override string GetName(int ordinal)
        {
            return _inner.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return _inner.GetOrdinal(name);
        }

        /// <summary>The columns with the types GetFieldType gives (a buffered reader's DataTable takes them).</summary>
        public override DataTable GetSchemaTable()
        {
            var schema = _inner.GetSchemaTable();
            if (schema != null && schema.Columns.Contains("DataType"))
            {
                for (int i = 0; i < schema.Rows.Count && i < FieldCount; i++)
                {
                    schema.Rows[i]["DataType"] = GetFieldType(i);
                }
            }
            return schema;
        }

        public override bool IsDBNull(int ordinal)
        {
            return _inner.IsDBNull(ordinal);
        }

        public override bool NextResult()
        {
            return _inner.NextResult();
        }

        public override bool Read()
        {
            return _inner.Read();
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        public override void Close()
        {
            _inner.Close();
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
