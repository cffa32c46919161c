/*
 * Collects log entries from anywhere in the application through the static Add methods and routes
 * each entry to several outputs. Log_Execute fills a GarranoLog with the arguments, the caller's
 * class, user and environment data and, for exceptions, per-frame file, line and method lists. It
 * then formats the entry as text, passes that text to LogMonitor, optionally shows it in a popup,
 * and starts a database insert on a background task. The popup history is locked because entries
 * can be logged from any thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Garrano.Log.Monitor;

namespace Garrano.Log.UT
{
    /// <summary>
    /// Each static Add method creates a new ViLog, so the field state belongs to that single call;
    /// the one-minute popup history and the break event are shared by all calls.
    /// </summary>
    public class ViLog
    {
        /// <summary>
        /// Working copies of Log_Execute's arguments. GetAdditionalData, GetCombinedData and
        /// SetStackFrameDep read them after Log_Execute has set them.
        /// </summary>
        private string _AdditionalData = string.Empty;
        private Exception? _ex;
        private string _Description = string.Empty;
        private string _Detail = string.Empty;
        private string _LogLevel = string.Empty;
        private string _LogType = string.Empty;
        private string _Source = string.Empty;

        /// <summary>
        /// Filled by Log_Execute and then read by the background insert, which may run after the
        /// Add call has returned.
        /// </summary>
        public GarranoLog log = new GarranoLog();


        /// <summary>
        /// None of the Add methods change this flag, so every entry they log starts a database
        /// insert.
        /// </summary>
        public bool SaveDBEntry = true;

        /// <summary>
        /// Raised with a null sender each time an exception is logged while a debugger is attached.
        /// </summary>
        public static event EventHandler? OnLogBreak;

        private string GetAdditionalData() { return _AdditionalData; }
        /// <summary>
        /// Returns this fixed text as written; no values are read.
        /// </summary>
        private string GetApplicationInfo() { return "SharedParameters.Application - SharedParameters.AppVersion"; }
        private string GetClientInfo() { return "N/A"; }
        private string GetCombinedData()
        {
            var combined = new StringBuilder();
            combined.AppendLine("Environment:");
            combined.AppendLine($"OSVersion: {Environment.OSVersion}");
            combined.AppendLine($"CLRVersion: {Environment.Version}");
            combined.AppendLine($"Thread ID: {Thread.CurrentThread.ManagedThreadId}");
            // Only one level of inner exception is written; deeper ones do not appear in this
            // block.
            if (_ex != null)
            {
                combined.AppendLine("Exception:");
                combined.AppendLine($"HResult:  {_ex.HResult}");
                combined.AppendLine($"Message:  {_ex.Message}");
                combined.AppendLine($"Source:   {_ex.Source}");
                combined.AppendLine($"StackTrace:\n{_ex.StackTrace}");
                if (_ex.InnerException != null)
                {
                    combined.AppendLine("\nInner Exception:");
                    combined.AppendLine($"HResult:  {_ex.InnerException.HResult}");
                    combined.AppendLine($"Message:  {_ex.InnerException.Message}");
                    combined.AppendLine($"Source:   {_ex.InnerException.Source}");
                    combined.AppendLine($"StackTrace:\n{_ex.InnerException.StackTrace}");
                }
            }
            return combined.ToString();
        }


        public void LogBreak(string message, bool shouldBreak = false)
        {
            if (shouldBreak)
            {
                OnLogBreak?.Invoke(null, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Holds the messages shown in a popup, keyed by the time they were shown, so the same text
        /// is not shown twice within a minute.
        /// </summary>
        private static readonly Dictionary<DateTime, string> _LogStory = new Dictionary<DateTime, string>();
        private static readonly object _storyLock = new object();
        private bool MessageLog(string message)
        {
            // For example, at 10:00:30 the cutoff is 09:59:30, and older entries are dropped.
            var cutoff = DateTime.Now.AddMinutes(-1);

            lock (_storyLock)
            {
                // Iterates over a copy, because removing from the dictionary while enumerating it
                // directly would throw.
                foreach (var entry in _LogStory.ToList())
                {
                    if (entry.Key < cutoff)
                    {
                        _LogStory.Remove(entry.Key);
                    }

                    // The popup text begins with the entry's timestamp line, so two entries count
                    // as repeats only when both the timestamp text and the content match.
                    if (entry.Value == message)
                    {
                        return false;
                    }
                }

                _LogStory[DateTime.Now] = message;
            }

            // Shown after the lock is released, so the modal box does not hold up other threads
            // that are logging at the same time.
            MessageBox.Show(message);
            return true;
        }


        private void Log_Execute(Exception? ex, string LogType, string LogLevel, string Source, string Description, string Detail, string AdditionalData)
        {
            // Trigger breakpoint if exception exists
            if (ex != null && Debugger.IsAttached) { LogBreak(ex.ToString(), true); }

            // Determine Source from the calling frame
            try
            {
                // Frame 0 is Log_Execute and frame 1 the static Add method, so frame 2 is the code
                // that called Add. Only that code's class name is kept.
                var source = new StackTrace().GetFrame(2)?.GetMethod()?.DeclaringType?.Name;
                _Source = source ?? string.Empty;
            }
            catch { }

            // Beep when a debugger is attached
            if (Debugger.IsAttached) { Console.Beep(800, 100); }

            if (ex != null) { _ex = ex; }
            _AdditionalData = AdditionalData;
            _LogType = LogType ?? "DefaultLogType";
            _LogLevel = LogLevel;
            // The caller's class name comes first, then the Source argument: "OrderVM" with ""
            // gives "OrderVM\n". Every Add method passes an empty Source.
            _Source = _Source + "\n" + Source;
            _Description = Description;

            _Detail = Detail;

            // Add stacktrace only for "Ex_" log types
            if (!string.IsNullOrEmpty(LogType) && LogType.StartsWith("Ex_"))
            {
                _Detail = _Detail + "\n\nStackTrace:\n" + StackTraceHelper.GetStackTraceWithILOffset();
            }
            // If any step fails, such as the address lookup in GetUserInfo, the remaining fields
            // keep their earlier values, and the entry is still sent and saved.
            try
            {
                log.Timestamp = DateTime.Now;
                log.LogType = _LogType;
                log.LogLevel = _LogLevel;
                log.Source = _Source;
                // Placeholders that SetStackFrameDep replaces only when an exception is being
                // logged.
                log.FileName = "N/A";
                log.FileLineNumber = "N/A";
                log.Application = GetApplicationInfo();
                log.MethodName = "N/A";
                log.Detail = _Detail;
                log.Description = _Description;
                log.AdditionalData = GetAdditionalData();
                log.SystemInfo = string.Empty;
                log.ClientInfo = GetClientInfo();
                // Looked up again for every entry, including the public-address request, which can
                // wait up to three seconds.
                log.UserInfo = UserInfoHelper.GetUserInfo();
                log.CombinedData = GetCombinedData();

                SetStackFrameDep(log);
            }
            catch { }

            // Build memory log


            var memorySB = new StringBuilder();
            memorySB.AppendLine($"Timestamp:                  {log.Timestamp}");
            memorySB.AppendLine($"LogType / Level:            {log.LogType} / {log.LogLevel}");
            memorySB.AppendLine($"Source:                     {log.Source}");
            memorySB.AppendLine($"Description:                {log.Description}");
            memorySB.AppendLine($"Detail:                     {log.Detail}");
            memorySB.AppendLine($"AdditionalData:             {log.AdditionalData}");
            memorySB.AppendLine($"CombinedData:\n{log.CombinedData}");
            memorySB.AppendLine("--------------------------------------------------------------------------------");
            var memoryLog = memorySB.ToString();

            // Hand the entry to a connected log monitor; returns at once while none is active.
            LogMonitor.Instance.SendToMonitor(memoryLog);

            // Optionally show message log
            if (LogConfig.EnableLogMessages)
            {
                // Repeats within a minute are skipped silently, and the result is not used.
                MessageLog(memoryLog);
            }

            // Save exceptions and others into DB
            if (SaveDBEntry)
            {
                Log_SaveDBEntry();
            }
        }



        /// <summary>
        /// The insert runs on the thread pool and the caller does not wait. Entries are not
        /// guaranteed to be saved in logging order, though the repository's lock runs the inserts
        /// one at a time.
        /// </summary>
        private void Log_SaveDBEntry()
        {
            Task.Run(() =>
            {
                try
                {
                    var repository = new GarranoLogRepository();
                    // The repository reports its own failures on the console.
                    repository.AddLog(log);
                }
                catch { }
            });
        }


        // Set Stackframe Dependencies
        private void SetStackFrameDep(GarranoLog log)
        {
            try
            {
                // Without an exception, the "N/A" placeholders stay in place.
                if (_ex == null) return;

                var stackTrace = new StackTrace(_ex, true);
                var fileBuilder = new StringBuilder();
                var lineBuilder = new StringBuilder();
                var methodBuilder = new StringBuilder();

                for (var i = 0; i < stackTrace.FrameCount; i++)
                {
                    var frame = stackTrace.GetFrame(i);
                    if (frame != null)
                    {
                        var filename = frame.GetFileName();
                        if (!string.IsNullOrEmpty(filename))
                            fileBuilder.AppendLine($"Fr {i}: {filename}");
                        var linenum = frame.GetFileLineNumber();
                        if (linenum > 0)
                            lineBuilder.AppendLine($"Fr {i}: {linenum}");
                        var method = frame.GetMethod();
                        if (method?.DeclaringType != null)
                            methodBuilder.AppendLine($"Fr {i}/Ln {linenum}: {method.DeclaringType.FullName}.{method.Name}");
                    }
                }

                log.FileName = fileBuilder.ToString();
                log.FileLineNumber = lineBuilder.ToString();
                log.MethodName = methodBuilder.ToString();
            }
            catch { }
        }

        #region ADDMETHODS
        // Add Exception
        public static void AddException(Exception ex, string LogType = "Exception", string additionalData = "")
        {
            // LogLevel, Source, Description and Detail are left empty. The exception reaches the
            // entry through CombinedData and through its frame lists.
            new ViLog().Log_Execute(ex, LogType, string.Empty, string.Empty, string.Empty, string.Empty, additionalData);
        }

        public static void AddMethodInfo(string description, string additionalData = "")
        {
            // Called inside AddMethodInfo, so the method described is the one that called
            // AddMethodInfo. No expressions are passed, so no parameter values are listed.
            new ViLog().Log_Execute(null, "MethodInfo", string.Empty, string.Empty, StackTraceHelper.GetCurrentMethodDetailsWithValues() + " " + description, string.Empty, additionalData);
        }

        // Add Warning
        public static void AddWarning(string description, string additionalData = "")
        {
            // Follows the same path as AddStatistic apart from the log type; neither carries an
            // exception.
            new ViLog().Log_Execute(null, "Warning", string.Empty, string.Empty, description, string.Empty, additionalData);
        }

        // Add Stat
        public static void AddStatistic(string description, string additionalData = "")
        {
            new ViLog().Log_Execute(null, "Statistic", string.Empty, string.Empty, description, string.Empty, additionalData);
        }
        #endregion ADDMETHODS



    }

}
