/*
 * Listens on a named pipe for text commands from an outside monitor program, one command per line.
 * Only the command "TryConnectAndSend" has an effect: it opens LogMonitor's outgoing connection.
 * StartListeningForCommands records the pipe name in PipeNameRegistry and then runs the loop on a
 * thread-pool task; Stop cancels the loop and releases the pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows;

namespace Garrano.Log.Monitor
{
    public class LogCommandReceiver
    {
        private static readonly Lazy<LogCommandReceiver> _instance = new(() => new());
        public static LogCommandReceiver Instance => _instance.Value;

        private NamedPipeServerStream? _cmdPipe;
        private System.Threading.CancellationTokenSource? _cts;
        private Task? _listeningTask;

        private LogCommandReceiver()
        {
        }

        public void StartListeningForCommands()
        {
            _cts = new System.Threading.CancellationTokenSource();
            // The name is written to the file before the loop starts, so the file names this
            // process's pipe before any client could connect.
            PipeNameRegistry.Save(LogMonitor.Instance.LogPipeName);
            _listeningTask = Task.Run(() => ListenLoop(_cts.Token));
        }

        public void Stop()
        {
            _cts?.Cancel();
            _cmdPipe?.Dispose();
        }

        private void HandleCommand(string command)
        {
            if (command == "TryConnectAndSend")
            {
                LogMonitor.Instance.MonitorIsActive = true;
            }
        }

        /// <summary>
        /// Serves a single client: when that client disconnects, ReadLineAsync returns null and the
        /// loop ends. The token is checked only before each read, and the read itself gets no
        /// token. Every exception is swallowed, including the cancellation of the wait for a
        /// connection.
        /// </summary>
        private async Task ListenLoop(System.Threading.CancellationToken token)
        {
            try
            {
                // Uses the same name as the outgoing pipe in LogMonitor; both allow two InOut
                // instances, so the outgoing pipe can open while this one is connected.
                _cmdPipe = new NamedPipeServerStream(LogMonitor.Instance.LogPipeName, PipeDirection.InOut, 2, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                await _cmdPipe.WaitForConnectionAsync(token);
                using var reader = new StreamReader(_cmdPipe);

                while (!token.IsCancellationRequested)
                {
                    var cmd = await reader.ReadLineAsync();
                    if (cmd == null) break;

                    // Runs on this loop's task, so LogMonitor's blocking wait for a connection
                    // holds up further commands until the monitor connects.
                    HandleCommand(cmd);
                }
            }
            catch { }
        }
    }
}
