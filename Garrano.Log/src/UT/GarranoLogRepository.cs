/*
 * Inserts log entries into the Log table of the database named by LogConfig.LogConnectionString.
 * Dapper maps a GarranoLog's properties to the query's parameters by name. Each AddLog call opens
 * its own connection and disposes it when the insert is done.
 */
using System;
using System.Data.SqlClient;
using Dapper;

namespace Garrano.Log.UT
{
    public class GarranoLogRepository
    {
        private readonly string _connectionString = string.Empty;
        /// <summary>
        /// The lock is static, so inserts from every repository instance, including those that
        /// ViLog starts on separate background tasks, run one at a time.
        /// </summary>
        private static object _lockObject = new object();


        public GarranoLogRepository()
        {
            try
            {
                // The connection string is read once per instance, so a later change to LogConfig
                // affects only repositories created after it.
                _connectionString = LogConfig.LogConnectionString;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex,"Exception",string.Empty);
            }
        }

        public void AddLog(GarranoLog newLog)
        {
            try
            {

                lock (_lockObject)
                {
                    // LogId is not in the column list, so the entry's LogId value is never sent.
                    string query = @"
INSERT INTO [dbo].[Log] (Timestamp, LogStatus, LogType, LogLevel, Source, FileName, FileLineNumber, Application, MethodName, Detail, Description, 
AdditionalData, SystemInfo, ClientInfo, UserInfo, CombinedData) 
VALUES (@Timestamp, @LogStatus, @LogType, @LogLevel, @Source, @FileName, @FileLineNumber, @Application, @MethodName, @Detail, @Description, 
@AdditionalData, @SystemInfo, @ClientInfo, @UserInfo, @CombinedData)";

                    using (var connection = new SqlConnection(_connectionString))
                    {
                        connection.Open();
                        connection.Execute(query, newLog);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed insert is only printed to the console: logging it would save another
                // entry through a new repository, and fail again while the database is unreachable.
                Console.WriteLine("[GarranoLogRepository] Failed to save: " + ex.Message);
            }
        }

    }
}
