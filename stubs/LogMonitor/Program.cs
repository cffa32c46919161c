// Stands in for GarranoLogMonitor, the outside monitor program of Garrano.Log. It reads the pipe
// name that the running program saved with PipeNameRegistry, turns the program's monitor on with
// the command TryConnectAndSend, then prints each line it receives until the pipe closes.
using System;
using System.IO;
using System.IO.Pipes;

var pipeName = File.ReadAllText(Path.Combine(
    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garrano", "bim-pipe.txt")).Trim();

// The command connection stays open while the log is read.
using var command = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
command.Connect(5000);
using var commandWriter = new StreamWriter(command) { AutoFlush = true };
commandWriter.WriteLine("TryConnectAndSend");

using var log = new NamedPipeClientStream(".", pipeName, PipeDirection.In);
log.Connect(5000);
Console.WriteLine("Watching " + pipeName);
using var reader = new StreamReader(log);
string line;
while ((line = reader.ReadLine()) != null)
    Console.WriteLine(line);
