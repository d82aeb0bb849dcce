/*
 * Drives the start screen. It turns the update manager's state into a localized status line and
 * takes download percentages through IProgress<int>. It tracks whether any new firmware that is
 * not ignored exists, and exposes commands that either show a panel or publish a dialog event.
 * When the screen is entered, InputAction starts the update manager, disables navigation, shows
 * help, clears history and may start a background task that puts every loaded extension into
 * simulation mode and registers the simulated devices; OutputAction turns navigation back on.
 * Dismissing the reminder is stored through the settings manager, and the constructor reads it
 * back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.Base.Updates;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class WelcomeViewModel : ViewModelBase, IViewModelState, IProgress<int>
    {
        /// <summary>
        /// Starts empty, so the bound text shows nothing until the first render.
        /// </summary>
        private string _updatesStatusMessage = string.Empty;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIPresenter _uiPresenter;
        private readonly IExtensionsManager _extensionsManager;
        private readonly IRegisteredSimulatedDevices _registeredSimulatedDevices;
        private readonly IHelpDisplayer _helpDisplayer;
        private Visibility _ipUpdateReminderVisibility;
        private readonly ISettingsManager _settingsManager;

        public string UpdatesStatusMessage
        {
            get { return _updatesStatusMessage; }
            private set
            {
                _updatesStatusMessage = value;
                OnPropertyChanged("UpdatesStatusMessage");
            }
        }

        /// <summary>
        /// Read once at construction and never refreshed.
        /// </summary>
        public bool IsDevelopmentVersion { get; } = Version.Version.IsDevelopmentVersion;

        /// <summary>
        /// The background task writes this, so its change notification comes from a thread-pool
        /// thread.
        /// </summary>
        public Visibility LoadingSimulationModeVisibility { get; private set; } = Visibility.Collapsed;

        public Visibility IpUpdateReminderVisibility
        {
            get { return _ipUpdateReminderVisibility; }
            private set
            {
                _ipUpdateReminderVisibility = value; 
                OnPropertyChanged("IpUpdateReminderVisibility");
            }
        }

        /// <summary>
        /// Stores dependencies, builds all commands, fixes the overview visibility from branding,
        /// and connects this instance to the update manager both as a state listener and as its
        /// progress sink.
        /// </summary>
        public WelcomeViewModel(IEventAggregator eventAggregator, IUpdateManager updateManager, IUIPresenter uiPresenter,
            MainWindowViewModel mainWindowViewModel, IHelpDisplayer helpDisplayer, IBranding branding, IExtensionsManager extensionsManager, 
            IRegisteredSimulatedDevices registeredSimulatedDevices, ISettingsManager settingsManager)
        {
            _helpDisplayer = helpDisplayer;
            _extensionsManager = extensionsManager;
            _registeredSimulatedDevices = registeredSimulatedDevices;
            _settingsManager = settingsManager;

            _eventAggregator = eventAggregator;
            _uiPresenter = uiPresenter;
            _mainWindowViewModel = mainWindowViewModel;
            UpdateManager = updateManager;
            Branding = branding;

            InitializeCommands();

            // Getter-only, so it is decided once: BrandingNone or TouchStudio gives Visible, and
            // any other mode gives Collapsed.
            OverviewVisibility = branding.CurrentBranding == BrandingMode.BrandingNone ||
                                 branding.CurrentBranding == BrandingMode.TouchStudio
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The update manager now holds a reference to this view model through both the handler
            // and ProgressReport, so Report(int) receives download percentages.
            updateManager.PropertyChanged += UpdateManagerPropertyChanged;
            updateManager.ProgressReport = this;

            // Set explicitly because the field's default is Visibility.Visible, enum value 0; only
            // the firmware-checker constructor can reveal the reminder.
            IpUpdateReminderVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Chains to the first constructor, then adds firmware tracking and the reminder check, so
        /// everything in the first constructor has already run here.
        /// </summary>
        public WelcomeViewModel(IEventAggregator eventAggregator, IUpdateManager updateManager,
            IUIPresenter uiPresenter, MainWindowViewModel mainWindowViewModel, IHelpDisplayer helpDisplayer, IBranding branding,
            IExtensionsManager extensionsManager,
            IRegisteredSimulatedDevices registeredSimulatedDevices, ISettingsManager settingsManager, IFirmwareChecker firmwareChecker) 
            : this(eventAggregator, updateManager, uiPresenter, mainWindowViewModel, helpDisplayer, branding, extensionsManager, registeredSimulatedDevices, settingsManager)
        {
            // Both events recompute the flag from NewNotIgnoredFirmwaresAvailable, so ignoring the
            // last new firmware clears the flag without any new firmware event. Until one of them
            // fires, the flag stays false.
            firmwareChecker.FirmwaresAvailableChanged += delegate(object sender, EventArgs args) 
            {
                void Print()
                {
                    NewFirmwaresAvailable = firmwareChecker.NewNotIgnoredFirmwaresAvailable;
                }
                
                Print();
            };

            firmwareChecker.IgnoredFirmwaresChanged += delegate (object sender, EventArgs args)
            {
                void Print()
                {
                    NewFirmwaresAvailable = firmwareChecker.NewNotIgnoredFirmwaresAvailable;
                }

                Print();
            };

            // A missing setting falls back to false, so the reminder shows. If reading the setting
            // throws, it stays Collapsed from the chained constructor.
            try
            {
                // Check if the message has been dismissed before
                bool dismissed = _settingsManager.GetValue<bool>("IpUpdateReminderDismissed", false);
                IpUpdateReminderVisibility = dismissed ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception)
            {
                // If any error occurs, keep the current visibility (Collapsed)
            }
        }

        /// <summary>
        /// Only State changes re-render the text. Download percentages arrive separately through
        /// Report.
        /// </summary>
        private void UpdateManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                UpdatesStatusMessage = RenderUpdatesStatus();
            }
        }

        private void InitializeCommands()
        {
            ConnectionCommand = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.Communication));
            SettingsCommand = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.Settings));
            UpdatesCommand = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.Updates));
            FirmwaresCommand = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.Firmwares));
            ShowChangelog = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.Changelog));
            // License and overview go through the event aggregator with a null payload, not
            // through the panel presenter.
            ShowLicensePanel = new DelegateBasedCommand(() => _eventAggregator.GetEvent<OpenLicenseDialog>().Publish(null));
            ShowOverviewPanel = new DelegateBasedCommand(() => _eventAggregator.GetEvent<OpenOverviewDialog>().Publish(null));
            DismissIpUpdateMessage = new DelegateBasedCommand(() =>
            {
                // Dismiss the message (hide it)
                _settingsManager.SetValue<bool>("IpUpdateReminderDismissed", true, false);
                IpUpdateReminderVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Maps each update state to localized text. For example, ApplicationIsNotUpToData gives
        /// the "UpdateAvailable" text, a newline, then the current version, an arrow and
        /// UpdateManager.NewVersion. StartingDownload shows only "..." until Report supplies
        /// percentages, and DownloadComplete has a fixed "100%". Any state not listed gives
        /// "UnknownError".
        /// </summary>
        private string RenderUpdatesStatus()
        {
            switch (UpdateManager.State)
            {
                case UpdateManagerState.Initializing:
                    return LocalizableStrings.Instance["Initializing"];
                case UpdateManagerState.ApplicationIsUpToDate:
                    return LocalizableStrings.Instance["lanleLorIsUpToDate"];
                case UpdateManagerState.ApplicationIsNotUpToData:
                    return LocalizableStrings.Instance["UpdateAvailable"] + Environment.NewLine + 
                        Version.Version.VersionNumbers + " → " + UpdateManager.NewVersion;
                case UpdateManagerState.StartingDownload:
                    return LocalizableStrings.Instance["Downloading"] + "...";
                case UpdateManagerState.DownloadComplete:
                    return LocalizableStrings.Instance["Downloading"] + "...100%"; 
                case UpdateManagerState.Verification:
                    return LocalizableStrings.Instance["Verifying"] + "...";
                case UpdateManagerState.Preparing:
                    return LocalizableStrings.Instance["Preparing"] + "...";
                case UpdateManagerState.ReadyToInstall:
                    return LocalizableStrings.Instance["UpdateReadyToInstall"] + Environment.NewLine +
                        LocalizableStrings.Instance["ClickToInstallAndRestart"];
                case UpdateManagerState.Offline:
                    return LocalizableStrings.Instance["NoConnectionOrServerIsOffline"] + ". " +
                        LocalizableStrings.Instance["ClickToRetry"];
                case UpdateManagerState.NoUpdate:
                    return LocalizableStrings.Instance["ConnectionIsAvailableButNoUpdate"] +
                        Environment.NewLine + LocalizableStrings.Instance["ClickToRetry"];
                default:
                    return LocalizableStrings.Instance["UnknownError"];
            }
        }
        
        #region Implementation of IViewModelState

        public ICommand ConnectionCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public ICommand UpdatesCommand { get; private set; }
        public ICommand FirmwaresCommand { get; private set; }
        public ICommand ShowLicensePanel { get; private set; }
        public ICommand ShowOverviewPanel { get; private set; }
        public ICommand ShowChangelog { get; private set; }

        public IUpdateManager UpdateManager { get; }

        public Visibility OverviewVisibility { get; }

        public IBranding Branding { get; }

        private bool _newFirmwaresAvailable;
        private readonly MainWindowViewModel _mainWindowViewModel;

        /// <summary>
        /// The setter is private, and only the firmware-checker handlers write it.
        /// </summary>
        public bool NewFirmwaresAvailable
        {
            get { return _newFirmwaresAvailable; }
            private set
            {
                _newFirmwaresAvailable = value; 
                OnPropertyChanged("NewFirmwaresAvailable");
            }
        }

        /// <summary>
        /// Becomes true only as the last step of the simulation task, so a task that is still
        /// running does not set it.
        /// </summary>
        private bool _simulationModeIsInitialized = false;
        private int _simulationModeLoadingStarted = 0;

        /// <summary>
        /// Runs each time the welcome panel is entered. It refreshes update state and the status
        /// text, disables navigation, allows changing the communication medium, shows this page's
        /// help and clears navigation history before it may start simulation loading.
        /// </summary>
        public void InputAction(PanelStates panelStates)
        {
            UpdateManager.Initialize();
            // Rendered at once so the text matches the current state even if Initialize raises no
            // State change.
            UpdatesStatusMessage = RenderUpdatesStatus();
            _mainWindowViewModel.IsNavigationEnabled = false;
            _mainWindowViewModel.EnableChangeCommunicationMedium();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpWelcomePage_{0}.html"));
            _uiPresenter.ClearHistory();
            // Created unstarted; it runs on the thread pool only when one of the Start calls below
            // fires.
            var initializeSimulationTask = new Task(() =>
            {
                // Checked again inside the task so a task started after loading has begun or
                // finished does nothing.
                if (_simulationModeIsInitialized || Interlocked.CompareExchange(ref _simulationModeLoadingStarted, 1, 0) != 0)
                {
                    return;
                }

                LoadingSimulationModeVisibility = Visibility.Visible;
                OnPropertyChanged(nameof(LoadingSimulationModeVisibility));

                var stopwatch = new Stopwatch();
                stopwatch.Start();
                foreach (var extension in _extensionsManager.LoadedExtensions)
                {
                    extension.InitializeSimulationMode();
                }
                // Called only after every loaded extension has run InitializeSimulationMode, and
                // with the same extension collection.
                _registeredSimulatedDevices.RegisterSimulatedDevices(_extensionsManager.LoadedExtensions);
                stopwatch.Start();
                Logger.GetLogger().LogInfo($"Loading simulated devices took: {stopwatch.ElapsedMilliseconds}ms");
                LoadingSimulationModeVisibility = Visibility.Hidden;
                OnPropertyChanged(nameof(LoadingSimulationModeVisibility));
                _simulationModeIsInitialized = true;
            });

            // Short-circuits: once initialized, the extensions manager is not asked at all.
            // Otherwise the same Start call is handed over as a callback, and the task is started
            // directly only when the check returns true.
            if (!_simulationModeIsInitialized && _extensionsManager.CheckIfAllExtensionsAreLoaded(() => initializeSimulationTask.Start()))
            {
                initializeSimulationTask.Start();
            }
        }

        public void OutputAction()
        {
            // Undoes the navigation lock set in InputAction when the panel is left.
            _mainWindowViewModel.IsNavigationEnabled = true;
        }

        public bool BackAction(object args)
        {
            return false;
        }

        #endregion

        #region Implementation of IProgress<in int>

        /// <summary>
        /// A value of 42 gives the localized "Downloading" text followed by "...42%". The text
        /// stays until the next State change re-renders it.
        /// </summary>
        public void Report(int value)
        {
            UpdatesStatusMessage = LocalizableStrings.Instance["Downloading"] + $"...{value}%";
        }

        #endregion

        /// <summary>
        /// Set in InitializeCommands; it hides the reminder and stores the dismissal.
        /// </summary>
        public ICommand DismissIpUpdateMessage { get; private set; }
    }
}
