/*
 * Holds a per-process named pipe through which formatted log entries go out to an outside monitor,
 * one entry per line. Setting MonitorIsActive to true creates the pipe server and blocks until a
 * client connects; setting it to false releases the pipe. SendToMonitor writes only while the
 * monitor is active, and it switches the monitor off after repeated write failures.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Windows;

namespace Garrano.Log.Monitor
{
    public class LogMonitor
    {
        /// <summary>
        /// Counts consecutive write failures; any successful write resets it to zero.
        /// </summary>
        private int _failureCount = 0;
        private NamedPipeServerStream? _pipeServer;
        private StreamWriter? _writer;
        private bool _MonitorIsActive = false;
        /// <summary>
        /// Numbers each message; the count grows even when the write fails.
        /// </summary>
        private int _msgCount = 0;
        public bool MonitorIsActive
        {
            get => _MonitorIsActive;
            set
            {
                // Assigning the same value again does nothing, so a second TryConnectAndSend while
                // connected opens no further pipe.
                if (_MonitorIsActive == value)
                    return;
                _MonitorIsActive = value;
                if (value)
                {
                    TryStartMonitorConnection();
                }
                else
                {
                    _pipeServer?.Dispose();
                    _pipeServer = null;
                    _writer = null;
                }
            }
        }

        // Singleton instance
        private static readonly Lazy<LogMonitor> _instance = new Lazy<LogMonitor>(() => new LogMonitor());
        public static LogMonitor Instance => _instance.Value;
        /// <summary>
        /// The name is built from the process id, so process 4312 gives "LogPipeName-4312";
        /// LogCommandReceiver listens on the same name.
        /// </summary>
        public string LogPipeName => $"LogPipeName-{Process.GetCurrentProcess().Id}";


        private LogMonitor()
        {
        }

        public void SendToMonitor(string logMessage)
        {
            if (!MonitorIsActive) { return; }
            try
            {
                // For example, the first message "abc" goes out as "[Log #0 at: <current local
                // time>] abc".
                logMessage = $"[Log #{_msgCount++} at: {System.DateTime.Now}] {logMessage}";
                _writer!.WriteLine(logMessage); // Send newline-ended message
            }
            catch
            {
                _failureCount++;
                // The count must exceed 10, so the eleventh failure in a row turns the monitor
                // off.
                if (_failureCount > 10)
                {
                    MonitorIsActive = false;
                }
                return;
            }
            _failureCount = 0;

        }

        public void TryStartMonitorConnection()
        {
            try
            {
                _pipeServer = new NamedPipeServerStream(LogPipeName, PipeDirection.InOut, 2, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                // Blocks the calling thread until a client opens the pipe. AutoFlush then sends
                // each line at once.
                _pipeServer.WaitForConnection();
                _writer = new StreamWriter(_pipeServer) { AutoFlush = true };
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not connect to GarranoLogMonitor: " + ex.Message);
                // Releases the pipe and clears the flag, so a later TryConnectAndSend starts again.
                MonitorIsActive = false;
            }
        }


    }
}
