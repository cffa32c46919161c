/*
 * A login window bound to the shared AppSessionVM instance. OK checks the phone number and
 * password, runs the cloud login command, and closes with DialogResult true only once the session
 * reports a connection. Cancel closes with false.
 */
using System.Windows;
using System.Windows.Controls;
using BimManager.Core.UT;
using BimManager.Core.VM;
using Garrano.Common.UI;

namespace BimManager.Core.VW
{
    /// <summary>
    /// Interaction logic for LoginVW.xaml
    /// </summary>
    public partial class LoginVW : Window
    {
        public LoginVW()
        {
            this.InitializeComponent();
            this.DataContext = AppSessionVM.Instance;
            BimManager.Core.UT.WindowStartupLocation.SetWindowStartupLocation(this, StartupLocation.UnderMouse);
        }
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            AppSessionVM model = AppSessionVM.Instance;
            // The password box value is copied into the model by hand, so the model sees it only
            // when OK is pressed.
            model.Password = PasswordBox.Password;
            if (string.IsNullOrWhiteSpace(model.UserPhoneNumber))
            {
                ViMessageBox.Show("Please enter your phone number.", "Login");
                return;
            }
            if (string.IsNullOrWhiteSpace(model.Password))
            {
                ViMessageBox.Show("Please enter your password.", "Login");
                return;
            }
            // The number may start with an optional "+", then a digit from 1 to 9, for 2 to 15
            // digits in all. "+15551234567" passes, while "0123" and "5" fail. Only the check uses
            // the trimmed text.
            if (!System.Text.RegularExpressions.Regex.IsMatch(model.UserPhoneNumber.Trim(), @"^\+?[1-9]\d{1,14}$"))
            {
                ViMessageBox.Show("Invalid phone number format.", "Login");
                return;
            }
            // CloudLogin shows why a login failed; the window then stays open.
            model.CloudLoginCommand.Execute(null);
            if (!model.IsConnected)
                return;
            // Setting DialogResult throws unless the window was opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
