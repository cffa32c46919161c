using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BimManager.App.UT;
using BimManager.Core.Interfaces;
using Xunit;

namespace BimManager.Tests
{
    public class ModuleManagerTests
    {
        /// <summary>A module as a plug-in writes it; this test assembly is copied into the Modules folder.</summary>
        public class SampleModule : IGarranoModule
        {
            public string Name => "Garrano.Sample";
            public bool IsEssential => false;
            public void Initialize(IModuleHost host) => host.RegisterView(this);
        }

        private sealed class RecordingHost : IModuleHost
        {
            public List<object> Views { get; } = new();
            public void RegisterView(object view) => Views.Add(view);
            public void RegisterService<TService>(TService instance) { }
        }

        [Fact]
        public void LoadsModulesFromTheFolderAndRecordsFilesThatFail()
        {
            string modules = Path.Combine(Path.GetTempPath(), "Modules-" + Guid.NewGuid());
            Directory.CreateDirectory(modules);
            File.Copy(typeof(SampleModule).Assembly.Location, Path.Combine(modules, "Sample.dll"));
            File.WriteAllText(Path.Combine(modules, "Broken.dll"), "not an assembly");
            var host = new RecordingHost();
            var manager = new GarranoModuleManager();

            manager.LoadModules(modules, host);

            var module = Assert.Single(manager.LoadedModules);
            Assert.Equal("Garrano.Sample", module.Name);
            Assert.Same(module, Assert.Single(host.Views));
            var broken = manager.ModuleInfos.Single(m => m.Name == "Broken");
            Assert.False(broken.IsLoaded);
            Assert.NotNull(broken.ErrorMessage);

            manager.LoadModules(Path.Combine(modules, "missing"), host);
            Assert.Empty(manager.ModuleInfos);
        }
    }
}
