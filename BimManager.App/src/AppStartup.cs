using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.DependencyInjection;
using Garrano.Log.UT;
using BimManager.App.VM;
using BimManager.App.VW;
using BimManager.App.UT;
using BimManager.Core.Interfaces;
using BimManager.Core.Services;
using BimManager.Core.VM;
using BimManager.Core.VW;
namespace BimManager.App
{
    public static class AppStartup
    {
        /// <summary>
        /// Gives the shared session, already logged in by the login window of App.OnStartup, its
        /// project before modules load. The method completes synchronously, and the await only
        /// keeps the async signature.
        /// </summary>
        public static async Task StartAsync(IServiceProvider services)
        {
            var appSession = AppSessionVM.Instance;
            var appMDI = services.GetRequiredService<MDIViewModel>();

            // Every session opened through this path gets this fixed project id.
            appSession.ProjectGUID = new Guid("11111111-1111-1111-1111-111111111111");

            await Task.CompletedTask;
        }
    }
}
