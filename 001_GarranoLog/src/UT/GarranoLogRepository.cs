using System;
using System.Data.SqlClient;
using Dapper;

namespace Garrano.Log.UT
{
    public class GarranoLogRepository
    {
        private readonly string _connectionString = string.Empty;
        /// <summary>
        /// Static, so inserts from all repositories in the process run one at a time.
        /// </summary>
        private static object _lockObject = new object();


        public GarranoLogRepository()
        {
            try
            {
                _connectionString = @"Server=tcp:logserver.example,1433;Initial Catalog=GarranoLogDB;Persist Security Info=False;User ID=<db-user>;Password=<db-password>;MultipleActiveResultSets=False;Encrypt=True;TrustServerCertificate=False;Connection Timeout=30;";
            }
            catch (Exception ex)
            {
                // A failure here is reported through the logger, which in turn creates another
                // repository.
                ViLog.AddException(ex,"Exception",string.Empty);
            }
        }

        public void AddLog(GarranoLog newLog)
        {
            try
            {

                lock (_lockObject)
                {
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
                // A failed insert is itself logged and saved through a new repository; if the
                // database stays unreachable, every attempt queues another one.
                ViLog.AddException(ex,"Exception",string.Empty);
            }
        }

    }
}
