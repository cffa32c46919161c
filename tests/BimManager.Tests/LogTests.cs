/*
 * Tests the logging library against the log database of the SqlServer collection. It covers ViLog
 * warnings, statistics, exceptions and method info, a failing save, the stack trace and view model
 * helpers, and the command pipe receiver. ViLog saves in the background, so each test writes a
 * unique marker text and WaitForRow polls the Log table until a row containing it appears. One
 * test swaps the static LogConfig connection string and the console writer, and restores both in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Dapper;
using Garrano.Log;
using Garrano.Log.Monitor;
using Garrano.Log.UT;
using Garrano.Log.VM;
using Xunit;

namespace BimManager.Tests
{
    [Collection("SqlServer")]
    public class LogTests
    {
        private readonly SqlServerFixture _db;

        public LogTests(SqlServerFixture db) => _db = db;

        /// <summary>The save runs in the background: polls for the row, for 20 seconds at most.</summary>
        private GarranoLog WaitForRow(string text)
        {
            using var cn = new SqlConnection(_db.ConnectionString("GarranoLogDB"));
            for (int i = 0; i < 200; i++)
            {
                var row = cn.QueryFirstOrDefault<GarranoLog>(
                    "SELECT * FROM dbo.Log WHERE Description LIKE @t OR CombinedData LIKE @t", new { t = "%" + text + "%" });
                if (row != null)
                    return row;
                Thread.Sleep(100);
            }
            throw new TimeoutException("No log row with " + text);
        }

        [Fact]
        public void WarningAndStatisticAreSavedWithTheirType()
        {
            // Markers carry the test name, so rows written by other tests cannot match.
            ViLog.AddWarning("warning-" + nameof(WarningAndStatisticAreSavedWithTheirType));
            ViLog.AddStatistic("statistic-" + nameof(WarningAndStatisticAreSavedWithTheirType), "extra");

            Assert.Equal("Warning", WaitForRow("warning-" + nameof(WarningAndStatisticAreSavedWithTheirType)).LogType);
            var statistic = WaitForRow("statistic-" + nameof(WarningAndStatisticAreSavedWithTheirType));
            Assert.Equal("Statistic", statistic.LogType);
            // The second argument of AddStatistic lands in AdditionalData.
            Assert.Equal("extra", statistic.AdditionalData);
        }

        /// <summary>
        /// A separate method gives the thrown exception a frame named LogTests.Throw, which the
        /// row's MethodName must contain.
        /// </summary>
        private static void Throw() => throw new InvalidOperationException("boom-in-log-test");

        [Fact]
        public void ExceptionIsSavedWithMessageAndThrownFrames()
        {
            try { Throw(); }
            catch (Exception ex) { ViLog.AddException(ex, "Ex_Custom"); }

            var row = WaitForRow("boom-in-log-test");
            Assert.Equal("Ex_Custom", row.LogType);
            Assert.Contains("StackTrace:", row.Detail);
            Assert.Contains("LogTests.cs", row.FileName);
            Assert.Contains(typeof(LogTests).FullName + "." + nameof(Throw), row.MethodName);
        }

        [Fact]
        public void MethodInfoNamesTheCallingMethod()
        {
            ViLog.AddMethodInfo("method-info-marker");

            var row = WaitForRow("method-info-marker");
            Assert.Equal("MethodInfo", row.LogType);
            // Description holds the caller's full name, namespace included.
            Assert.Contains(typeof(LogTests).FullName + "." + nameof(MethodInfoNamesTheCallingMethod), row.Description);
        }

        [Fact]
        public void FailedSaveIsReportedOnceAndNotRetried()
        {
            var console = Console.Out;
            var output = new StringWriter();
            // Port 1 on the local machine refuses the connection, and the two-second timeout keeps
            // the failure quick.
            LogConfig.LogConnectionString = "Server=127.0.0.1,1;Initial Catalog=GarranoLogDB;User ID=a;Password=b;Encrypt=False;Connect Timeout=2;";
            try
            {
                // The writer is synchronized because the background save writes to the console
                // from another thread while this thread reads the output.
                Console.SetOut(TextWriter.Synchronized(output));
                ViLog.AddWarning("unreachable");
                // The loop waits up to 15 seconds for the first failure report. The next 8 seconds
                // give a retry time to write a second one.
                for (int i = 0; i < 150 && !output.ToString().Contains("Failed to save"); i++)
                    Thread.Sleep(100);
                Thread.Sleep(8000);
            }
            finally
            {
                Console.SetOut(console);
                // Restored so the other tests in the collection log to the fixture's database
                // again.
                LogConfig.LogConnectionString = _db.ConnectionString("GarranoLogDB");
            }

            // Exactly one failure line shows the entry was reported once and not retried.
            Assert.Single(output.ToString().Split('\n').Where(l => l.Contains("[GarranoLogRepository] Failed to save")));
        }

        [Fact]
        public void HelpersNameTheCallerAndRaiseChanges()
        {
            // Unlike the full name in logged rows, GetCurrentMethodName gives the short type name:
            // LogTests.HelpersNameTheCallerAndRaiseChanges.
            Assert.Equal(nameof(LogTests) + "." + nameof(HelpersNameTheCallerAndRaiseChanges), StackTraceHelper.GetCurrentMethodName());

            var vm = new LogVM(new ViLog());
            var changed = new List<string>();
            vm.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            vm.SetLog("for user", "for developer");
            // SetLog raises PropertyChanged for the user text before the developer text, and the
            // assertion checks that order.
            Assert.Equal(new[] { nameof(LogVM.LogInfoToUser), nameof(LogVM.LogInfoToDeveloper) }, changed);
        }

        [Fact]
        public void CommandReceiverSavesItsPipeNameAndListensOnIt()
        {
            // Starting the receiver writes its pipe name to bim-pipe.txt under local application
            // data and opens the pipe. Stop in the finally block ends it even when an assertion
            // fails.
            LogCommandReceiver.Instance.StartListeningForCommands();
            try
            {
                Assert.Equal(LogMonitor.Instance.LogPipeName, File.ReadAllText(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garrano", "bim-pipe.txt")));
                using var monitor = new NamedPipeClientStream(".", LogMonitor.Instance.LogPipeName, PipeDirection.Out);
                // Connect waits at most five seconds and succeeds only if something is listening
                // on that pipe name.
                monitor.Connect(5000);
                Assert.True(monitor.IsConnected);
            }
            finally
            {
                LogCommandReceiver.Instance.Stop();
            }
        }
    }
}
