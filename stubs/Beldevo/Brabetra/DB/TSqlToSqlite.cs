// Stands in for SQL Server's T-SQL dialect: rewrites what LINQ to SQL and the project's own SQL send into SQLite.
using System;
using System.Text.RegularExpressions;

namespace Beldevo.Brabetra.DB
{
    public static class TSqlToSqlite
    {
        private static readonly Regex Schema = new Regex(@"\[dbo\]\.|\bdbo\.", RegexOptions.IgnoreCase);
        private static readonly Regex Identity = new Regex(@"SCOPE_IDENTITY\(\)|@@IDENTITY", RegexOptions.IgnoreCase);
        private static readonly Regex RowCount = new Regex(@"@@ROWCOUNT", RegexOptions.IgnoreCase);
        private static readonly Regex Functions = new Regex(@"\b(LEN|COUNT_BIG)\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex Now = new Regex(@"\bGETDATE\s*\(\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex Convert = new Regex(@"\bCONVERT\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*(\(\s*(?<n>[^()]+?)\s*\)|(?<n>\d+))\s*", RegexOptions.IgnoreCase);
        private static readonly Regex NextStatement = new Regex(@"(\r?\n[ \t]*){2,}(?=(SELECT|INSERT|UPDATE|DELETE)\b)", RegexOptions.IgnoreCase);
        private static readonly Regex DeleteWithoutFrom = new Regex(@"\bDELETE\s+(?!FROM\b)(?=\[?\w)", RegexOptions.IgnoreCase);

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            sql = Schema.Replace(sql, string.Empty);
            sql = Identity.Replace(sql, "last_insert_rowid()");
            sql = RowCount.Replace(sql, "changes()");
            sql = Functions.Replace(sql, m => m.Groups[1].Value.Length == 3 ? "length(" : "COUNT(");
            sql = Now.Replace(sql, "datetime('now', 'localtime')");
            sql = DeleteWithoutFrom.Replace(sql, "DELETE FROM ");
            sql = SeparateStatements(sql);
            sql = RewriteConvert(sql);
            sql = RewriteTop(sql);
            return sql;
        }

        /// <summary>LINQ to SQL puts several statements in one command, split by blank lines; SQLite wants ';'.</summary>
        private static string SeparateStatements(string sql)
        {
            return NextStatement.Replace(sql, m => Depth(sql, m.Index) == 0 ? ";" + m.Value : m.Value);
        }

        /// <summary>CONVERT(type, expr) becomes CAST(expr AS type).</summary>
        private static string RewriteConvert(string sql)
        {
            Match m;
            while ((m = Convert.Match(sql)).Success)
            {
                int open = m.Index + m.Length - 1;
                int close = Closing(sql, open);
                int comma = TopLevelComma(sql, open + 1, close);
                string type = sql.Substring(open + 1, comma - open - 1).Trim();
                string expr = sql.Substring(comma + 1, close - comma - 1).Trim();
                sql = sql.Substring(0, m.Index) + "CAST(" + expr + " AS " + TypeOf(type) + ")" + sql.Substring(close + 1);
            }
            return sql;
        }

        private static string TypeOf(string type)
        {
            string name = type.Split('(')[0].Trim().ToUpperInvariant();
            switch (name)
            {
                case "INT":
                case "BIGINT":
                case "SMALLINT":
                case "TINYINT":
                case "BIT":
                    return "INTEGER";
                case "FLOAT":
                case "REAL":
                    return "REAL";
                case "DECIMAL":
                case "NUMERIC":
                case "MONEY":
                    return "NUMERIC";
                default:
                    return "TEXT";
            }
        }

        /// <summary>SELECT TOP (n) ... becomes SELECT ... LIMIT n, at the end of that select (or subquery).</summary>
        private static string RewriteTop(string sql)
        {
            Match m;
            while ((m = Top.Match(sql)).Success)
            {
                string count = m.Groups["n"].Value;
                int start = m.Index + m.Length;
                int end = EndOfSelect(sql, start);
                sql = sql.Substring(0, end) + " LIMIT " + count + sql.Substring(end);
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(start);
            }
            return sql;
        }

        private static int EndOfSelect(string sql, int start)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    i = EndOfQuoted(sql, i);
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    if (depth == 0)
                    {
                        return i;
                    }
                    depth--;
                }
                else if (c == ';' && depth == 0)
                {
                    return i;
                }
            }
            int last = sql.Length;
            while (last > start && char.IsWhiteSpace(sql[last - 1]))
            {
                last--;
            }
            return last;
        }

        private static int Depth(string sql, int position)
        {
            int depth = 0;
            for (int i = 0; i < position; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    i = EndOfQuoted(sql, i);
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
            }
            return depth;
        }

        private static int Closing(string sql, int open)
        {
            int depth = 0;
            for (int i = open; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    i = EndOfQuoted(sql, i);
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth == 0)
                {
                    return i;
                }
            }
            throw new FormatException("Unbalanced parentheses in: " + sql);
        }

        private static int TopLevelComma(string sql, int from, int to)
        {
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                char c = sql[i];
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    return i;
                }
            }
            throw new FormatException("CONVERT without a type in: " + sql);
        }

        private static int EndOfQuoted(string sql, int start)
        {
            char close = sql[start] == '[' ? ']' : sql[start];
            int i = sql.IndexOf(close, start + 1);
            while (i >= 0 && close != ']' && i + 1 < sql.Length && sql[i + 1] == close)
            {
                i = sql.IndexOf(close, i + 2);
            }
            return i < 0 ? sql.Length - 1 : i;
        }
    }
}
