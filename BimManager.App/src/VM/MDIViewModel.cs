/*
 * Holds the bindable state of the main MDI window: title, progress bar, status text, selection
 * caption and debug flags. Most setters go through SetProperty, which stores the value and raises
 * PropertyChanged only when it differs from the current one. App registers one shared instance,
 * and AppMDI receives it by constructor injection and uses it as its DataContext. Several backing
 * fields have no property here and keep their initial values.
 */
using DevExpress.Mvvm;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using Garrano.Log.UT;

namespace BimManager.App.VM
{
    public class MDIViewModel : ViewModelBase
    {
        private string _homeTitle = "Garrano BimManager";
        private string _activeusername = string.Empty;
        private string _title = "Garrano BimManager";
        private string _loadedFullFileName = "Garrano BimManager";
        private string _additionalDataStatus = string.Empty;
        /// <summary>
        /// Both debug flags read Debugger.IsAttached once, when the view model is constructed;
        /// attaching a debugger later does not change them.
        /// </summary>
        private bool _debuggOnly = Debugger.IsAttached;
        private bool _enableUntestButtons = Debugger.IsAttached;
        private bool _trainingMode = false;
        private string _selectedEntitiesCaption;
        private bool _openNewTabsNextToExisting;
        private string _progressLabel;
        private string _statusLabel;
        private bool _progressBarVisible;
        private bool _additionalDataAvailable;
        private int _progressValue;
        private bool _appLoaded;
        private bool _isConnectedToCloud;
        private bool _enabledOnProduction;

        public bool DebuggOnly
        {
            get { return _debuggOnly; }
            set { SetProperty(ref _debuggOnly, value, nameof(DebuggOnly)); }
        }

        /// <summary>
        /// This setter stores the value without raising PropertyChanged, so bound controls do not
        /// refresh when code changes it.
        /// </summary>
        public bool OpenNewTabsNextToExisting
        {
            get => _openNewTabsNextToExisting; 
            set
            {
                if (_openNewTabsNextToExisting != value)
                {
                    _openNewTabsNextToExisting = value;                  
                }
            }
        }

        public bool ProgressBarVisible
        {
            get => _progressBarVisible;
            set => SetProperty(ref _progressBarVisible, value, nameof(ProgressBarVisible));
        }

        public string ProgressLabel
        {
            get => _progressLabel;
            set => SetProperty(ref _progressLabel, value, nameof(ProgressLabel));
        }

        public int ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value, nameof(ProgressValue));
        }

        /// <summary>
        /// Compares, assigns and raises by hand, which has the same effect as SetProperty.
        /// </summary>
        public string SelectedEntitiesCaption
        {
            get => _selectedEntitiesCaption;
            set 
            {
                if (_selectedEntitiesCaption != value)
                {
                    _selectedEntitiesCaption = value;
                    RaisePropertyChanged(nameof(SelectedEntitiesCaption));
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public string SelectedMetadataSetupName { get; set; }

        public string StatusLabel
        {
            get => _statusLabel;
            set => SetProperty(ref _statusLabel, value, nameof(StatusLabel));
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value, nameof(Title));
        }

        public MDIViewModel()
        {
            
        }

        public void CreateNewTextPanel()
        {
        }

        public void CreateNewPaintPanel()
        {
        }

        /// <summary>
        /// Ends the whole application, not just this window.
        /// </summary>
        public void Exit()
        {
            Application.Current.Shutdown();
        }
    }
}
