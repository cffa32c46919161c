using System;
using System.IO;
using System.Xml;
using BimManager.Core.UT;
using Xunit;

namespace BimManager.Tests
{
    public class ClientConfigTests
    {
        [Fact]
        public void FreshConfigWritesDefaultsAndActivatesMainDatabase()
        {
            string local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garrano", "AppFiles", "Client.config");
            string credentials = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garrano", "Credentials.config");
            if (File.Exists(local)) File.Delete(local);
            if (File.Exists(credentials)) File.Delete(credentials);

            var config = new ClientConfig();

            Assert.Contains("AppResourcesDirectoryHost", File.ReadAllText(local));
            Assert.ThrowsAny<XmlException>(() => new XmlDocument().LoadXml(File.ReadAllText(credentials)));
            Assert.Equal(config.PermitedDBConnections["MainBimCloudDB"], config.ActiveConnectionString);
            Assert.Contains("Initial Catalog=BimCloudDB", config.ActiveConnectionString);
        }
    }
}
