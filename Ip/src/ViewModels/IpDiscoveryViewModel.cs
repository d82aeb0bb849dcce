/*
 * Backs a WPF tab that discovers IP devices on the network, lists them in a sortable, filterable
 * view and runs actions on the chosen ones: blink LED, reset, open website, firmware update,
 * unicast group changes and text export. Search clears the list and subscribes DeviceDiscovered to
 * the discovery service; each reported device is wrapped in a view model on the dispatcher and
 * appended to SearchResponsesSource. When discovery ends, duplicate IP addresses are flagged and
 * the Can* flags are recomputed. Selection lives both in the bound SelectedItems collection and on
 * each device, kept in step by SetSelection and NotifyThatDeviceSelectionHasChanged.
 * CheckAllCapabilitiesOfSelectedDevices does nothing while IsLockedForSelection is set, and
 * RefreshView does nothing while discovery runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.ViewModels.Menu;
using lanleLor.Utils.Firewall;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.RawData;
using lanleLor.Utils;
using lanleLor.Ip.ViewModels.FirmwareUpdate;
using lanleLor.Ip.ViewModels.Unicast;
using Microsoft.Win32;

namespace lanleLor.Ip.ViewModels
{
    [PriorityOfDisplay(3)]
    public class IpDiscoveryViewModel : TabViewModelBase, IConnectionTypeViewModel, ISupportedDevicesContainer, IIPDevicesListRefresher
    {
        private bool _canDeviceInfoCopy;

        /// <summary>
        /// Backing fields for the Can* properties; each setter stores the value and raises
        /// PropertyChanged so bound ribbon buttons enable or disable.
        /// </summary>
        private bool _canStartIPSearch;
        private bool _canBlinkLed;
        private bool _canResetIPDevice;
        private bool _canStartFirmwareUpdate;
        private bool _canAssignUnicastAddresses;
        private bool _canOpenWebSite;
        private bool _canExtendUnicastGroup;
        private bool _canRemoveDevicesFromUnicastGroup;
        /// <summary>
        /// Set on the first OnTabEnter so the automatic search runs only once per instance.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// While true, CheckAllCapabilitiesOfSelectedDevices returns early, so the Can* flags keep
        /// the values forced during a search or device action.
        /// </summary>
        private bool _isLockedForSelection;

        private readonly IEventAggregator _eventAggregator;

        private IpDeviceViewModel _selectedIPDevice;
        private CollectionViewSource _searchResponsesCollection;
        private readonly IFirmwareProvider _firmwareProvider;
        private readonly Devices.FirmwareUpdaters.IFirmwareUpdaterProvider _firmwareUpdaterProvider;
        private readonly IBatchFirmwareUpdater _batchFirmwareUpdater;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IUIPresenter _uiPresenter;
        private readonly IFirewallChecker _firewallChecker;
        private readonly ISupportedDevicesManager _supportedDevicesManager;
        private readonly IPRS30.Interfaces.IFirmwareUpdateNotificationReceiverHttpHostFactory _firmwareUpdateNotificationReceiverHttpHostFactory;
        private readonly ISaveFileDialogService _saveFileDialogService;
        private readonly IBranding _branding;
        private readonly IMenuItemsManager _menuItemsManager;
        private readonly IPathUtils _pathUtils;
        private readonly IFilter _filter;
        /// <summary>
        /// Both switches start enabled; SwitchDisplayMode turns them off in UnicastGroups mode and
        /// back on otherwise.
        /// </summary>
        private bool _discoveryModeSwitchEnabled = true;
        private bool _updateModeSwitchEnabled = true;
        private readonly IDeviceFactory _deviceFactory;
        private readonly Logger _log = Logger.GetLogger();
        private bool _allDevicesSelected;
        private bool _showDetailedData;
        private ColumnTags _activeColumn;

        private IpDiscoveryDisplayMode _displayMode;

        private readonly IpDeviceViewModelFactory _ipDeviceViewModelFactory;
        private ConfigurationItemViewModelBase _currentConfigurationItem;

        /// <summary>
        /// Starts collapsed; OnTabEnter makes it visible, and the getter still reports collapsed
        /// while the module flag is off.
        /// </summary>
        private System.Windows.Visibility _ipDevicesRibbonGroupVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _configurationVisibility = System.Windows.Visibility.Collapsed;

        private readonly ConfigurationViewModelBuilder _configurationViewModelBuilder;

        private readonly IFirewallIssueReporter _firewallIssueReporter;
        private readonly IHelpDisplayer _helpDisplayer;
        private readonly IRawDataFactory _rawDataFactory;

        private ConfigurationViewModel _configurationViewModel;
        private Menu.IpDiscoveryMenu _ipDiscoveryMenu;
        private readonly IDiscoveryService _discoveryService;
        private ObservableCollection<object> _selectedItems;

        public ObservableCollection<object> SelectedItems
        {
            get => _selectedItems;
            // Only the first assignment is taken; once a collection is held, later ones are
            // ignored, so the change handler is attached exactly once. Items already in the
            // collection are marked selected before the handler is attached.
            set
            {
                if (_selectedItems != null)
                {
                    return;
                }
                _selectedItems = value;
                SetSelection(value, true);
                _selectedItems.CollectionChanged += SelectedItemsCollectionChanged;
            }
        }

        /// <summary>
        /// Mirrors a device view model's IsSelected into SelectedItems. The Contains check stops a
        /// second copy when SetSelection, reacting to the Add, sets IsSelected to true again.
        /// </summary>
        internal void NotifyThatDeviceSelectionHasChanged(IpDeviceViewModel ipDeviceViewModel)
        {
            if (SelectedItems == null)
            {
                return;
            }
            if (ipDeviceViewModel.IsSelected)
            {
                if (!SelectedItems.Contains(ipDeviceViewModel))
                {
                    SelectedItems.Add(ipDeviceViewModel);
                }
            }
            else
            {
                SelectedItems.Remove(ipDeviceViewModel);
            }
        }

        /// <summary>
        /// Added items are selected (if enabled and selectable) and removed items deselected. A
        /// Reset from Clear carries neither NewItems nor OldItems, so it changes no device.
        /// </summary>
        private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetSelection(e.NewItems, true);
            SetSelection(e.OldItems, false);
        }

        public ICommand HeaderClicked { get; }
        public ICommand SearchCommand { get; }
        public ICommand BlinkLedCommand { get; }
        public ICommand RestartIpDeviceCommand { get; }
        public ICommand OpenWebsiteCommand { get; }
        public ICommand StartFirmwareUpdateCommand { get; }
        public ICommand GoToIpFirmwareUpdatesCommand { get; }
        public ICommand SwtichUnicastDisplayModeCommand { get; }
        public ICommand AssignUnicastAddressesCommand { get; }
        public ICommand ExtendUnicastGroupCommand { get; }
        public ICommand RemoveDevicesFromUnicastGroupCommand { get; }
        public ICommand CopyIpDevicesDataToFile { get; }

        /// <summary>
        /// Also shows or hides the configuration panel; this needs ConfigurationViewModel to be
        /// non-null, which the constructor ensures.
        /// </summary>
        public bool ShowDetailedData
        {
            get => _showDetailedData;
            set
            {
                _showDetailedData = value;
                ConfigurationViewModel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(nameof(ShowDetailedData));
            }
        }

        /// <summary>
        /// Setting the filter text updates each view model's Visibility directly from
        /// CheckTextFilter; it does not refresh View, whose Filter predicate is separate.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return _filter.TextFilter;
            }
            set
            {
                _filter.TextFilter = value;
                foreach (IpDeviceViewModel searchResponse in SearchResponsesSource)
                {
                    searchResponse.Visibility = _filter.CheckTextFilter(value, searchResponse.IpDevice) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public int WaitingTimeAfterSendingDiscoverRequest { get; set; }

        public bool IsLockedForSelection
        {
            get => _isLockedForSelection;
            private set
            {
                _isLockedForSelection = value;
                OnPropertyChanged(nameof(IsLockedForSelection));
            }
        }

        /// <summary>
        /// Holds every device from the current search; Search disposes and clears it before each
        /// new run.
        /// </summary>
        internal ObservableCollection<IpDeviceViewModel> SearchResponsesSource { get; set; }
        public IUnicastGroupManager UnicastGroupManager { get; }

        public Unicast.UnicastGroupViewModelsCollection UnicastGroupViewModelsCollection { get; }

        public IpDiscoveryDisplayMode DisplayMode
        {
            get => _displayMode;
            set
            {
                _displayMode = value;
                OnPropertyChanged(nameof(DisplayMode));
            }
        }

        public System.Windows.Visibility ConfigurationVisibility
        {
            get => _configurationVisibility;
            set
            {
                _configurationVisibility = value;
                OnPropertyChanged(nameof(ConfigurationVisibility));
            }
        }

        public IpViewModeViewModel IpViewMode { get; }

        public ConfigurationViewModel ConfigurationViewModel
        {
            get => _configurationViewModel;
            set
            {
                _configurationViewModel = value;
                OnPropertyChanged(nameof(ConfigurationViewModel));
            }
        }

        public ConfigurationItemViewModelBase Configuration
        {
            get => _currentConfigurationItem;
            set
            {
                _currentConfigurationItem = value;
                OnPropertyChanged(nameof(Configuration));
            }
        }

        public bool CanAssignUnicastAddresses
        {
            get => _canAssignUnicastAddresses;
            set
            {
                _canAssignUnicastAddresses = value;
                OnPropertyChanged(nameof(CanAssignUnicastAddresses));
            }
        }

        public bool CanExtendUnicastGroup
        {
            get => _canExtendUnicastGroup;
            set
            {
                _canExtendUnicastGroup = value;
                OnPropertyChanged(nameof(CanExtendUnicastGroup));
            }
        }

        public bool CanRemoveDevicesFromUnicastGroup
        {
            get => _canRemoveDevicesFromUnicastGroup;
            set
            {
                _canRemoveDevicesFromUnicastGroup = value;
                OnPropertyChanged(nameof(CanRemoveDevicesFromUnicastGroup));
            }
        }

        public bool CanCopyDeviceInfo
        {
            get => _canDeviceInfoCopy;
            set
            {
                _canDeviceInfoCopy = value;
                OnPropertyChanged(nameof(CanCopyDeviceInfo));
            }
        }

        public bool CanOpenWebsite
        {
            get => _canOpenWebSite;
            set
            {
                _canOpenWebSite = value;
                OnPropertyChanged(nameof(CanOpenWebsite));
            }
        }

        public bool CanSearch
        {
            get => _canStartIPSearch;
            set
            {
                _canStartIPSearch = value;
                OnPropertyChanged(nameof(CanSearch));
            }
        }

        public bool CanBlinkLed
        {
            get => _canBlinkLed;
            set
            {
                _canBlinkLed = value;
                OnPropertyChanged(nameof(CanBlinkLed));
            }
        }

        /// <summary>
        /// The getter also requires a focused device that can reset, so with no SelectedIPDevice it
        /// reads false even after true was assigned.
        /// </summary>
        public bool CanResetIPDevice
        {
            get => SelectedIPDevice != null
                   && SelectedIPDevice.IpDevice.CanReset && _canResetIPDevice;
            set
            {
                _canResetIPDevice = value;
                OnPropertyChanged(nameof(CanResetIPDevice));
            }
        }

        public bool CanStartFirmwareUpdate
        {
            get => _canStartFirmwareUpdate;
            set
            {
                _canStartFirmwareUpdate = value;
                OnPropertyChanged(nameof(CanStartFirmwareUpdate));
            }
        }

        /// <summary>
        /// Iterates the filtered view, so devices hidden by the filter and disabled devices keep
        /// their selection. It uses the field directly, which the constructor fills through
        /// OnHeaderClick.
        /// </summary>
        public bool AllDevicesSelected
        {
            get => _allDevicesSelected;
            set
            {
                _allDevicesSelected = value;
                OnPropertyChanged(nameof(AllDevicesSelected));
                foreach (IpDeviceViewModel ipDevice in _searchResponsesCollection.View)
                {
                    if (ipDevice.IsEnabled)
                    {
                        ipDevice.IsSelected = value;
                    }
                }
            }
        }

        public bool DiscoveryModeSwitchEnabled
        {
            get => _discoveryModeSwitchEnabled;
            set
            {
                _discoveryModeSwitchEnabled = value;
                OnPropertyChanged(nameof(DiscoveryModeSwitchEnabled));
            }
        }

        public bool UpdateModeSwitchEnabled
        {
            get => _updateModeSwitchEnabled;
            set
            {
                _updateModeSwitchEnabled = value;
                OnPropertyChanged(nameof(UpdateModeSwitchEnabled));
            }
        }

        public IpDeviceViewModel SelectedIPDevice
        {
            get => _selectedIPDevice;

            set
            {
                // Capabilities are recomputed on every change; configuration items are rebuilt
                // only for a non-null device, so clearing the focus leaves the previous items in
                // place.
                _selectedIPDevice = value;
                OnPropertyChanged(nameof(SelectedIPDevice));
                CheckAllCapabilitiesOfSelectedDevices();
                if (_selectedIPDevice == null)
                {
                    return;
                }
                ConfigurationViewModel.SetConfigurationItems(_configurationViewModelBuilder.GetConfigurationItems(_selectedIPDevice, _rawDataFactory, _messageBoxService));
            }
        }

        public CollectionViewSource SearchResponsesCollection
        {
            // Created lazily on first read over SearchResponsesSource, so that collection must
            // exist before the first access.
            get => _searchResponsesCollection ?? (_searchResponsesCollection = new CollectionViewSource
            {
                Source = SearchResponsesSource
            });
            set
            {
                _searchResponsesCollection = value;
                OnPropertyChanged(nameof(SearchResponsesCollection));
            }
        }

        public ICollectionView View
        {
            // Each read reinstalls the Filter predicate on the shared view, so the device-display
            // check of the current filter settings is applied whenever the view is fetched.
            get
            {
                var viewSource = SearchResponsesCollection.View;
                viewSource.Filter = item => _filter.CheckIfDeviceShouldBeDisplayed(((IpDeviceViewModel) item).IpDevice);
                return viewSource;
            }
        }

        public ColumnTags ActiveColumn
        {
            get => _activeColumn;
            set
            {
                // Equal values are ignored so no redundant PropertyChanged is raised.
                if (_activeColumn == value)
                {
                    return;
                }
                _activeColumn = value;
                OnPropertyChanged(nameof(ActiveColumn));
            }
        }

        public System.Windows.Visibility IPDevicesRibbonGroupVisibility
        {
            get
            {
                // The module switch overrides the stored value; when IPRS3 is disabled the group
                // stays hidden whatever the setter stored.
                if (!ModuleConfiguration.IsIprs3Enabled)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return _ipDevicesRibbonGroupVisibility;
            }
            set
            {
                _ipDevicesRibbonGroupVisibility = value;
                // Collapsing hides every ribbon of the view mode; any other value lets the view
                // mode decide which features to show.
                if (value == System.Windows.Visibility.Collapsed)
                {
                    IpViewMode.HideAllRibbons();
                }
                else
                {
                    IpViewMode.UpdateFeaturesVisibility();
                }
                OnPropertyChanged(nameof(IPDevicesRibbonGroupVisibility));
            }
        }

        public IpDiscoveryViewModel(IEventAggregator eventAggregator, IFirmwareProvider firmwareProvider, IHelpDisplayer helpDisplayer,
            ConfigurationViewModelBuilder configurationViewModelBuilder, IpDeviceViewModelFactory ipDeviceViewModelFactory, IUnicastGroupManager unicastGroupManager, IRawDataFactory rawDataFactory,
            Devices.FirmwareUpdaters.IFirmwareUpdaterProvider firmwareUpdaterProvider,
            IBatchFirmwareUpdater batchFirmwareUpdater,
            IMessageBoxService messageBoxService,
            IDispatcherService dispatcherService,
            UnicastGroupViewModelsCollection unicastGroupViewModelsCollection,
            IUIPresenter uiPresenter,
            IFirewallIssueReporter firewallIssueReporter,
            IFirewallChecker firewallChecker,
            ISupportedDevicesManager supportedDevicesManager,
            IPRS30.Interfaces.IFirmwareUpdateNotificationReceiverHttpHostFactory firmwareUpdateNotificationReceiverHttpHostFactory,
            IDeviceTypeRenderer deviceTypeRenderer,
            IBranding branding,
            ISaveFileDialogService saveFileDialogService,
            IMenuItemsManager menuItemsManager,
            IPathUtils pathUtils, IFilter filter, IDeviceFactory deviceFactory, IDiscoveryService discoveryService)
        {

            IsEnabled = true;

            SetupTabActivity(eventAggregator);

            _firmwareProvider = firmwareProvider;
            _firmwareUpdaterProvider = firmwareUpdaterProvider;
            _helpDisplayer = helpDisplayer;
            _firewallChecker = firewallChecker;
            _supportedDevicesManager = supportedDevicesManager;
            _branding = branding;
            _menuItemsManager = menuItemsManager;
            _discoveryService = discoveryService;
            _eventAggregator = eventAggregator;
            _rawDataFactory = rawDataFactory;
            _messageBoxService = messageBoxService;
            _dispatcherService = dispatcherService;
            _uiPresenter = uiPresenter;
            _configurationViewModelBuilder = configurationViewModelBuilder;
            _ipDeviceViewModelFactory = ipDeviceViewModelFactory;
            // Gives the factory a back reference so device view models it creates can report
            // selection changes here.
            _ipDeviceViewModelFactory.IpDiscoveryViewModel = this;
            _batchFirmwareUpdater = batchFirmwareUpdater;
            _firewallIssueReporter = firewallIssueReporter;
            _firmwareUpdateNotificationReceiverHttpHostFactory = firmwareUpdateNotificationReceiverHttpHostFactory;
            _saveFileDialogService = saveFileDialogService;
            _pathUtils = pathUtils;
            _filter = filter;
            _deviceFactory = deviceFactory;

            // Subscribed before SearchResponsesSource is created, which is why
            // RefreshFirmwareStatusOfUpdateableDevices checks that collection for null.
            _firmwareProvider.Reload();
            _firmwareProvider.FirmwaresAvailableChanged += FirmwareProviderFirmwaresAvailableChanged;

            UnicastGroupManager = unicastGroupManager;
            IpViewMode = new IpViewModeViewModel(_helpDisplayer, _supportedDevicesManager, _firmwareProvider, _filter, _discoveryService);
            // On a view mode change each device's IsEnabled is recomputed, disabled devices are
            // deselected, and a disabled focused device is dropped, which in turn recomputes the
            // Can* flags.
            IpViewMode.ViewModeChangedEvent += (o, a) =>
            {
                RefreshView();
                foreach (IpDeviceViewModel searchResponse in SearchResponsesSource)
                {
                    searchResponse.IsEnabled = _filter.CheckIfDeviceShouldBeEnabled(searchResponse.IpDevice, _filter.IpViewMode);
                    if (!searchResponse.IsEnabled)
                    {
                        searchResponse.IsSelected = false;
                    }
                }
                if (SelectedIPDevice != null && !SelectedIPDevice.IsEnabled)
                {
                    SelectedIPDevice = null;
                }
            };

            SearchCommand = new DelegateBasedCommand(Search);
            BlinkLedCommand = new DelegateBasedCommand(BlinkLed);
            RestartIpDeviceCommand = new DelegateBasedCommand(ResetIPDevice);
            OpenWebsiteCommand = new DelegateBasedCommand(OpenWebsite);
            StartFirmwareUpdateCommand = new DelegateBasedCommand(StartFirmwareUpdate);
            GoToIpFirmwareUpdatesCommand = new DelegateBasedCommand(GoToIpFirmwareUpdates);
            SwtichUnicastDisplayModeCommand = new DelegateBasedCommand(SwitchDisplayMode);
            AssignUnicastAddressesCommand = new DelegateBasedCommand(AssignUnicastAddresses);
            ExtendUnicastGroupCommand = new DelegateBasedCommand(ExtendUnicastGroup);
            RemoveDevicesFromUnicastGroupCommand = new DelegateBasedCommand(RemoveDevicesFromUnicastGroup);
            CopyIpDevicesDataToFile = new DelegateBasedCommand(CopyDataToFile);

            // Must be created before OnHeaderClick below, because that call makes
            // SearchResponsesCollection read this collection as its source.
            SearchResponsesSource = new ObservableCollection<IpDeviceViewModel>();

            UnicastGroupViewModelsCollection = unicastGroupViewModelsCollection;

            HeaderClicked = new DelegateBasedCommand<ColumnTags>(OnHeaderClick);
            // Sets the initial sort: the first click on a column sorts ascending, here by device
            // name.
            OnHeaderClick(ColumnTags.DeviceNameTag);

            ConfigurationViewModel = new ConfigurationViewModel();

            // Inserts the Description attribute of the current branding value into the localized
            // description template.
            string descriptionInnerHtml = string.Format(
                ExtensionMethods.Localized("IpDevicesDescription"),
                _branding.CurrentBranding.ExtractAttributeFromEnumValue<System.ComponentModel.DescriptionAttribute>()
                    .Description);
            DescriptionViewModel = new ConnectionTypeDescriptionViewModel(ExtensionMethods.Localized("IpDevicesLabel"), descriptionInnerHtml);
            TabHeader = new IpDevicesTabHeaderViewModel(IpViewMode, deviceTypeRenderer, _filter);
            // Set when the tab header reloads its Items, so the SelectedIndex change that follows
            // is not taken as a user choice of device type.
            bool selectedIndexCausedByItemsReload = false;
            TabHeader.PropertyChanged += (o, e) =>
            {
                // An index of -1 is ignored and leaves the reload flag set for the next real index
                // change.
                if (e.PropertyName == this.GetPropertyName(() => TabHeader.SelectedIndex) && TabHeader.SelectedIndex != -1)
                {
                    if (!selectedIndexCausedByItemsReload)
                    {

                        // Index 0 means all types and clears the type filter; indexes 1 to Count-1
                        // parse a type from that header item. For example, after a reload sets the
                        // index to 2 the filter is untouched; a later click on index 3 filters to
                        // that item's type.
                        if (TabHeader.SelectedIndex > 0 && TabHeader.SelectedIndex < TabHeader.Items.Count())
                        {
                            _filter.SelectedDeviceType = TabHeader.Items.ElementAt(TabHeader.SelectedIndex).ParseDeviceType(_branding.CurrentBranding);
                        } else if (TabHeader.SelectedIndex == 0)
                        {
                            _filter.SelectedDeviceType = null;
                        }

                        RefreshView();
                    }
                    selectedIndexCausedByItemsReload = false;
                }
                else if (e.PropertyName == "Items")
                {
                    selectedIndexCausedByItemsReload = true;
                }
            };

            _ipDiscoveryMenu = new Menu.IpDiscoveryMenu(new Menu.IpDiscoveryMenuViewModelContent(this));
        }

        /// <summary>
        /// Fired when the set of available firmwares changes; devices then re-evaluate their
        /// firmware status.
        /// </summary>
        private void FirmwareProviderFirmwaresAvailableChanged(object sender, EventArgs e)
        {
            RefreshFirmwareStatusOfUpdateableDevices();
        }

        /// <summary>
        /// May be called from the discovery service off the UI thread, so all list changes run
        /// through the dispatcher.
        /// </summary>
        private void DeviceDiscovered(object sender, IIPDevice device)
        {
            _dispatcherService.Invoke(() =>
            {
                // A device already listed, by Equals, is ignored, so repeated responses from one
                // device yield one row.
                if (SearchResponsesSource.Any(ipvm => ipvm.IpDevice.Equals(device)))
                {
                    return;
                }
                try
                {
                    IpDeviceViewModel ipViewModel = _ipDeviceViewModelFactory.Create(device, _dispatcherService);
                    ipViewModel.IsEnabled = _filter.CheckIfDeviceShouldBeEnabled(ipViewModel.IpDevice, _filter.IpViewMode);
                    // The handler is attached before the row is added so firmware or unicast
                    // changes from then on refresh the view. A factory failure is logged and that
                    // device is skipped.
                    ipViewModel.PropertyChanged += DeviceViewModelPropertyChanged;
                    SearchResponsesSource.Add(ipViewModel);
                    UnicastGroupManager.UpdateDevicesCatalogue(device);
                }
                catch (Exception ex)
                {
                    _log.LogError(ex, ex.Message);
                }
            }, DispatcherPriority.Normal);
        }

        private void DeviceViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties affect sorting or filtering of rows, so other changes skip
            // the refresh.
            if (e.PropertyName == "FirmwareStatus" || e.PropertyName == "UnicastIsActive")
            {
                RefreshView();
            }
        }

        private void ClearSelection()
        {
            // Iterates a copy because deselecting may change SelectedItems; Clear alone would not
            // deselect, since its Reset event has no OldItems.
            foreach (IpDeviceViewModel device in _selectedItems.ToArray().Cast<IpDeviceViewModel>())
            {
                device.IsSelected = false;
            }
            SelectedItems.Clear();
        }

        public void AssignUnicastAddresses()
        {
            // The selection is captured as an array before ClearSelection runs, so the dialog view
            // model keeps its devices after the list is cleared.
            var devices = GetSelectedDevices<IUnicastDevice>().ToArray();
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
                .Publish(new Ip.ViewModels.Unicast.SelectUnicastGroupNameViewModel(_eventAggregator,
                                                                        devices, UnicastGroupManager));
            ClearSelection();
        }

        public void ExtendUnicastGroup()
        {
            var devices = GetSelectedDevices<IIPDevice>();
            // The group is extended synchronously here; the published view model only presents the
            // per-device results.
            var results = UnicastGroupManager.ExtendUnicastGroup(devices);
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
                .Publish(new UnicastResultsPresenterViewModel(_eventAggregator,
                                                                        results));
            ClearSelection();
        }

        public void RemoveDevicesFromUnicastGroup()
        {
            // Each result pairs a device with its outcome so the presenter can report them one by
            // one.
            var devices = GetSelectedDevices<IUnicastDevice>().ToArray();
            var results = new List<Tuple<IUnicastDevice, SetUnicastAddressesResult>>();
            results.AddRange(UnicastGroupManager.RemoveUnicastDevicesFromGroup(devices.ToArray()));
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
                .Publish(new UnicastResultsPresenterViewModel(_eventAggregator, results));

            ClearSelection();
        }

        public void SwitchDisplayMode()
        {
            // Unicast group mode turns off both mode switches so discovery or update mode cannot
            // be changed while groups are shown.
            DisplayMode = DisplayMode.Toggle();
            if (DisplayMode == IpDiscoveryDisplayMode.UnicastGroups)
            {
                DiscoveryModeSwitchEnabled = false;
                UpdateModeSwitchEnabled = false;
            }
            else
            {
                DiscoveryModeSwitchEnabled = true;
                UpdateModeSwitchEnabled = true;
            }
        }

        /// <summary>
        /// Copies only the focused device's raw data; without a focused device nothing happens.
        /// </summary>
        public void CopyIpDeviceInfo()
        {
            if (SelectedIPDevice != null)
            {
                CopyDeviceInfoMethod(SelectedIPDevice.IpDevice);
            }
        }

        public void OpenWebsite()
        {
            SelectedIPDevice?.IpDevice.OpenWebSite();
        }

        /// <summary>
        /// Runs as async void from a command, so exceptions are handled inside. The flags are
        /// forced false and selection locked until discovery ends.
        /// </summary>
        public async void Search()
        {
            _firewallIssueReporter.Reset();

            Stopwatch stopwatch = new Stopwatch();
            // The chained assignment runs right to left, setting all six flags to false.
            CanStartFirmwareUpdate = CanOpenWebsite = CanResetIPDevice = CanBlinkLed = CanCopyDeviceInfo = CanSearch = false;
            IsLockedForSelection = true;
            foreach (IpDeviceViewModel searchResponse in SearchResponsesSource)
            {
                searchResponse.Dispose();
            }
            SearchResponsesSource.Clear();

            // Devices enter the list only through this callback; the awaited result is used just
            // to detect an empty search.
            _discoveryService.OnDeviceDiscovered += DeviceDiscovered;
            stopwatch.Start();
            IEnumerable<IIPDevice> discoveryResult;
            try
            {
                discoveryResult = await _discoveryService.Search();
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // Overload resolution sends a SocketException to the firewall reporter; any other
                // exception, typed as Exception, is logged and published as an error.
                HandleException(ex);
                discoveryResult = Enumerable.Empty<IIPDevice>();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                discoveryResult = Enumerable.Empty<IIPDevice>();
            }
            finally
            {
                stopwatch.Stop();
                // Unsubscribed in finally so callbacks arriving after the search, successful or
                // not, no longer add rows.
                _discoveryService.OnDeviceDiscovered -= DeviceDiscovered;
            }

            if (!discoveryResult.Any())
            {
                _firewallIssueReporter.ReportFirewallSuggestionInCaseOfNoDevicesDiscovered();
            }

            CanCopyDeviceInfo = true;
            CanSearch = true;
            _log.LogInfo("Total time of IP discovery is {0} ms", stopwatch.ElapsedMilliseconds);

            // Duplicates are flagged before the lock is released, and capabilities are only
            // recomputed after release because the check returns early while locked.
            CheckDuplicateAddresses();
            IsLockedForSelection = false;
            CheckAllCapabilitiesOfSelectedDevices();
            RefreshView();
        }

        private void CheckDuplicateAddresses()
        {
            // Groups the rows by IP address and flags every member of a group with more than one
            // row. For example, with three devices of which two share an address, both of those
            // get an error message and IsAddressValid false; the third is untouched.
            foreach (var device in SearchResponsesSource
                    .GroupBy(model => model.IpDevice.IPAddress)
                    .Where(models => models.Count() > 1)
                    .SelectMany(group => group))
            {
                device.DeviceAddressValidationMessages.Add(new MessageWithLevel
                {
                    Message = LocalizableStrings.Instance.GetString("DuplicatedIpsTooltip"),
                    MessageLevel = MessageLevel.Error
                });

                device.IsAddressValid = false;
            }
        }

        public void BlinkLed()
        {
            // Runs through IpDeviceActionTemplate, so the call happens on a worker thread for each
            // selected device, or for the focused one.
            IpDeviceActionTemplate(ipDevice =>
            {
                ipDevice.BlinkLedOnDevice();
            });
        }

        public void ResetIPDevice()
        {
            IpDeviceActionTemplate(
                ipDevice =>
                {
                    ipDevice.ResetDevice();
                });
        }

        public void CopyDataToFile()
        {
            // A cancelled or closed dialog gives false or null and nothing is written.
            bool? dialogValue = _saveFileDialogService
                .ShowDialog("IpDevices", "txt");
            if (!(dialogValue ?? false))
            {
                return;
            }
            // Uses the filtered view and the view model's IsSelected; devices without a MAC are
            // skipped. With no match an empty file is still written.
            IEnumerable<IpDeviceViewModel> ips = from IpDeviceViewModel ip in View
                                                 where ip.IsSelected && ip.IpDevice.MAC != null
                                                 select ip;
            // Each device becomes "type;address;MAC"; entries are joined by a comma and a line
            // break, so the last line has no trailing comma.
            string content = string.Join("," + Environment.NewLine,
                ips.Select(
                    vm => $"{vm.IpDevice.DeviceType};{vm.IPAddress.IPAddress};{vm.IpDevice.MAC}"));
            File.WriteAllText(_saveFileDialogService.FileName, content);
        }

        public void GoToIpFirmwareUpdates()
        {
            _uiPresenter.Show(PanelStates.IpView);
        }

        public void StartFirmwareUpdate()
        {
            // Uses selected updateable devices, or the focused device if none are selected.
            var devices = GetSelectedDevices<IUpdateableDevice>().ToArray();

            if (!devices.Any())
            {
                _messageBoxService.ShowInformation(LocalizableStrings.Instance.GetString("SelectAtLeastOneDevice"),
                    LocalizableStrings.Instance.GetString("NoDevicesSelected"));
                return;
            }

            // Without administrator rights a notice view model is published instead of the update
            // dialog.
            if (IsInAdminRole())
            {
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
                    .Publish(new BatchFirmwareUpdateViewModel(_batchFirmwareUpdater,
                        devices, _firmwareProvider, _eventAggregator, this, _firewallChecker, _firmwareUpdateNotificationReceiverHttpHostFactory, _branding, _pathUtils, _filter, _discoveryService));
            }
            else 
            {
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>()
                    .Publish(new NoAdminRightsViewModel(_eventAggregator)); 
            }
        }

        /// <summary>
        /// Any failure while reading the current identity is logged and treated as not an
        /// administrator.
        /// </summary>
        private bool IsInAdminRole()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            } catch(Exception ex)
            {
                _log.LogError(ex, "Error checking if procces is running on Administrator account.");
                return false;
            }
        }

        /// <summary>
        /// An empty set yields false rather than the vacuous true of All, so no action is enabled
        /// with nothing selected. The input is materialized once so Any and All see the same items.
        /// </summary>
        internal bool CheckIfSelectedDevicesAreCapableOf<T>(Func<T, bool> capability, IEnumerable<T> devices) where T : IIPDevice
        {
            devices = devices.ToArray();
            if (!devices.Any())
            {
                return false;
            }
            return devices.All(capability);
        }

        internal void DeviceSelectionChanged(IIPDevice ipDevice)
        {
            CheckAllCapabilitiesOfSelectedDevices();
        }

        /// <summary>
        /// The first entry starts Search without awaiting it and marks the tab initialized at once;
        /// every entry shows help and adds the menu, which OnTabLeave removes.
        /// </summary>
        public override void OnTabEnter()
        {
            IPDevicesRibbonGroupVisibility = System.Windows.Visibility.Visible;
            if (!_isInitialized)
            {
                Search();
                _isInitialized = true;
            }
            IpViewMode.DisplayHelp();
            _menuItemsManager.Add(_ipDiscoveryMenu);
        }

        public override void OnTabLeave()
        {
            _menuItemsManager.Remove(_ipDiscoveryMenu);
        }

        IEnumerable<SupportedDevices> ISupportedDevicesContainer.GetSupportedDevices()
        {
            return _supportedDevicesManager.GetSupportedDevices();
        }

        /// <summary>
        /// Runs as async void. The local firmware list is awaited first, then each updateable
        /// device is updated on the UI dispatcher, over a snapshot of the list. Without an
        /// application or dispatcher nothing is updated.
        /// </summary>
        private async void RefreshFirmwareStatusOfUpdateableDevices()
        {
            if (SearchResponsesSource == null)
            {
                return;
            }
            IEnumerable<IFirmware> firmwaresAvailableLocally = await _firmwareProvider.GetLocalList();
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                foreach (IpDeviceViewModel ipvm in SearchResponsesSource.ToArray())
                {
                    (ipvm.IpDevice as IUpdateableDevice)?.UpdateFirmwareStatus(firmwaresAvailableLocally);
                }

            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Selection is read from the IpDevice flag. Devices of the requested type come first; if
        /// none match, the focused device is returned alone, cast to T; otherwise the result is
        /// empty.
        /// </summary>
        internal IEnumerable<T> GetSelectedDevices<T>() where T : IIPDevice
        {
            var list = new List<T>(SearchResponsesSource.Where(d => (d.IpDevice.IsSelected && d.IpDevice is T)).Select(ipvm => ipvm.IpDevice).Cast<T>());
            if (list.Any())
            {
                return list;
            }

            if (SelectedIPDevice != null)
            {
                return new[] { (T)SelectedIPDevice.IpDevice };
            }

            return Enumerable.Empty<T>();
        }

        /// <summary>
        /// The candidate devices are collected on the calling thread; the flags are then set
        /// through a synchronous dispatcher call so bindings update on the UI thread.
        /// </summary>
        private void CheckAllCapabilitiesOfSelectedDevices()
        {
            if (IsLockedForSelection)
            {
                return;
            }
            var selectedIpDevices = GetSelectedDevices<IIPDevice>().ToArray();

            Application.Current.Dispatcher.Invoke(() =>
            {
                CanOpenWebsite = CheckIfSelectedDevicesAreCapableOf(device => device.HasWebsite, selectedIpDevices);
                CanResetIPDevice = CheckIfSelectedDevicesAreCapableOf(device => device.CanReset, selectedIpDevices);
                CanBlinkLed = CheckIfSelectedDevicesAreCapableOf(device => device.CanBlinkLed, selectedIpDevices);
                CanStartFirmwareUpdate = CheckIfSelectedDevicesAreCapableOf(device => device.CanUpdateFirmware,
                    selectedIpDevices);
                // Assigning addresses needs every selected device to be a unicast device with
                // unicast active; removing needs every one to be in a unicast group. Both are
                // false for an empty selection.
                CanAssignUnicastAddresses = selectedIpDevices.Any() && selectedIpDevices.All(d => d is Ip.IPRS30.IUnicastDevice unicastDevice && (unicastDevice is IUnicastDevice && unicastDevice.UnicastState == UnicastState.UnicastIsActive));
                CanRemoveDevicesFromUnicastGroup = selectedIpDevices.Any() && selectedIpDevices.All(d => d is IUnicastDevice) && selectedIpDevices.All(d => (d as IUnicastDevice).IsInUnicastGroup);
                // Whether the group can be extended is left entirely to the unicast group manager.
                CanExtendUnicastGroup = UnicastGroupManager.CheckIfCanUnicastGroupCanBeExtended(selectedIpDevices);
            });
        }

        /// <summary>
        /// Disables the action flags, locks selection and flips every row's IsSelectionEnabled,
        /// then runs the action on a BackgroundWorker.
        /// </summary>
        private void IpDeviceActionTemplate(
            Action<IpDeviceViewModel> action,
            IEnumerable<IpDeviceViewModel> ipDevicesViewModels = null)
        {
            CanCopyDeviceInfo = false;
            CanSearch = false;
            CanBlinkLed = false;
            CanResetIPDevice = false;
            CanStartFirmwareUpdate = false;
            IsLockedForSelection = true;
            ToggleDeviceSelection();
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            // Completion restores the flags, releases the lock and reports an error if the work
            // threw, which stops the remaining devices. The blanket true values are then replaced
            // by CheckAllCapabilitiesOfSelectedDevices, which runs now that the lock is off.
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                CanCopyDeviceInfo = true;
                CanSearch = true;
                CanBlinkLed = true;
                CanResetIPDevice = true;
                CanStartFirmwareUpdate = true;
                IsLockedForSelection = false;
                if (args.Error != null)
                {
                    _messageBoxService.ShowError("Failed tu update firmware", "Error");
                }
                CheckAllCapabilitiesOfSelectedDevices();
                ToggleDeviceSelection();
            };
            backgroundWorker.DoWork += (sender, args) =>
            {
                // The target list is resolved on the worker thread when the work starts. The
                // default query is lazy and is evaluated once by Any and again by the loop; if it
                // is empty, the focused device is used.
                if (ipDevicesViewModels == null)
                {
                    ipDevicesViewModels = SearchResponsesSource.Where(d => d.IpDevice.IsSelected);
                }
                if (!ipDevicesViewModels.Any() && SelectedIPDevice != null)
                {
                    ipDevicesViewModels = new[] { SelectedIPDevice };
                }
                foreach (IpDeviceViewModel ipDevice in ipDevicesViewModels)
                {
                    action(ipDevice);
                }
            };
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Flips rather than sets each flag, so it must be called in pairs to return rows to their
        /// earlier state.
        /// </summary>
        private void ToggleDeviceSelection()
        {
            foreach (IpDeviceViewModel device in SearchResponsesSource)
            {
                device.IsSelectionEnabled = !device.IsSelectionEnabled;
            }
        }

        private static void CopyDeviceInfoMethod(IIPDevice ipDevice)
        {
            Clipboard.SetDataObject(ipDevice.RawData.Data);
        }

        /// <summary>
        /// Logs every inner exception, then handles only the first one by type, unwrapping nested
        /// aggregates. For example, an aggregate holding an aggregate that holds a SocketException
        /// logs at each level and ends in the firewall reporter.
        /// </summary>
        private void HandleException(AggregateException aex)
        {
            foreach (var ex in aex.InnerExceptions)
            {
                _log.LogError(ex, ex.Message);
            }
            if (aex.InnerExceptions.Count > 0)
            {
                if (aex.InnerExceptions[0] is AggregateException)
                {
                    HandleException((AggregateException)aex.InnerExceptions[0]);
                }
                else if (aex.InnerExceptions[0] is System.Net.Sockets.SocketException)
                {
                    HandleException((System.Net.Sockets.SocketException)aex.InnerExceptions[0]);
                }
                else
                {
                    HandleException(aex.InnerExceptions[0]);
                }
            }
        }

        /// <summary>
        /// Logs the exception and publishes its message so the shell can show an error.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _log.LogError(ex, ex.Message);
            _eventAggregator.GetEvent<ShowErrorEvent>().Publish(ex.Message);
        }

        /// <summary>
        /// Socket errors are taken as a possible firewall problem and passed to the reporter.
        /// </summary>
        private void HandleException(System.Net.Sockets.SocketException ex)
        {
            _firewallIssueReporter.ReportFirewallProblem(ex);
        }

        private void OnHeaderClick(ColumnTags parameter)
        {
            // Each column maps to a property path on IpDeviceViewModel; device fields are reached
            // through IpDevice, for example "IpDevice.DeviceName". A tag not listed changes no
            // sort but still becomes the active column.
            switch (parameter)
            {
                case ColumnTags.IndividualAddressTag:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.IndividualAddress)}");
                    break;
                case ColumnTags.DeviceTypeTag:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.DeviceTypeRendered)}");
                    break;
                case ColumnTags.DeviceNameTag:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.DeviceName)}");
                    break;
                case ColumnTags.IPAddressTag:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.IPAddress));
                    break;
                case ColumnTags.MACTag:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.MAC)}");
                    break;
                case ColumnTags.FirmwareVersionTag:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.FirmwareVersion)}");
                    break;
                case ColumnTags.UnicastStatus:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.UnicastIsActiveRendered));
                    break;
                case ColumnTags.UnicastGroupName:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.Tag));
                    break;
                case ColumnTags.NetworkCardIpAddress:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.IPAddressUsedToFindDevice));
                    break;
                case ColumnTags.BusState:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.BusState));
                    break;
                case ColumnTags.ProgrammingMode:
                    ChangeSortDirection(SearchResponsesCollection, () => $"{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice)}.{this.GetPropertyName<IpDeviceViewModel>(x => x.IpDevice.ProgrammingModeRendered)}");
                    break;
                case ColumnTags.FirmwareState:
                    ChangeSortDirection(SearchResponsesCollection, () => this.GetPropertyName<IpDeviceViewModel>(x => x.FirmwareStatusRendered));
                    break;
            }
            ActiveColumn = parameter;
        }

        private void ChangeSortDirection(CollectionViewSource collection, Func<string> propertyNameCreator)
        {
            // An absent entry comes back as a default SortDescription with no property name, which
            // picks ascending; an existing one is flipped.
            var old = collection.SortDescriptions.FirstOrDefault(i =>
                i.PropertyName == propertyNameCreator());
            var newDirection = string.IsNullOrEmpty(old.PropertyName)
                ? ListSortDirection.Ascending
                : old.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // Clearing keeps a single sort column. For example: first click on name sorts
            // ascending, a second descending, a click on MAC sorts by MAC ascending, and returning
            // to name starts ascending again.
            collection.SortDescriptions.Clear();
            collection.SortDescriptions.Add(new SortDescription(propertyNameCreator(), newDirection));
            RefreshView();
        }

        private void SetSelection(System.Collections.IList objects, bool select)
        {
            // Null lists occur for Reset notifications and for the side of a change with no items.
            if (objects == null)
            {
                return;
            }
            foreach (object modelObject in objects)
            {
                // Objects that are not device view models are ignored. Selecting honors IsEnabled
                // and IsSelectionEnabled; deselecting is unconditional.
                if (modelObject is IpDeviceViewModel model)
                {
                    if (select)
                    {
                        if (model.IsEnabled && model.IsSelectionEnabled)
                        {
                            model.IsSelected = true;
                        }
                    }
                    else
                    {
                        model.IsSelected = false;
                    }
                }
            }
        }

        public void Initialize(IExtensionsManager extensionsManager)
        {
        }

        public ViewModelBase DescriptionViewModel { get; }

        /// <summary>
        /// Skipped while discovery runs, so filter and sort changes asked for during a search wait
        /// until Search calls this at its end.
        /// </summary>
        private void RefreshView()
        {
            if (_discoveryService.DiscoveryIsRunning)
            {
                return;
            }
            View.Refresh();
        }
    }
}
