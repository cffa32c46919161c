namespace Garrano.Log
{
    /// <summary>
    /// Global switches read on every log call; EnableLogMessages gates the popup in ViLog, and both
    /// default to false.
    /// </summary>
    public static class LogConfig
    {
        /// <summary>
        /// Enables or disables log messages globally.
        /// Default is false.
        /// </summary>
        public static bool EnableLogMessages { get; set; }

        /// <summary>
        /// Enables or disables inclusion of method info in log entries.
        /// Default is false.
        /// </summary>
        public static bool EnableMethodInfoLogging { get; set; } = false;

        /// <summary>
        /// Connection string of the log database that GarranoLogRepository saves entries to; the
        /// session sets it from the LogDB entry of its configuration.
        /// </summary>
        public static string LogConnectionString { get; set; } = @"Server=tcp:logserver.example,1433;Initial Catalog=GarranoLogDB;Persist Security Info=False;User ID=<db-user>;Password=<db-password>;MultipleActiveResultSets=False;Encrypt=True;TrustServerCertificate=False;Connection Timeout=30;";
    }
}
