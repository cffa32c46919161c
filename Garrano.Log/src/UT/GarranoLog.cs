/*
 * Plain data record for one log entry; its property names match the columns and parameters of
 * GarranoLogRepository's insert. String properties start empty rather than null. FileName,
 * FileLineNumber and MethodName may hold several lines, one per stack frame of a logged exception.
 * The insert does not write LogId.
 */
using System;

namespace Garrano.Log.UT
{
    public class GarranoLog
    {
        public int LogId { get; set; }
        public DateTime Timestamp { get; set; }
        public string LogStatus { get; set; } = string.Empty;
        public string LogType { get; set; } = string.Empty;
        public string LogLevel { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string FileLineNumber { get; set; } = string.Empty;
        public string Application { get; set; } = string.Empty;
        public string MethodName { get; set; } = string.Empty;
        public string Detail { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string AdditionalData { get; set; } = string.Empty;
        public string SystemInfo { get; set; } = string.Empty;
        public string ClientInfo { get; set; } = string.Empty;
        public string UserInfo { get; set; } = string.Empty;
        public string CombinedData { get; set; } = string.Empty;
    }
}
