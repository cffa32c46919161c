/*
 * Tests how ClientConfig writes its local settings file and its encrypted credentials file, which
 * connection strings it permits and makes active, how training mode switches databases, and how a
 * host folder replaces the common folder. Each test first calls SetUpFiles to delete both files,
 * in some cases writing chosen credentials encrypted, and then builds a new ClientConfig that
 * reads or writes those fixed paths. The collection fixture keeps the program's real files aside
 * for the whole run. The tests share disk state only through these paths, and each one starts from
 * its own SetUpFiles call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BimManager.Core.UT;
using BimManager.Core.UT.Generic;
using Xunit;

namespace BimManager.Tests
{
    /// <summary>
    /// ClientConfig keeps its files in fixed application-data folders: these tests never run at the
    /// same time, and the program's own files are set aside before the first and put back after the last.
    /// </summary>
    [CollectionDefinition("ClientConfig files")]
    public class ClientConfigFilesCollection : ICollectionFixture<ClientConfigFilesCollection.ProgramFiles>
    {
        /// <summary>
        /// The constructor records which of the two folders exist and keeps the bytes of each file
        /// before deleting it. Dispose writes back each saved file, deletes any file that was
        /// absent at the start, and then recursively deletes each folder that did not exist before,
        /// which also removes whatever the tests created inside it.
        /// </summary>
        public sealed class ProgramFiles : IDisposable
        {
            /// <summary>
            /// The first entry is two levels above Local, the application folder under local
            /// application data that holds AppFiles; the second is the default common folder.
            /// </summary>
            private readonly string[] _folders = { Path.GetDirectoryName(Path.GetDirectoryName(ClientConfigTests.Local)), ClientConfigTests.DefaultCommon };
            private readonly string[] _files = { ClientConfigTests.Local, ClientConfigTests.Credentials };
            /// <summary>
            /// _foldersExisted and _contents are indexed in step with _folders and _files; a null
            /// in _contents means that file did not exist at the start.
            /// </summary>
            private readonly bool[] _foldersExisted;
            private readonly byte[][] _contents;

            public ProgramFiles()
            {
                _foldersExisted = _folders.Select(Directory.Exists).ToArray();
                _contents = _files.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
                // Deleting after reading means the first test starts without the program's own
                // files.
                foreach (string file in _files.Where(File.Exists))
                    File.Delete(file);
            }

            public void Dispose()
            {
                // Files are handled before folders. A folder is deleted only when it was absent at
                // the start, and then no file inside it had anything to restore.
                for (int i = 0; i < _files.Length; i++)
                    if (_contents[i] != null) File.WriteAllBytes(_files[i], _contents[i]);
                    else if (File.Exists(_files[i])) File.Delete(_files[i]);
                for (int i = 0; i < _folders.Length; i++)
                    if (!_foldersExisted[i] && Directory.Exists(_folders[i])) Directory.Delete(_folders[i], true);
            }
        }
    }

    [Collection("ClientConfig files")]
    public class ClientConfigTests
    {
        /// <summary>
        /// These are the fixed paths ClientConfig is expected to use; the tests compare its files
        /// and properties against them.
        /// </summary>
        internal static readonly string Local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garrano", "AppFiles", "Client.config");
        internal static readonly string DefaultCommon = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garrano");
        internal static readonly string Credentials = Path.Combine(DefaultCommon, "Credentials.config");

        /// <summary>Removes both files, so that ClientConfig writes its defaults, or writes the given credentials encrypted.</summary>
        private static void SetUpFiles(string credentialsXml = null)
        {
            if (File.Exists(Local)) File.Delete(Local);
            if (File.Exists(Credentials)) File.Delete(Credentials);
            if (credentialsXml != null)
            {
                // WriteAllText does not create folders, and the common folder may be absent at
                // this point.
                Directory.CreateDirectory(DefaultCommon);
                // The credentials are written through ViCriptography.Encrypt, so ClientConfig
                // reads them the same way it reads its own encrypted file.
                File.WriteAllText(Credentials, ViCriptography.Encrypt(credentialsXml));
            }
        }

        /// <summary>A host folder of its own, long enough to be taken, holding the given credentials encrypted.</summary>
        private static string HostWithCredentials(string credentialsXml)
        {
            // A new GUID gives each call a folder of its own, and the path is far longer than the
            // seven characters UpdateCommonDirectory requires.
            string host = Path.Combine(Path.GetTempPath(), "BimHost-" + Guid.NewGuid());
            // The credentials go in the subfolder that CommonGarranoFilesDirectory is expected to
            // point at, which is the host plus that folder name.
            Directory.CreateDirectory(Path.Combine(host, "Garrano"));
            File.WriteAllText(Path.Combine(host, "Garrano", "Credentials.config"), ViCriptography.Encrypt(credentialsXml));
            return host;
        }

        /// <summary>
        /// Each entry tests one case of the permission filter: level 1, level 2, no level, level 0,
        /// and a blank connection string with level 1. The permission test expects only LogDB,
        /// MainBimCloudDB and TrainingBimCloudDB to be kept.
        /// </summary>
        private const string CustomCredentials =
            "<Credentials><DBConnectionParameters>" +
            "<LogDB ConnectionString=\"log-cs\" PermissionLevel=\"1\" />" +
            "<MainBimCloudDB ConnectionString=\"main-cs\" PermissionLevel=\"2\" />" +
            "<TrainingBimCloudDB ConnectionString=\"training-cs\" />" +
            "<TestBimCloudDB ConnectionString=\"test-cs\" PermissionLevel=\"0\" />" +
            "<BlankDB ConnectionString=\" \" PermissionLevel=\"1\" />" +
            "</DBConnectionParameters></Credentials>";

        [Fact]
        public void FreshConfigWritesDefaultsAndActivatesMainDatabase()
        {
            SetUpFiles();
            string scenes = Path.Combine(Path.GetDirectoryName(Local), "Scenes");
            // An empty Scenes folder from an earlier run is removed, so the last assertion shows
            // the constructor creates it; a folder with content is left in place.
            if (Directory.Exists(scenes) && !Directory.EnumerateFileSystemEntries(scenes).Any())
                Directory.Delete(scenes);

            var config = new ClientConfig();

            // Defaults go to the local file, and the credentials file fails to parse as XML
            // because it is stored encrypted.
            Assert.Contains("AppResourcesDirectoryHost", File.ReadAllText(Local));
            Assert.ThrowsAny<XmlException>(() => new XmlDocument().LoadXml(File.ReadAllText(Credentials)));
            // With no credentials to read, the active connection is the default MainBimCloudDB
            // entry, whose catalog is BimCloudDB.
            Assert.Equal(config.PermitedDBConnections["MainBimCloudDB"], config.ActiveConnectionString);
            Assert.Contains("Initial Catalog=BimCloudDB", config.ActiveConnectionString);
            Assert.True(Directory.Exists(config.LocalSceneDirectory));
        }

        [Fact]
        public void PermittedConnectionsFollowPermissionLevelAndLogUsesLogDB()
        {
            SetUpFiles(CustomCredentials);

            var config = new ClientConfig();

            // Keys are sorted because dictionary order is not fixed. TestBimCloudDB (level 0) and
            // BlankDB (blank string despite level 1) are dropped, while TrainingBimCloudDB, which
            // has no level, is kept.
            Assert.Equal(new[] { "LogDB", "MainBimCloudDB", "TrainingBimCloudDB" }, config.PermitedDBConnections.Keys.OrderBy(k => k));
            Assert.Equal("main-cs", config.ActiveConnectionString);
            // The log connection comes from LogDB, not from the active database.
            Assert.Equal("log-cs", config.LogConnectionString);
        }

        [Fact]
        public void TrainingModeSwitchesBetweenTrainingAndMainDatabases()
        {
            SetUpFiles("<Credentials><DBConnectionParameters><MainBimCloudDB ConnectionString=\"main-cs\" /></DBConnectionParameters></Credentials>");
            var config = new ClientConfig();
            // With no TrainingBimCloudDB entry, switching on training mode throws
            // KeyNotFoundException. ResetDefaultConnections brings back the defaults, and those
            // include it.
            Assert.Throws<KeyNotFoundException>(() => config.TrainingMode = true);
            config.ResetDefaultConnections();

            // Training mode makes the active string the one with catalog BimCloudTrainingDB;
            // switching it off returns to MainBimCloudDB.
            config.TrainingMode = true;
            Assert.True(config.TrainingMode);
            Assert.Contains("Initial Catalog=BimCloudTrainingDB", config.ActiveConnectionString);

            config.TrainingMode = false;
            Assert.False(config.TrainingMode);
            Assert.Equal(config.PermitedDBConnections["MainBimCloudDB"], config.ActiveConnectionString);
        }

        [Fact]
        public void CommonDirectoryTakesOnlyHostsLongerThanSevenCharacters()
        {
            SetUpFiles();
            var config = new ClientConfig();
            string host = HostWithCredentials(CustomCredentials);

            // A long host is accepted. The common folder becomes host plus subfolder, the local
            // file stores the host, and the host's credentials give log-cs at once. A new
            // ClientConfig reads the saved host back and activates main-cs.
            Assert.True(config.UpdateCommonDirectory(host));
            Assert.Equal(Path.Combine(host, "Garrano"), config.CommonGarranoFilesDirectory);
            Assert.Contains(host, File.ReadAllText(Local));
            Assert.Equal("log-cs", config.LogConnectionString);
            Assert.Equal("main-cs", new ClientConfig().ActiveConnectionString);

            // Worked bounds: "srv\\bim" is exactly seven characters (s, r, v, backslash, b, i, m)
            // and "  " is two. Both are refused as hosts, yet the call still returns true, resets
            // the common folder to the default and writes Path="default".
            foreach (string tooShort in new[] { "srv\\bim", "  " })
            {
                Assert.True(config.UpdateCommonDirectory(tooShort));
                Assert.Equal(DefaultCommon, config.CommonGarranoFilesDirectory);
                Assert.Contains("Path=\"default\"", File.ReadAllText(Local));
            }
        }

        [Fact]
        public void ResetDefaultConnectionsRestoresTheDefaults()
        {
            SetUpFiles(CustomCredentials);
            var config = new ClientConfig();
            // This snapshot of the default client XML is taken before the host change alters it.
            string defaultClientXml = config.ClientConfigContent;
            config.UpdateCommonDirectory(HostWithCredentials(CustomCredentials));

            config.ResetDefaultConnections();

            Assert.Equal(defaultClientXml, config.ClientConfigContent);
            Assert.Equal(DefaultCommon, config.CommonGarranoFilesDirectory);
            // Four default connections, against the three kept from CustomCredentials, show that
            // the connections were replaced by the defaults as well.
            Assert.Equal(4, config.PermitedDBConnections.Count);
            Assert.Contains("Initial Catalog=BimCloudDB", config.PermitedDBConnections["MainBimCloudDB"]);
            Assert.Contains("Initial Catalog=GarranoLogDB", config.LogConnectionString);
        }
    }
}
