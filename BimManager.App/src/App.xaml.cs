using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Garrano.Log.Monitor;
using Garrano.Log.UT;
using BimManager.App.VM;
using BimManager.App.VW;
using BimManager.App.UT;
using BimManager.Core.Interfaces;
using BimManager.Core.Services;
using BimManager.Core.VM;
using BimManager.Core.VW;
using System.Windows.Threading;

namespace BimManager.App
{
    public partial class App : Application, IModuleHost
    {
        public IServiceProvider Services { get; private set; }

        public void ConfigureServices()
        {
            var services = new ServiceCollection();

            services.AddSingleton<MDIViewModel>();
            services.AddSingleton<AppMDI>();
            services.AddTransient<LoginVW>();
            services.AddTransient<ILoginWindowService, LoginWindowService>();
            services.AddSingleton(GarranoModuleManager.Instance);

            Services = services.BuildServiceProvider();         
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Listens for a log monitor before the login window, so a monitor can watch the whole run.
            LogCommandReceiver.Instance.StartListeningForCommands();

            string launchToken = null;

            // The bound stops one short of the end so that a "--launch-token" flag always has a
            // value after it. A trailing flag with no value is ignored.
            for (int i = 0; i < e.Args.Length - 1; i++)
            {
                if (e.Args[i] == "--launch-token")
                {
                    launchToken = e.Args[i + 1];
                    break;
                }
            }

            if (!string.IsNullOrWhiteSpace(launchToken))
            {
                try
                {
                    // This opens a machine-wide named event that the waiting launcher created.
                    // Setting it wakes the launcher before the login window appears.
                    var signal = EventWaitHandle.OpenExisting("Global\\BIM_LAUNCH_" + launchToken);
                    if (signal != null)
                    {
                        signal.Set();
                        signal.Dispose();
                    }
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    ViLog.AddMethodInfo("Event not found: " + launchToken, "");
                }
            }

            // This must run before any resolve below, because Services is null until it does.
            ConfigureServices();

            var loginWindow = Services.GetRequiredService<ILoginWindowService>(); 
            // Login comes before the session, the modules and the main window. A declined or
            // failed login ends the app without loading any modules.
            var loginSuccessful = loginWindow.ShowLogin(); 

            if (!loginSuccessful)
            {
                Shutdown();
                return;
            }

            // The session, logged in by the window above, is given its project before modules
            // load, so modules start against a populated session.
            await AppStartup.StartAsync(Services);

            var manager = Services.GetRequiredService<GarranoModuleManager>();

            // Modules are looked for in a "Modules" folder under the executable directory. This
            // app is passed as the host that modules register with.
            manager.LoadModules(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"), this);
                        
            // AppMDI is a singleton, so this is the same window instance that any later resolve
            // returns.
            var appMDI = Services.GetRequiredService<AppMDI>();

            // Modules that merge into the host put their ribbon pages into the main ribbon.
            foreach (var merger in manager.LoadedModules.OfType<IMdiModuleMerger>())
            {
                if (await merger.CanMergeAsync(appMDI.MainRibbon))
                    merger.MDIRibbonControlIMerge(appMDI.MainRibbon);
            }

            // The login window was the first window, so the application ran until an explicit
            // shutdown; from now on it ends when the main window closes.
            MainWindow = appMDI;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            appMDI.Show();
        }

        /// <summary>
        /// Registrations from modules are accepted here but not stored.
        /// </summary>
        public void RegisterView(object view) { }
        public void RegisterService<TService>(TService instance) { }
    }
}
