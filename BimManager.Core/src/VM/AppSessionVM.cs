/*
 * Holds the application's login session for the UI and is reached through the lazily built
 * Instance. Construction creates a ClientConfig, points logging at its LogDB connection string,
 * and wires the commands, two of which call straight into ClientConfig. CloudLogin checks the
 * phone number and logs in through the user repository. It then loads the customer and its default
 * BIM circle and fills Nodes with the circle and its projects. Choosing a node goes through
 * LoadProject to ProjectGUID, which fetches the project and raises ActiveProjectChanged;
 * ResetSession clears this state again.
 */
using BimManager.Core.DB;
using BimManager.Core.DB.Repository;
using BimManager.Core.Interfaces;
using BimManager.Core.Services;
using BimManager.Core.UT;
using BimManager.Core.VW;
using DevExpress.Mvvm;
using DevExpress.Xpf.Ribbon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BimManager.CoreServices;
using BimManager.CoreServices.Models;
using Garrano.Common.UI;
using Microsoft.Extensions.DependencyInjection;

namespace BimManager.Core.VM
{
	public class AppSessionVM : ViewModelBase
	{
		/// <summary>
		/// The connection strings, permitted connections and training mode exposed here are all
		/// read from this instance.
		/// </summary>
		private readonly ClientConfig _clientConfig;
		// Built when used: a repository's constructor reads Instance, which is still being built
		// while this constructor runs, and it takes the connection that is active at that moment.
		private Rep_AppUser _repUser => new();
		private Rep_Customer _repCustomer => new();
		private Rep_Project _repProject => new();
		private Rep_BimCircle _repBimCircle => new();
		private ProjectChooserWindow _ProjectChooserWindow;
		private AppUser _appUser;
		private bool _isConnected;
		private LoginVW _firstStepView;
		private string _password;
		private string _userPhoneNumber;
		private ExplorerTreeNode _selectedEntituNode;
		private bool _appLoaded;
		private Guid _projectGUID = Guid.Empty;

		private readonly ILoginWindowService _loginWindowService;
		/// <summary>
		/// These initializers run before the constructor body, so building the instance requires
		/// Application.Current to exist.
		/// </summary>
		private readonly ImageSource _clientImg = (ImageSource)Application.Current.Resources["Fluent_ic_fluent_person_circle_20_regular"];
		private readonly ImageSource _userImg = (ImageSource)Application.Current.Resources["Fluent_ic_fluent_person_20_regular"];
		private readonly ImageSource _circleImg = (ImageSource)Application.Current.Resources["Fluent_ic_fluent_circle_multiple_concentric_20_regular"];
		private readonly ImageSource _projectImg = (ImageSource)Application.Current.Resources["Fluent_ic_fluent_building_20_regular"];
		private readonly IServiceProvider _IServiceProvider;
		/// <summary>
		/// Built on the first read of Instance; the true argument makes that first build
		/// thread-safe, so concurrent first reads share one instance.
		/// </summary>
		private static readonly Lazy<AppSessionVM> _lazy = new Lazy<AppSessionVM>(() => new AppSessionVM(), true);
		public Dictionary<string, string> PermitedDBConnections { get; set; } = new();

		public AppSessionVM()
		{
			_clientConfig = new ClientConfig();
			// Read after ClientConfig has loaded its files; this is an empty string when the
			// credentials lack a readable LogDB entry.
			Garrano.Log.LogConfig.LogConnectionString = LogConnectionString;
			// Shares the dictionary object that ClientConfig holds at this point.
			PermitedDBConnections = _clientConfig.PermitedDBConnections;

			var services = new ServiceCollection();
			services.AddTransient<LoginVW>();
			// LoginVW is registered as transient, so each resolution from this provider creates a
			// new view.
			_IServiceProvider = services.BuildServiceProvider();
			_loginWindowService = new LoginWindowService(_IServiceProvider);

			CloudLoginCommand = new DelegateCommand(CloudLogin);
			// The lambda reads SelectedEntituNode when the command runs, not when it is created.
			DownloadProjectContentCommand = new DelegateCommand(() => DownloadProjectContent(SelectedEntituNode));
			ResetDefaultConnectionsCommand = new DelegateCommand(_clientConfig.ResetDefaultConnections);
			TestDatabaseConnectionsCommand = new DelegateCommand(_clientConfig.TestDatabaseConnections);
		}

		public string ActiveUserName { get; set; }

		public AppUser AppUser { get => _appUser;
			set
			{
				if (_appUser != value)
				{
					_appUser = value;
					ActiveUserName = value.DisplayName;
				}
				// Raised even when the same user is assigned again, while ActiveUserName changes
				// only with a new user and raises no notification of its own.
				RaisePropertyChanged(nameof(AppUser));
			}
		}

		public event EventHandler<Project> ActiveProjectChanged;

		public event EventHandler<string> CloudConnectionChanged;
		public string ActiveConnectionString => _clientConfig.ActiveConnectionString;
		public static string InformationalVersion =>
			@"Version: " + Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
		public static string LogPipeName => Garrano.Log.Monitor.LogMonitor.Instance.LogPipeName;
		public bool AppLoaded
		{
			get => _appLoaded;
			set => SetProperty(ref _appLoaded, value);
		}

		public string CloudConnectionString => _clientConfig.ActiveConnectionString;

		public ICommand CloudLoginCommand { get; }

		public Customer Customer { get; set; }

		public System.Collections.Generic.List<Document> Documents { get; set; }

		public ICommand DownloadProjectContentCommand { get; }

		public bool IsConnected
		{
			get => _isConnected;
			private set
			{
				if (_isConnected == value)
					return;
				// SetValue returns true only on a change, and the event is raised with a null
				// argument.
				if (SetValue(ref _isConnected, value))
				{
					CloudConnectionChanged?.Invoke(this, null);
				}
			}
		}

		public string LocalLogFiles => _clientConfig.LocalLogFiles;

		public string LogConnectionString => _clientConfig.LogConnectionString;

		public ObservableCollection<ExplorerTreeNode> Nodes { get; } = new();

		public string Password { get => _password;
			set => SetValue(ref _password, value);
		}

		public Customer ProjectCustomer { get; set; } = default;
		public BimCircle ProjectBimCircle { get; set; }
		public Project Project { get; set; } = default;

		/// <summary>
		/// When the lookup yields no value Project becomes null, and ActiveProjectChanged reports null.
		/// </summary>
		public Guid ProjectGUID
		{
			get => _projectGUID;
			set
			{
				if (_projectGUID != value)
				{
					// Project is assigned before SetProperty notifies, so ProjectGUID change
					// handlers and ActiveProjectChanged handlers already see the new project.
					Project = _repProject.Get(value).Value;
					SetProperty(ref _projectGUID, value);
					ActiveProjectChanged?.Invoke(this, Project);
				}
			}
		}

		public ICommand ResetDefaultConnectionsCommand { get; set; }

		public ExplorerTreeNode SelectedEntituNode 
		{ 
			get => _selectedEntituNode;
			set
			{
				if (_selectedEntituNode == value)
					return;
				_selectedEntituNode = value;

				LoadProject(value.Guid);
			}
		}

		public ICommand TestDatabaseConnectionsCommand { get; set; }

		public bool TrainingMode
		{
			get => _clientConfig.TrainingMode;
			// Switching this makes ClientConfig use the TrainingBimCloudDB or MainBimCloudDB
			// entry, which ActiveConnectionString and CloudConnectionString report at once; no
			// change notification is raised here.
			set => _clientConfig.TrainingMode = value;
		}

		public string UserPhoneNumber { get => _userPhoneNumber; set => SetValue(ref _userPhoneNumber, value);}
		public static AppSessionVM Instance => _lazy.Value;
		public Guid GarranoProjectGuidᴷ { get; internal set; }
		public bool ProjectDownloadIsReady { get; set; } = false;

		public void DownloadProjectContent(ExplorerTreeNode node)
		{
			if (node == null) return;
			if (Project == null) return;
            // Marks the session connected only when both a node and a loaded Project are present.
            IsConnected = true;
        }

		public void LoadProject(Guid projectGuid, bool loadAsync = false)
		{
			ProjectGUID = projectGuid;
		}

		public void Login()
		{
			ShowLoginDialog();
		}

		public void ResetSession()
		{
			// The user is cleared through its field, because the AppUser setter throws on null.
			_appUser = null;
			ActiveUserName = null;
			Customer = null;
			SessionBimCircle = null;
			SessionBimCircleName = null;
			Nodes.Clear();
			Project = null;
			_projectGUID = Guid.Empty;
			// Set after the other fields are cleared, so CloudConnectionChanged, raised only if
			// the session was connected, sees an empty session; the GUID goes through its field,
			// so ActiveProjectChanged is not raised.
			IsConnected = false;
		}

		#region UI Binding

		public BimCircle SessionBimCircle { get; set; }
		public string SessionBimCircleName { get; set; }

		private void CloudLogin()
		{
			// HasValidPhone trims before matching: " 44123 " passes, while "0123" (leading zero)
			// and "+1" (a single digit) fail.
			if (!HasValidPhone(UserPhoneNumber))
			{
				Garrano.Common.UI.ViMessageBox.Show("Please enter a valid phone number.", "Login");
				return;
			}

			// Each read of _repUser builds a new repository, so the login uses the connection
			// active right now.
			Result<AppUser> r = _repUser.Login(UserPhoneNumber, Password);
			if (!r.Ok)
			{
				Garrano.Common.UI.ViMessageBox.Show(r.Message, "Login failed");
				return;
			}

			AppUser = r.Value;
			// AppUser is set first, which also updates ActiveUserName; Customer is then taken from
			// the result's Value.
			Customer = _repCustomer.Get(AppUser.CustomerId).Value;
			//select customers bim circle by default
			// A customer that is not found, or has no default circle, leaves the session with no
			// circle and an empty tree.
			SessionBimCircle = Customer?.DefaultBimCircleId is int circleId ? _repBimCircle.Get(circleId).Value : null;
			SessionBimCircleName = SessionBimCircle?.Name;
			// The project chooser's tree: the circle as the root, and its projects under it.
			Nodes.Clear();
			if (SessionBimCircle != null)
			{
				// A circle without its own GUID gets a new random one at each login, and the
				// project nodes point to it through ParentGuid.
				var circleNode = new ExplorerTreeNode { Name = SessionBimCircle.Name, Guid = SessionBimCircle.BimCircleGUID ?? Guid.NewGuid(), Image = _circleImg };
				Nodes.Add(circleNode);
				foreach (Project project in _repProject.GetByBimCircle(SessionBimCircle.BimCircleId))
					Nodes.Add(new ExplorerTreeNode { Name = project.Name, Guid = project.ProjectGUID, ParentGuid = circleNode.Guid, Image = _projectImg });
			}
			// r.Ok is always true here, because failures returned above, so a completed login
			// always marks the session connected.
			IsConnected = r.Ok;
			RaiseAllCanExecuteChanged();
			CloudConnectionChanged?.Invoke(this, r.Message);
		}
		// Optional “+” followed by 2–15 digits, the first one not 0
		private static bool HasValidPhone(string phone) =>
			!string.IsNullOrEmpty(phone) &&
			Regex.IsMatch(phone.Trim(), @"^\+?[1-9]\d{1,14}$");

		private void RaiseAllCanExecuteChanged()
		{
			if (CloudLoginCommand is DelegateCommand d)
				d.RaiseCanExecuteChanged();
			if (DownloadProjectContentCommand is DelegateCommand dd)
				dd.RaiseCanExecuteChanged();
		}
		#endregion UI Binding
		private void ShowLoginDialog()
		{
			try
			{
				// Default login credentials for testing (only in debug mode)
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    // These are assigned only while a debugger is attached; the setters raise
                    // change notifications, so bound fields show the values.
                    UserPhoneNumber = "+15550100100";
					Password = "<test-password>";
                }

                // A false result from the dialog service brings up a "Login failed" message.
                if (!_loginWindowService.ShowLogin())
                    ViMessageBox.Show("Login failed", "Message");
            }
            catch (Exception ex)
            {
                Garrano.Log.UT.ViLog.AddException(ex, "Exception", "");
            }
		}
	}
}
