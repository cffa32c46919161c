/*
 * View model for the log window. It holds one text for the user and one for developers, and
 * ShowLogMessage hands the view model to LogMessageBoxVW as the window's data context.
 */
using System;
using System.ComponentModel;
using System.Net.NetworkInformation;
using Garrano.Log.UT;
using Garrano.Log.VW;

namespace Garrano.Log.VM
{
    public class LogVM : INotifyPropertyChanged, IDisposable
    {
        private ViLog _ViLog;
        public string LogInfoToUser { get; set; } = string.Empty;
        public string LogInfoToDeveloper { get; set; } = string.Empty;
        public string UserFeedback { get; set; } = string.Empty;

        public LogVM(ViLog viLog)
        {
            _ViLog = viLog;
            WindowTitle = "Garrano Log";
        }

        public string WindowTitle { get; set; }

        /// <summary>
        /// The properties raise no change events themselves. Setting them here notifies bound
        /// views; assigning them directly elsewhere does not.
        /// </summary>
        public void SetLog(string toUser, string toDev)
        {
                LogInfoToUser = toUser;
                LogInfoToDeveloper = toDev;
                RaisePropertyChanged(nameof(LogInfoToUser));
                RaisePropertyChanged(nameof(LogInfoToDeveloper));
        }
        public void ShowLogMessage()
        {
            LogMessageBoxVW.ShowLog(this);
        }

        public void Dispose()
        {
            // Releases no resources; it only stops finalization.
            GC.SuppressFinalize(this);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
