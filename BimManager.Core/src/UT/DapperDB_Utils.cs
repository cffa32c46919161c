using System.Data.SqlClient;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Dapper;
using Garrano.Log.UT;

namespace BimManager.Core.UT
{
    /// <summary>Extension helpers used by both client and server.</summary>
    public static class DapperDB_Utils
    {
        /// <summary>Tries to open the connection and returns a one-line summary with the database name and the outcome.</summary>
        public static string TestDBConnection(this string connectionString)
        {
            var sb = new StringBuilder();
            // The builder parses the string before the try block, so a malformed connection string
            // throws to the caller instead of being reported as a failure.
            sb.Append($"Database \"{new SqlConnectionStringBuilder(connectionString).InitialCatalog}\": ");
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                using var conn = new SqlConnection(connectionString);
                conn.Open();
                sw.Stop();

                sb.Append($"✔ Connected in {sw.ElapsedMilliseconds} ms");
                // The full connection string is added only while a debugger is attached.
                if (Debugger.IsAttached) sb.Append($"  (CS={connectionString})");
            }
            catch (Exception ex)
            {
                sb.Append("✖ Connection failed");
                if (Debugger.IsAttached) sb.Append($"  (Error={ex.Message})");
                ViLog.AddException(ex, "Exception", "");
            }

            return sb.ToString();
        }

        /// <summary>Returns true when a connection can be opened with the given connection string.</summary>
        public static bool CheckConnectionString(this string stringToCheck)
        {
            try
            {
                using var conn = new SqlConnection(stringToCheck);
                conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
            }
            return false;
        }

        /// <summary>Older variant of <see cref="TestDBConnection"/>: returns a success text when the connection opens, otherwise an error message.</summary>
        public static string OldTestDBConnection(this string stringToCheck)
        {
            string result = " No valid credentials were found to connect to the database server.\nVerify that system configuration files have not been moved or deleted.";

            try
            {
                if (Debugger.IsAttached)
                {
                    result += "\nConnectionstring=" + stringToCheck;
                }
                string success = string.Empty;
                // Without a debugger, success starts with two blank lines and carries no database
                // name.
                if (Debugger.IsAttached)
                {
                    success = "Database Connection Test Result:";
                    string dbName = new SqlConnectionStringBuilder(stringToCheck).InitialCatalog;
                    success += "\n\nDatabase '" + dbName + "' has successfully connected" +
                        "\nConnectionstring=" + stringToCheck;
                }
                else
                {
                    success += "\n\nDatabase has successfully connected.";
                }

                using SqlConnection myConnection = new SqlConnection(stringToCheck);
                myConnection.Open();

                return success;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
            }
            // Reached only after an exception, and includes the connection string when a debugger
            // is attached.
            return result;
        }

        /// <summary>
        /// Has Dapper fill CustomData from the column ViExtendedProperties, and every other property
        /// from the column of its name, case ignored.
        /// </summary>
        public static void MapViExtendedPropertiesToCustomData(Type type) =>
            SqlMapper.SetTypeMap(type, new CustomPropertyTypeMap(type, (t, column) => t.GetProperty(
                string.Equals(column, "ViExtendedProperties", StringComparison.OrdinalIgnoreCase) ? "CustomData" : column,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)));
    }
}
