/*
 * Drives the main window. It exposes the commands for screenshot, confirmed exit, settings,
 * update, back, home and changing the communication medium, holds the child view models the window
 * binds to, and manages the menu item list. The constructor wires event-aggregator subscriptions
 * that open the license and overview panels, track the busy state and refresh update availability
 * on disconnect. While busy, back and home are disabled; while the cancellable busy content is
 * visible, the help pane is hidden and restored afterwards. Other components reach this class
 * through the help, update button and menu item interfaces it implements.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using lanleLor.Application.ViewModels.Connection;
using lanleLor.Application.ViewModels.MainWindow;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Configuration;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using Microsoft.Xaml.Behaviors;
using MenuViewModel = lanleLor.Base.ViewModels.MenuViewModel;

namespace lanleLor.Application.ViewModels
{
    public class MainWindowViewModel : ViewModelBase, IHelpDisplayer, IUpdateButtonController, IMenuItemsManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommandUtils _commandUtils;
        private readonly IDispatcherService _dispatcherService;

        private bool _updateButtonEnabled;
        private bool _navigationButtonsEnabled;
        private bool _isBusy;
        private bool _showLicence;
        /// <summary>
        /// Help visibility and width saved by HandleHelpTab while busy content hides the help pane,
        /// and put back once that content disappears.
        /// </summary>
        private bool _showHelp;
        private GridLength _helpWidth;
        private bool _helpStateSaved;
        private Visibility _falconConnectionsVisibility;
        private Visibility _topMenuVisibility;
        private DelegateBasedCommand _backCommand;
        private DelegateBasedCommand _homeCommand;
        /// <summary>
        /// Created lazily by the BusyContentViewModel getter; IsBusy and HandleHelpTab read it
        /// through that getter, so they never see null.
        /// </summary>
        private CancellableViewModel _busyContentViewModel;
        private readonly DeviceDataMenuViewModel _deviceDataMenuViewModel;

        public MainWindowViewModel(
            IBranding branding,
            IUIPresenter presenter,
            IEventAggregator eventAggregator,
            ISettingsManager settingsManager,
            ReadWriteModeViewModel readWriteModeViewModel,
            ZoomViewModel zoomViewModel,
            IConnectionController connectionController,
            CopyrightAndVersionViewModel copyrightAndVersionViewModel,
            ICommandUtils commandsUtils,
            AvailableConnectionsViewModel availableConnectionsViewModel,
            RefreshViewModel refreshViewModel,
            HelpViewModel helpViewModel,
            ISimulationMode simulationMode,
            IExtensionsManager extensionsManager,
            IDispatcherService dispatcherService,
            IHelpUtils helpUtils)
        {
            ConnectionWrapper = connectionController;
            Branding = branding;

            ReadWriteModeViewModel = readWriteModeViewModel;
            ZoomViewModel = zoomViewModel;
            CopyrightAndVersionViewModel = copyrightAndVersionViewModel;
            RefreshViewModel = refreshViewModel;
            HelpViewModel = helpViewModel;
            HelpUtils = helpUtils;
            _dispatcherService = dispatcherService;

            ThemeMenu = new ThemeMenu(settingsManager);

            _eventAggregator = eventAggregator;
            UIPresenter = presenter;
            _commandUtils = commandsUtils;

            // The menu list starts with only the navigation menu; later entries come and go
            // through Add and Remove.
            MenuItems = new ObservableCollection<MenuViewModel>
            {
                new NavigationMenu(new NavigationMenuContent(this, connectionController)),
            };

            // The commands must exist before the subscriptions below, because a busy event sets
            // IsBusy, and its setter writes to the home and back commands.
            InitializeCommands();

            _eventAggregator.GetEvent<OpenLicenseDialog>().Subscribe(
                e =>
                {
                    UIPresenter.Show(PanelStates.LicenseView);
                });

            _eventAggregator.GetEvent<OpenOverviewDialog>().Subscribe(
                e =>
                {
                    UIPresenter.Show(PanelStates.OverviewView);
                });

            // The first tuple item carries the busy flag. A request to clear it is ignored by the
            // IsBusy setter while busy content is visible.
            _eventAggregator.GetEvent<BusyIndicatorEvent>().Subscribe(e =>  {IsBusy = e.Item1;}, ThreadOption.UIThread);
            // After a disconnect the IsConnected part of IsCheckUpdatesEnabled may have changed,
            // so bindings are told to re-read it.
            _eventAggregator.GetEvent<DisconnectEvent>().Subscribe(e => OnPropertyChanged(nameof(IsCheckUpdatesEnabled)));
            // Order matters: Cancellable is replaced first, so IsBusy and HandleHelpTab both read
            // the new IsVisible.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Subscribe(e => { BusyContentViewModel.Cancellable = e; IsBusy = BusyContentViewModel.IsVisible; HandleHelpTab(); }, ThreadOption.UIThread);

            // Read from settings, with false when the key is absent; the setter also re-announces
            // IsCheckUpdatesEnabled.
            ShowLicence = settingsManager.GetValue("Show licence", false);

            if (ShowLicence)
            {
                // Zoom is reset to 1.0 here, before ZoomViewModel.Initialize runs below.
                settingsManager.SetValue("Zoom", 1.0, false);
            }

            // Hidden for the one branding mode tested here and visible for every other.
            FalconConnectionsVisibility = Branding.CurrentBranding != BrandingMode.Welnotia ? Visibility.Visible : Visibility.Collapsed;

            ZoomViewModel.Initialize();
            AvailableConnections = availableConnectionsViewModel;
            _deviceDataMenuViewModel = new DeviceDataMenuViewModel(connectionController, this, simulationMode, extensionsManager);
        }

        private void InitializeCommands()
        {
            CaptureScreenshot = new DelegateBasedCommand(CaptureScreenshotHandler);
            Close = new DelegateBasedCommand(CloseHandler);
            ChangeCommunicationMedium = new DelegateBasedCommand(ChangeCommunicationMediumHandler);
            ShowSettings = new DelegateBasedCommand(() => UIPresenter.Show(PanelStates.SettingsView));
            Update = new DelegateBasedCommand(() => UIPresenter.Show(PanelStates.UpdateView));
            _backCommand = new DelegateBasedCommand(() => UIPresenter.Back(null));
            _homeCommand = new DelegateBasedCommand(() => UIPresenter.Home());

            // The change-medium command starts disabled and stays disabled until
            // EnableChangeCommunicationMedium is called.
            _commandUtils.DisableCommands(ChangeCommunicationMedium);
        }

        public ICommand CaptureScreenshot { get; private set; }

        public ICommand Close { get; private set; }

        public ICommand ChangeCommunicationMedium { get; private set; }

        public ICommand ShowSettings { get; private set;}

        public ICommand ApplySettings { get; private set;}

        public ICommand Update { get; private set; }

        /// <summary>
        /// Back and Home expose the concrete command fields, so the IsBusy setter can toggle their
        /// CanExecuteFlag.
        /// </summary>
        public ICommand Back
        {
            get
            {
                return _backCommand;
            }
        }

        public ICommand Home
        {
            get
            {
                return _homeCommand;
            }
        }

        public IUIPresenter UIPresenter { get; }

        public IConnectionController ConnectionWrapper { get; }

        public ObservableCollection<MenuViewModel> MenuItems { get; }

        public ThemeMenu ThemeMenu { get; }

        /// <summary>
        /// Settings are shown only while navigation is disabled: true collapses them and false
        /// makes them visible. Unlike most setters here, this one notifies even when the value is
        /// unchanged.
        /// </summary>
        public bool IsNavigationEnabled
        {
            get
            {
                return _navigationButtonsEnabled;
            }
            set
            {
                _navigationButtonsEnabled = value;

                SettingsVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged(nameof(SettingsVisibility));
                OnPropertyChanged(nameof(IsNavigationEnabled));
            }
        }

        public bool IsCheckUpdatesEnabled
        {
            // Update checks are offered only when no license is being shown and there is no
            // connection. In this class the value is re-announced only by the ShowLicence setter
            // and the DisconnectEvent handler.
            get { return !ShowLicence && !ConnectionWrapper.IsConnected; }
        }

        public Visibility SettingsVisibility { get; private set; }

        public AvailableConnectionsViewModel AvailableConnections { get; }

        public ReadWriteModeViewModel ReadWriteModeViewModel { get; }

        public ZoomViewModel ZoomViewModel { get; }
        public CopyrightAndVersionViewModel CopyrightAndVersionViewModel { get; }
        
        public RefreshViewModel RefreshViewModel { get; }

        public HelpViewModel HelpViewModel { get; }

        public bool UpdateButtonEnabled
        {
            get
            {
                return _updateButtonEnabled;
            }
            set
            {
                _updateButtonEnabled = value;
                OnPropertyChanged(nameof(UpdateButtonEnabled));
            }
        }

        public Visibility FalconConnectionsVisibility
        {
            get
            {
                return _falconConnectionsVisibility;
            }
            set
            {
                _falconConnectionsVisibility = value;
                OnPropertyChanged(nameof(FalconConnectionsVisibility));
            }
        }

        public Visibility TopMenuVisibility
        {
            get
            {
                return _topMenuVisibility;
            }
            internal set
            {
                _topMenuVisibility = value;
                OnPropertyChanged(nameof(TopMenuVisibility));
            }
        }

        public bool ShowLicence
        {
            get
            {
                return _showLicence;
            }
            set
            {
                if (_showLicence == value)
                {
                    return;
                }

                _showLicence = value;
                OnPropertyChanged(nameof(ShowLicence));
                OnPropertyChanged(nameof(IsCheckUpdatesEnabled));
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                // A request to clear the flag is ignored while busy content is visible, so the
                // indicator stays on until that content hides. For example, a BusyIndicatorEvent
                // with false that arrives during visible cancellable work leaves IsBusy true. The
                // later BusyIndicatorViewModelEvent then sets it from IsVisible.
                if (_isBusy == value || (!value && BusyContentViewModel.IsVisible))
                {
                    return;
                }

                _isBusy = value;
                // Home and back are disabled while busy, so the user cannot navigate away during
                // the work.
                _homeCommand.CanExecuteFlag = !_isBusy;
                _backCommand.CanExecuteFlag = !_isBusy;

                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public CancellableViewModel BusyContentViewModel
        {
            get
            {
                return _busyContentViewModel ?? (_busyContentViewModel = new CancellableViewModel());
            }
            set
            {
                _busyContentViewModel = value;
                OnPropertyChanged(nameof(BusyContentViewModel));
            }
        }

        public IBranding Branding { get; }
        public IHelpUtils HelpUtils { get; }

        public void StartUpdate()
        {
            _eventAggregator.GetEvent<UpdateEvent>().Publish(true);
        }

        /// <summary>
        /// Enabling and disabling the command are both wrapped in DispatcherUtil.Invoke at Normal
        /// priority, not called directly.
        /// </summary>
        public void DisableChangeCommunicationMedium()
        {
            DispatcherUtil.Invoke(() => _commandUtils.DisableCommands(ChangeCommunicationMedium), DispatcherPriority.Normal);
        }

        public void EnableChangeCommunicationMedium()
        {
            DispatcherUtil.Invoke(() => _commandUtils.EnableCommands(ChangeCommunicationMedium), DispatcherPriority.Normal);
        }

        protected void ChangeCommunicationMediumHandler()
        {
            ConnectionWrapper.ChangeCommunicationMedium();
        }


        protected void UpdateHandler()
        {
            _eventAggregator.GetEvent<UpdateEvent>().Publish(false);
        }

        protected void CloseHandler()
        {
            // The exit prompt defaults to No. Only a No result returns; any other result shuts the
            // application down.
            if(Microsoft.Windows.Controls.MessageBox.Show(System.Windows.Application.Current.MainWindow, lanleLor.Base.Localization.LocalizableStrings.Instance.GetString("ExitMessage"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }
            System.Windows.Application.Current.Shutdown();
        }

        protected void CaptureScreenshotHandler()
        {
            // The screenshot is taken at scale 1.0 as JPEG before the save dialog opens, so the
            // dialog is not in the image. If the dialog is cancelled, the bytes are discarded.
            var imageBytes = ScreenshotUtils.TakeScreenshot(System.Windows.Application.Current.MainWindow, 1.0, new JpegBitmapEncoder());

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                DefaultExt = "*.jpg",
                Filter = "Images (.jpg)|*.jpg"
            };

            if (saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                ScreenshotUtils.SaveScreenshot(saveFileDialog.FileName, imageBytes);
            }
        }
        
        public void DisplayHelp(System.Uri helpUri)
        {
            // A null URI leaves the current help source unchanged.
            if(helpUri == null)
            {
                return;
            }
            HelpViewModel.HelpSource = helpUri;
        }

        /// <summary>
        /// Enabling and disabling go through UpdateButtonEnabled, so the binding is notified.
        /// </summary>
        public void EnableUpdateButton()
        {
            UpdateButtonEnabled = true;
        }

        public void DisableUpdateButton()
        {
            UpdateButtonEnabled = false;
        }

        /// <summary>
        /// Runs after each busy-content change. When the content becomes visible, it saves whether
        /// help was shown and its width, then hides help. When the content hides, it restores the
        /// saved visibility and, only if help had been shown, the saved width. For example, help is
        /// open when cancellable work starts, so help closes; when the work ends, help reopens at
        /// its earlier width.
        /// </summary>
        private void HandleHelpTab()
        {
            if(BusyContentViewModel.IsVisible)
            {
                if(!_helpStateSaved)
                {
                    _showHelp = HelpViewModel.ShowHelp;
                    _helpWidth = HelpViewModel.HelpWidth;
                    _helpStateSaved = true;
                }
                HelpViewModel.ShowHelp = false;
            }
            else
            {
                _helpStateSaved = false;
                HelpViewModel.ShowHelp = _showHelp;

                if(_showHelp)
                {
                    HelpViewModel.HelpWidth = _helpWidth;
                }
            }
        }

        /// <summary>
        /// MenuItems is an ObservableCollection bound by WPF, so additions and removals go through
        /// the dispatcher service at Normal priority.
        /// </summary>
        public void Add(MenuViewModel viewModel)
        {
            _dispatcherService.Invoke(() => MenuItems.Add(viewModel), DispatcherPriority.Normal);
        }

        public void Remove(MenuViewModel viewModel)
        {
            _dispatcherService.Invoke(() => MenuItems.Remove(viewModel), DispatcherPriority.Normal);
        }
    }
}
