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
    }
}
