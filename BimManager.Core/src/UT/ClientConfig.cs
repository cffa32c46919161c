/*
 * Loads and maintains the local client settings file and an encrypted credentials file, and from
 * them works out which database connections the session may use. Construction runs Initialize,
 * which reads two embedded defaults and writes them to disk where the files are missing. It then
 * reads Client.config, and only after that places Credentials.config under the common directory
 * that Client.config names. LoadPermitedDBConnections decrypts the credentials file into
 * PermitedDBConnections, and the TrainingMode and SelectedConnection setters pick one entry of it
 * as ActiveConnectionString. Resetting and updating the host rewrite the files and reload the
 * connections in that same order.
 */
using BimManager.Core.UT.Generic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using System.Xml.Linq;
using Garrano.Common.UI;
using Garrano.Log.UT;

namespace BimManager.Core.UT
{
    /// <summary>
    /// Handles the client configuration (<see cref="ClientConfigContent"/>), the encrypted database credentials,
    /// the permitted database connections and the local and common directories used by the application.
    /// </summary>
    public sealed class ClientConfig
    {
        // Internal vars -----------------------------------------------------
        private string _defaultClientXml;
        /// <summary>
        /// Holds the embedded credentials XML already encrypted, so files seeded from it can be
        /// read back through the same Decrypt call as any other credentials file.
        /// </summary>
        private string _defaultCredXmlEnc;
        private string _clientConfigPath;
        private string _credentialsPath;
        private bool _trainingMode;
        /// <summary>
        /// Holds a key of PermitedDBConnections, which is one of the DbKey names.
        /// </summary>
        private string _selectedConnection;
        private string _activeConnectionString;

		// Resource keys
		private const string RES_CLIENT_CFG = "Garrano.Common.AppConfig.DefaultClientConfig.xml";
        private const string RES_CRED_CFG_DB = "Garrano.Common.AppConfig.DatabaseDefaultCredentials.xml";

        /// <summary>
        /// Mirrors Client.config; CommonGarranoFilesDirectory parses this text on every read, so it
        /// must be assigned before any credentials path is built from that directory.
        /// </summary>
        public string ClientConfigContent { get; private set; } = string.Empty;
        public ClientConfig()
        {
            Initialize();
        }

        public string ActiveConnectionString
        {
            get => _activeConnectionString;
            set
            {
                if (_activeConnectionString != value)
                    _activeConnectionString = value;
            }
        }

        // Directory helpers -----------------------------------------------
        public string CommonGarranoFilesDirectory =>
            GetCustomCommonGarranoFilesDirectory().IfNullOrEmpty(() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garrano"));

        public string LocalLogFiles => Path.Combine(LocalGarranoFilesDirectory, "LogFiles");

        /// <summary>
        /// Rereads and decrypts the credentials file on each access and returns the LogDB entry, or
        /// an empty string when the entry or the file cannot be read.
        /// </summary>
        public string LogConnectionString => GetConnectionString(DbKey.LogDB);

        public ICommand ResetDefaultConnectionsCommand { get; set; }

        private string SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                if (_selectedConnection == value)
                    return;

                // The key must be present, because the dictionary indexer throws
                // KeyNotFoundException for a missing key before any field here changes.
                ActiveConnectionString = PermitedDBConnections[value];
                _selectedConnection = value;
                // When called from Initialize this clears training mode; when the TrainingMode
                // setter is the caller, the nested call returns at once.
                TrainingMode = false;
            }
        }

        public Dictionary<string, string> PermitedDBConnections { get; set; } = [];

        public ICommand TestDatabaseConnectionsCommand { get; set; }

        public bool TrainingMode
        {
            get => _trainingMode;
            set
            {
                if (_trainingMode == value)
                    return;

                // Example: setting true while false makes the TrainingBimCloudDB entry the active
                // connection string, and setting false makes it the MainBimCloudDB entry.
                SelectedConnection = value
                    ? DbKey.TrainingBimCloudDB.ToString()
                    : DbKey.MainBimCloudDB.ToString();

                // Assigned after the switch so that the nested TrainingMode = false inside
                // SelectedConnection still sees the old value and returns early, leaving training
                // mode true when true was asked for.
                _trainingMode = value;
            }
        }

        /// <summary>Overwrites the client and credentials files with the embedded defaults
        /// and reloads the permitted connections.</summary>
        public void ResetDefaultConnections()
        {
            try
            {
                // Overwrite with internal defaults
                EnsurePathAndFile(_clientConfigPath, _defaultClientXml, true);
                // ClientConfigContent must hold the defaults before the next line, because
                // CommonGarranoFilesDirectory reads the host from it.
                ClientConfigContent = _defaultClientXml;

                string credPath = Path.Combine(CommonGarranoFilesDirectory, "Credentials.config");
                // The credentials are overwritten in the common directory that the default
                // Client.config yields; ActiveConnectionString and the selected key stay as they
                // were.
                _credentialsPath = EnsurePathAndFile(credPath, _defaultCredXmlEnc, true);

                // Clearance 1 keeps the entries whose PermissionLevel is 1 or more, or that have
                // no PermissionLevel.
                LoadPermitedDBConnections(1);
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
            }
        }

        /// <summary>
        /// Performs a database connection test for each of the configured Permited Connections and shows the results.
        /// </summary>
        public void TestDatabaseConnections()
        {
            try
            {
                // The dictionary is also empty when the credentials file could not be read,
                // decrypted or parsed.
                if (PermitedDBConnections.Count == 0)
                {
                    ViMessageBox.ShowDialog(
                                    message: "No database connections are currently permitted.",
                                    title: "Connection Test");
                    return;
                }

                StringBuilder sb = new StringBuilder("Database Connection Test Results\n\n");

                foreach (KeyValuePair<string, string> kv in PermitedDBConnections)
                {
                    string dbName = kv.Key;
                    string connStr = kv.Value;

                    // PadRight(18) lines up names of up to 18 characters. Each entry opens a real
                    // connection in turn, so the dialog appears only after every attempt ends. A
                    // malformed connection string makes TestDBConnection's
                    // SqlConnectionStringBuilder throw before its own try, so that case lands in
                    // the catch below.
                    sb.AppendLine($"{dbName.PadRight(18)} → {connStr.TestDBConnection()}");
                }

                ViMessageBox.ShowDialog(
                               message: sb.ToString(),
                               title: "Connection Test");
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                ViMessageBox.ShowDialog(
                               message: "An unexpected error occurred while testing connections.",
                               title: "Connection Test");
            }
        }

        /// <summary>Updates the host path in Client.config and saves the file.</summary>
        public bool UpdateCommonDirectory(string newHost)
        {
            try
            {
                XDocument doc = XDocument.Parse(ClientConfigContent);
                // Blank hosts, and hosts of 7 characters or fewer, are stored as "default", which
                // makes CommonGarranoFilesDirectory fall back. For example "C:\Data" (7
                // characters) becomes "default", while "D:\Shared" (9) is kept.
                string val = (!string.IsNullOrWhiteSpace(newHost) && newHost.Length > 7) ? newHost : "default";
                doc = Cls_Xml_Util.EnsureUpdateAttribute(doc, "/Settings/AppResourcesDirectoryHost", "Path", val);
                // The file is written before ClientConfigContent changes, so a failed parse or
                // write leaves both as they were and returns false.
                File.WriteAllText(_clientConfigPath, doc.ToString());
                ClientConfigContent = doc.ToString();
                // No overwrite here: an existing Credentials.config in the new common directory is
                // kept, and only a missing one is seeded from the defaults.
                _credentialsPath = EnsurePathAndFile(Path.Combine(CommonGarranoFilesDirectory, "Credentials.config"), _defaultCredXmlEnc);
                LoadPermitedDBConnections(1);
                return true;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                return false;
            }
        }

        // IO helpers ------------------------------------------------------
        /// <summary>Ensures that a path and its corresponding content exist.</summary>
        public static string EnsurePathAndFile(string path, string content = "", bool overwrite = false)
        {
            try
            {
                // GetDirectoryName returns null for a root path, which makes CreateDirectory
                // throw. That and any other IO failure are logged, and the path is returned
                // anyway.
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                // Writes when the file is missing or overwrite is set. With empty content, an
                // existing file is deleted on overwrite and nothing is written, so the returned
                // path can name no file.
                if (!File.Exists(path) | overwrite)
                {
                    if (File.Exists(path)) File.Delete(path);
                    if (!string.IsNullOrEmpty(content)) File.WriteAllText(path, content);
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
            }
            return path;
        }

        /// <summary>Return the Common Path found in the ClientConfig/Settings/AppResourcesDirectoryHost</summary>
        public string? GetCustomCommonGarranoFilesDirectory()
        {
            // Empty or unparsable content, a missing element or attribute, and the value "default"
            // all yield an empty string. For example Path="D:\Shared" yields "D:\Shared\Garrano".
            if (string.IsNullOrWhiteSpace(ClientConfigContent))
                return string.Empty;

            try
            {
                var xdoc = XDocument.Parse(ClientConfigContent);

                // Navigate /Settings/AppResourcesDirectoryHost/@Path
                var commonAppFilesHost = xdoc.Root
                    ?.Element("Settings")
                    ?.Element("AppResourcesDirectoryHost")
                    ?.Attribute("Path")?.Value ?? "default";

                return commonAppFilesHost != "default"
                    ? Path.Combine(commonAppFilesHost, "Garrano")
                    : string.Empty;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                // CommonGarranoFilesDirectory calls this method on every read, so invalid content
                // brings up this message each time that property is used.
                ViMessageBox.ShowDialog("Invalid Client.config.");
                return string.Empty;
            }
        }

        private string TestDBConnectionString => GetConnectionString(DbKey.TestBimCloudDB);

        private string TrainingDBConnectionString => GetConnectionString(DbKey.TrainingBimCloudDB);

        private string WorkConnectionString => GetConnectionString(DbKey.MainBimCloudDB);

        /// <summary>
        /// Reads, decrypts and parses the credentials file on every call, looking for the DbKey
        /// name as an element under DBConnectionParameters. Any failure is logged and yields an
        /// empty string.
        /// </summary>
        private string GetConnectionString(DbKey key)
        {
            try
            {
                // A null from Decrypt parses as an empty root, which finds no element and so gives
                // an empty string.
                var cred = XDocument.Parse(ViCriptography.Decrypt(File.ReadAllText(_credentialsPath)) ?? "<root />");

                XElement? cs = cred.Root
                    ?.Element("DBConnectionParameters")
                    ?.Element(key.ToString());

                return cs?.Attribute("ConnectionString")?.Value ?? string.Empty;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                return string.Empty;
            }
        }

        // Startup ---------------------------------------------------------

        private void Initialize()
        {
            try
            {
                // The defaults are read before InitializePaths because it seeds missing files from
                // them.
                _defaultClientXml = ReadEmbedded(RES_CLIENT_CFG);
                _defaultCredXmlEnc = ViCriptography.Encrypt(ReadEmbedded(RES_CRED_CFG_DB));

                // Must run before the Main connection is selected below, since that looks its key
                // up in PermitedDBConnections. A missing key throws there and ends in the
                // Client.config message.
                InitializePaths();

                // Default user database.
                SelectedConnection = DbKey.MainBimCloudDB.ToString();
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                ViMessageBox.ShowDialog("Cannot read Client.config.");
            }
        }

        private void InitializePaths()
        {
            // Client.config is read first, so the credentials path follows its host.
            _clientConfigPath = EnsurePathAndFile(Path.Combine(LocalGarranoFilesDirectory, "Client.config"), _defaultClientXml);
            // Read back from disk, so an existing file's content is used rather than the embedded
            // default.
            ClientConfigContent = File.ReadAllText(_clientConfigPath);
            _credentialsPath = EnsurePathAndFile(Path.Combine(CommonGarranoFilesDirectory, "Credentials.config"), _defaultCredXmlEnc);

            LoadPermitedDBConnections(1);
        }

        /// <summary>
        /// Builds a fresh dictionary and assigns it even when reading fails, leaving an empty or
        /// partial set. Example with clearance 1: an element with PermissionLevel="0" is skipped,
        /// one with "2" or with no attribute is kept, and one with a blank ConnectionString is
        /// skipped.
        /// </summary>
        private void LoadPermitedDBConnections(int securityClearance)
        {
            var dict = new Dictionary<string, string>();

            try
            {
                var credDoc = XDocument.Parse(ViCriptography.Decrypt(File.ReadAllText(_credentialsPath)) ?? "<root />");
                var parameters = credDoc.Root?.Element("DBConnectionParameters")?.Elements();

                if (parameters != null)
                {
                    foreach (var param in parameters)
                    {
                        // A PermissionLevel that is not an integer makes the cast throw, which
                        // stops the loop; entries added before it are kept.
                        var permissionLevel = (int?)param.Attribute("PermissionLevel") ?? int.MaxValue;
                        if (permissionLevel >= securityClearance)
                        {
                            string connectionKey = param.Name.LocalName;
                            string connectionString = param.Attribute("ConnectionString")?.Value!;

                            if (!string.IsNullOrWhiteSpace(connectionString))
                            {
                                // Keyed by element name, so if an element name repeats, its last
                                // non-blank connection string wins.
                                dict[connectionKey] = connectionString;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
            }

            PermitedDBConnections = dict;
        }


        /// <summary>
        /// A missing resource gives an empty string, just as a read error does.
        /// </summary>
        private static string ReadEmbedded(string resName)
        {
            try
            {
                using Stream? s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
                using StreamReader? r = s != null ? new StreamReader(s) : null;
                return r != null ? r.ReadToEnd() : string.Empty;
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception", "");
                return string.Empty;
            }
        }

        /// <summary>
        /// Through ToString these names serve both as XML element names and as the
        /// PermitedDBConnections keys.
        /// </summary>
        private enum DbKey { LogDB, MainBimCloudDB, TrainingBimCloudDB, TestBimCloudDB } // matches XML element names

        /// <summary>
        /// Resolves to LocalApplicationData\Garrano\AppFiles; the directory is created only when
        /// EnsurePathAndFile or one of the properties below runs.
        /// </summary>
        private string LocalGarranoFilesDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)!, "Garrano", "AppFiles");
        /// <summary>
        /// Reading this property or LocalTemp creates the directory when it is absent and returns
        /// its full path.
        /// </summary>
        public string LocalSceneDirectory => Directory.CreateDirectory(Path.Combine(LocalGarranoFilesDirectory, "Scenes")).FullName;
        public string LocalTemp => Directory.CreateDirectory(Path.Combine(LocalGarranoFilesDirectory, "Temp")).FullName;
        public string DataFilesPath
        {
            get
            {
                // Lies under the host from Client.config when one is set, so this path moves when
                // UpdateCommonDirectory changes the host.
                string result = Path.Combine(CommonGarranoFilesDirectory, "DataFiles");
                Directory.CreateDirectory(result);
                return result;
            }
        }
    }
}
