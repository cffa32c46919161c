/*
 * Tests GarranoModuleManager.LoadModules against a temporary Modules folder holding a copy of this
 * test assembly, so the modules it finds are the module classes declared here. LoadedModules and
 * the views registered on RecordingHost show what initialized. ModuleInfos records each file or
 * module with its load state and error. Static flags steer FailingModule; the failing-module test
 * sets them and resets them in a finally block, since both tests load the same assembly.
 */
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

        /// <summary>A module whose Initialize throws, and which is essential, only when the test says so.</summary>
        public class FailingModule : IGarranoModule
        {
            /// <summary>
            /// These are static so the test can set them without reaching the module object.
            /// </summary>
            public static bool Throws, Essential;
            public string Name => "Garrano.Failing";
            public bool IsEssential => Essential;
            public void Initialize(IModuleHost host)
            {
                if (Throws) throw new InvalidOperationException("Initialize failed");
            }
        }

        private sealed class RecordingHost : IModuleHost
        {
            /// <summary>
            /// Each registered view is recorded, so the test can check which modules called
            /// RegisterView.
            /// </summary>
            public List<object> Views { get; } = new();
            public void RegisterView(object view) => Views.Add(view);
            public void RegisterService<TService>(TService instance) { }
        }

        private static string ModulesFolder()
        {
            string modules = Path.Combine(Path.GetTempPath(), "Modules-" + Guid.NewGuid());
            Directory.CreateDirectory(modules);
            // The copy carries SampleModule and FailingModule into the folder.
            File.Copy(typeof(SampleModule).Assembly.Location, Path.Combine(modules, "Sample.dll"));
            return modules;
        }

        [Fact]
        public void LoadsModulesFromTheFolderAndRecordsFilesThatFail()
        {
            string modules = ModulesFolder();
            // A file that is not an assembly is listed under its name without extension, Broken,
            // as not loaded and with an error. It does not stop the other file from loading.
            File.WriteAllText(Path.Combine(modules, "Broken.dll"), "not an assembly");
            var host = new RecordingHost();
            var manager = new GarranoModuleManager();

            manager.LoadModules(modules, host);

            var module = Assert.Single(manager.LoadedModules, m => m.Name == "Garrano.Sample");
            // Only SampleModule registers a view. FailingModule, with Throws false, initializes
            // without registering one, so the host holds exactly the sample module object.
            Assert.Same(module, Assert.Single(host.Views));
            var broken = manager.ModuleInfos.Single(m => m.Name == "Broken");
            Assert.False(broken.IsLoaded);
            Assert.NotNull(broken.ErrorMessage);

            // A folder that does not exist gives an empty ModuleInfos, so each call replaces the
            // previous list instead of adding to it.
            manager.LoadModules(Path.Combine(modules, "missing"), host);
            Assert.Empty(manager.ModuleInfos);
        }

        [Fact]
        public void AFailingModuleIsListedWithItsMessageAndAnEssentialOneStopsLoading()
        {
            string modules = ModulesFolder();
            var manager = new GarranoModuleManager();
            FailingModule.Throws = true;
            try
            {
                manager.LoadModules(modules, new RecordingHost());
                var failed = Assert.Single(manager.ModuleInfos, m => !m.IsLoaded);
                Assert.Equal("Initialize failed", failed.ErrorMessage);
                // A non-essential failure is recorded with the exception's message, and loading
                // continues.
                Assert.False(failed.IsEssential);

                FailingModule.Essential = true;
                // Once the failing module is essential, LoadModules throws, yet ModuleInfos still
                // lists that module as failed and essential.
                Assert.Throws<InvalidOperationException>(() => manager.LoadModules(modules, new RecordingHost()));
                Assert.True(Assert.Single(manager.ModuleInfos, m => !m.IsLoaded).IsEssential);
            }
            finally
            {
                FailingModule.Throws = FailingModule.Essential = false;
            }
        }
    }
}
