/*
 * Shows the login window as a modal dialog, parented to the current main window when that is a
 * different window, and reports whether it closed with a true result.
 */
using System;
using BimManager.Core.Interfaces;
using BimManager.Core.VW;
using Microsoft.Extensions.DependencyInjection;
using BimManager.Core.UT;
using BimManager.Core.VM;
using System.Windows;
using Garrano.Log.UT;

namespace BimManager.Core.Services
{
    public class LoginWindowService : ILoginWindowService
    {
        private readonly IServiceProvider _provider;

        public LoginWindowService(IServiceProvider provider)
        {
            _provider = provider;
        }

        public bool ShowLogin()
        {
            try
            {

                var loginWindow = _provider.GetRequiredService<LoginVW>();


                // Só seta o Owner se MainWindow não for a própria janela de login
                if (Application.Current.MainWindow != null && Application.Current.MainWindow != loginWindow)
                {
                    loginWindow.Owner = Application.Current.MainWindow;
                }

                // ShowDialog blocks until the window closes; a null or false DialogResult both
                // give false.
                bool? result = loginWindow.ShowDialog();

                var sessao = AppSessionVM.Instance; // Só acessa quando necessário

                return result == true;

            }
            catch (Exception ex)
            {
                // Any failure, including a missing LoginVW registration in the container, is
                // logged and reported as false instead of being thrown.
                ViLog.AddException(ex);

                return false;
            }
        }
    }
}
