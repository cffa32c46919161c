/*
 * Keeps at most one log window open per application. ShowLog creates and shows the window, or,
 * while one is loaded, swaps in the new view model and brings it to the front. Closing the window
 * clears the stored instance, so the next call creates a new window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garrano.Log.VM;

namespace Garrano.Log.VW
{
    public partial class LogMessageBoxVW : Window
    {
        private static LogMessageBoxVW _instance;

        public static void ShowLog(LogVM viewModel)
        {
            // Runs on the UI thread and waits for it, so callers on other threads can show the
            // window. Application.Current must exist for this call to work.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (_instance == null || !_instance.IsLoaded)
                {
                    _instance = new LogMessageBoxVW();
                    _instance.DataContext = viewModel;
                    _instance.Show();
                }
                else
                {
                    _instance.DataContext = viewModel;
                    _instance.Activate(); // Bring to front
                }
            });
        }

        private LogMessageBoxVW()
        {
            InitializeComponent();

            try
            {
                // The icon is read from a Resources folder next to the application's files. If the
                // file is missing or fails to load, the default icon stays.
                string iconPath = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory,
                    "Resources", "GarranoLog.ico");

                if (File.Exists(iconPath))
                {
                    Icon = new BitmapImage(new Uri(iconPath, UriKind.Absolute));
                }
            }
            catch (Exception)
            {
                // Icon loading failed silently
            }

            // WHITE BACKGROUND
            Background = Brushes.White;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            _instance = null;
        }

        private void Btn_Negative_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
