using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Garrano.Log;
using SqlServerStandIn;
using Xunit;

namespace BimManager.Tests
{
    /// <summary>The SQL Server stand-in, in process on a free port, with the shipped schemas and the sample data.</summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly TdsServer _server;

        public SqlServerFixture()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "BimManager.sln")))
                root = Path.GetDirectoryName(root);
            _server = new TdsServer(new SqlEngine(
                Path.Combine(root, "BimManager.Core", "src", "DB", "BimCloudDB.sql"),
                Path.Combine(root, "Garrano.Log", "src", "UT", "GarranoLogDB.sql"),
                Path.Combine(root, "stubs", "SqlServer", "seed.sql")));
            Port = _server.Start(0);
            LogConfig.LogConnectionString = ConnectionString("GarranoLogDB");
        }

        public int Port { get; }

        public string ConnectionString(string database) =>
            $"Server=127.0.0.1,{Port};Initial Catalog={database};User ID=test;Password=test;Encrypt=False;";

        /// <summary>
        /// The repositories' parameterless constructors read the WPF session, which cannot be built
        /// here: this creates one without running its constructor and sets the _connectionString
        /// field that the constructor would have set.
        /// </summary>
        public T Repository<T>(string database)
        {
            var repository = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            typeof(T).GetField("_connectionString", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(repository, ConnectionString(database));
            return repository;
        }

        public void Dispose() => _server.Stop();
    }

    /// <summary>The log's connection string and the console are shared by the whole process.</summary>
    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerFixture> { }
}
