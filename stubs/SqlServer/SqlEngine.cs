// Stands in for Microsoft SQL Server, which can't be had here: runs the T-SQL that the project sends on
// SQLite, one in-memory database for each database name, with a schema dbo attached to each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public enum SqlType { Int, BigInt, SmallInt, TinyInt, Bit, Guid, NVarChar, VarBinary, DateTime, DateTime2, Decimal, Float }

    public sealed class ResultSet
    {
        public List<(string Name, SqlType Type)> Columns { get; } = new();
        public List<object[]> Rows { get; } = new();
    }

    public sealed class BatchResult
    {
        public List<ResultSet> ResultSets { get; } = new();
        public int RowsAffected { get; set; } = -1;
    }

    public sealed class SqlEngine
    {
        /// <summary>Dates and times are stored as text in this form, so they sort and compare as dates.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        private readonly string[] _initScripts;
        private readonly Dictionary<string, SqliteConnection> _databases = new(StringComparer.OrdinalIgnoreCase);
        private readonly object _gate = new();

        public SqlEngine(params string[] initScripts) => _initScripts = initScripts;

        /// <summary>Runs a batch; requests from all connections are served one at a time.</summary>
        public BatchResult Execute(string database, string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            lock (_gate)
            {
                using var command = Open(database).CreateCommand();
                command.CommandText = Translate(sql);
                foreach (var p in parameters)
                    command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);

                var result = new BatchResult();
                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0)
                        continue;
                    var set = new ResultSet();
                    var declared = new string[reader.FieldCount];
                    bool first = true;
                    while (reader.Read())
                    {
                        if (first)
                            DeclaredTypes(reader, declared);
                        first = false;
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        set.Rows.Add(row);
                    }
                    if (first)
                        DeclaredTypes(reader, declared);
                    for (int i = 0; i < reader.FieldCount; i++)
                        set.Columns.Add((reader.GetName(i), MapType(declared[i], set.Rows, i)));
                    result.ResultSets.Add(set);
                } while (reader.NextResult());
                result.RowsAffected = reader.RecordsAffected;
                return result;
            }
        }

        /// <summary>
        /// Accepts the T-SQL spellings of CREATE TABLE that SQLite lacks. A UNIQUEIDENTIFIER column
        /// compares without regard to case, as GUIDs are kept as text.
        /// </summary>
        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<=[(,]\s*\w+\s+)UNIQUEIDENTIFIER\b", "$0 COLLATE NOCASE", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\(\s*MAX\s*\)", string.Empty, RegexOptions.IgnoreCase);
        }

        private SqliteConnection Open(string database)
        {
            if (_databases.TryGetValue(database, out var connection))
                return connection;

            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            connection.CreateFunction("SYSUTCDATETIME", () => DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture), isDeterministic: false);
            // SQLite's own lower and upper fold only ASCII letters.
            connection.CreateFunction("lower", (string text) => text?.ToLowerInvariant(), isDeterministic: true);
            connection.CreateFunction("upper", (string text) => text?.ToUpperInvariant(), isDeterministic: true);
            _databases[database] = connection;
            Run(connection, "ATTACH DATABASE ':memory:' AS dbo");
            foreach (var script in _initScripts)
                Run(connection, Translate(File.ReadAllText(script)));
            return connection;
        }

        private static void Run(SqliteConnection connection, string sql)
        {
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        private static void DeclaredTypes(SqliteDataReader reader, string[] declared)
        {
            for (int i = 0; i < declared.Length; i++)
            {
                try { declared[i] = reader.GetDataTypeName(i).Split('(')[0].Trim().ToUpperInvariant(); }
                catch (InvalidOperationException) { declared[i] = "TEXT"; }
            }
        }

        /// <summary>The SQL Server type of a column: its declared type, or for an expression the storage class of its values.</summary>
        private static SqlType MapType(string declared, List<object[]> rows, int column) => declared switch
        {
            "INT" => SqlType.Int,
            "INTEGER" => rows.All(r => r[column] is not long v || v is >= int.MinValue and <= int.MaxValue) ? SqlType.Int : SqlType.BigInt,
            "BIGINT" => SqlType.BigInt,
            "SMALLINT" => SqlType.SmallInt,
            "TINYINT" => SqlType.TinyInt,
            "BIT" => SqlType.Bit,
            "UNIQUEIDENTIFIER" => SqlType.Guid,
            "DATETIME" or "SMALLDATETIME" => SqlType.DateTime,
            "DATETIME2" => SqlType.DateTime2,
            "DECIMAL" or "NUMERIC" or "MONEY" => SqlType.Decimal,
            "FLOAT" or "REAL" or "DOUBLE" => SqlType.Float,
            "VARBINARY" or "BINARY" or "BLOB" or "IMAGE" => SqlType.VarBinary,
            _ => SqlType.NVarChar
        };
    }
}
