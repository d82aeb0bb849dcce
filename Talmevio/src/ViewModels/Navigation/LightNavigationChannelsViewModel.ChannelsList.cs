/*
 * Drives the channel navigation for a connected lighting device. The constructor stores its
 * services and runs Initialize, which builds the helper managers and the page rows, mirrors those
 * rows into Panel and then starts loading. DALI devices load through a loader manager and a read
 * monitor, and other devices finish loading at once. Picking a row sets SelectedChannel,
 * Panel.SelectedIndex and Page, and then runs page-specific hooks. Aggregator events and public
 * Manage* calls set error flags on the rows. Configuration-mode changes go out to the properties
 * manager, the pages and the offset models, and Unload reverses the subscriptions made in
 * Initialize.
 */
namespace lanleLor.Talmevio.ViewModels.Navigation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using lanleLor.Base;
    using lanleLor.Base.Events;
    using lanleLor.Base.Interfaces;
    using lanleLor.Talmevio.Communication;
    using lanleLor.Talmevio.Communication.Events;
    using lanleLor.Talmevio.ViewModels.All;
    using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
    using lanleLor.Talmevio.ViewModels.Dali.DeviceTab;
    using lanleLor.Talmevio.ViewModels.Dali.PluginLoading;
    using Extension.DALI;
    using Extension.DALI.Model;
    using lanleLor.Base.Localization;
    using lanleLor.Base.ViewModels;
    using lanleLor.Talmevio.ViewModels.LightController;
    using Microsoft.Practices.Prism.Events;
    using Extension.DALI.Interfaces;
    using lanleLor.Base.Logger;

    public class LightNavigationChannelsViewModel : ChannelsListViewModel, IDisposable
    {
        private readonly LightDeviceDescription _description;
        private DaliCommandsManager _commandsManager;
        private int _selectedChannel;
        /// <summary>
        /// The page being shown; it is assigned only through Page so that tab leave and enter
        /// notifications are raised.
        /// </summary>
        private ViewModelBase _page;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISimulationMode _simulationMode;
        private readonly IUIPresenter _uiPresenter;
        private readonly DataExtension _dataExtension;
        private readonly CommonData _commonData;
        /// <summary>
        /// Created only for DALI devices in Load, so it stays null for other devices.
        /// </summary>
        private DaliLoaderManager _daliLoaderManager;
        /// <summary>
        /// Created and started only for DALI devices; Unload stops it only if it exists.
        /// </summary>
        private DaliReadMonitor _readMonitor;
        private LightNavigationRowViewModel _selectedItem;
        private PropertiesManager _propertiesManager;
        private DaliTransition _daliTransition;
        private readonly ReadTimeoutManagerViewModel _readTimeoutManagerViewModel;
        /// <summary>
        /// Created only for DALI devices, so code that reaches it assumes a DALI description.
        /// </summary>
        private SetCentralValueManager _setCentralValueManager;
        private readonly PageFactory.Factory _pageFactory;

        private readonly DaliCommandsManager.Factory _daliCommandsFactory;
        private readonly DaliReadMonitor.Factory _daliReadMonitorFactory;
        private readonly IEnumerable<IGroupListener> _groupListeners;
        private readonly ICommunicationControllerService _communicationControllerService;

        public delegate LightNavigationChannelsViewModel Factory(LightDeviceDescription description);

        public bool IsConfigurationMode { get; set; }

        public ObservableCollection<LightNavigationRowViewModel> Items { get; set; }

        public LightNavigationRowViewModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // The old page is captured before the change so that OnSelectedPageChange can
                // notify the page being left.
                ViewModelBase oldValue = SelectedItem?.ViewModel;
                try
                {
                    if (_selectedItem == value)
                    {
                        // This return still passes through the finally block, so the
                        // property-changed notification and the page-change hooks also run when
                        // the same row is selected again.
                        return;
                    }

                    _selectedItem = value;
                    // Rows are matched by Id, so every row other than the new one is cleared, and
                    // exactly one row stays selected.
                    Items.Where(i => i.Id != value.Id).ToList().ForEach(e => e.IsSelected = false);
                    _selectedItem.IsSelected = true;

                    this.SelectedChannel = value.Id;
                    // Id also serves as the panel index, which holds because Panel.ItemsToDisplay
                    // is built from Items in the same order.
                    this.Panel.SelectedIndex = value.Id;
                }
                catch (Exception e)
                {
                    Logger.GetLogger().LogError(e, $"Error when changing from {oldValue} to {value}");
                }
                finally
                {
                    this.OnPropertyChanged(() => SelectedItem);
                    this.OnSelectedPageChange(oldValue);
                }
            }
        }

        public ViewModelBase Page
        {
            get
            {
                return this._page;
            }

            set
            {
                // The current page gets its leave notification before the field is replaced, and
                // the new page gets its enter notification after, so only TabViewModelBase pages
                // are told.
                this.CheckIfOnCapableForEnterLeaveNotification(_page, NotificationType.OnLeave);
                this._page = value;
                this.CheckIfOnCapableForEnterLeaveNotification(_page, NotificationType.OnEnter);
                this.OnPropertyChanged(() => this.Page);
            }
        }

        private void CheckIfOnCapableForEnterLeaveNotification(ViewModelBase vm, NotificationType notificationType)
        {
            if (!(vm is TabViewModelBase viewModel))
            {
                return;
            }

            if (notificationType == NotificationType.OnEnter)
            {
                viewModel.OnTabEnter();
            }
            else
            {
                viewModel.OnTabLeave();
            }
        }

        public override int SelectedChannel
        {
            get => this._selectedChannel;

            set
            {
                // The accepted range is 0 to NumberOfChannels inclusive, and anything outside it
                // falls back to 0. For example, with 4 channels a value of 5 or -1 becomes 0,
                // while 4 is kept.
                if ((value < 0) || (value > this.NumberOfChannels))
                {
                    value = 0;
                }

                this._selectedChannel = value;
                this.OnPropertyChanged(() => this.SelectedChannel);
            }
        }

        public CommonData CommonData => this._commonData;

        public PageFactory PageFactory { get; private set; }

        public LightNavigationPanelViewModel Panel { get; set; }

        public LightNavigationChannelsViewModel(
            IConnectionController connectionController, 
            IEventAggregator eventAggregator, 
            ISimulationMode simulationMode, 
            IUIPresenter uiPresenter, 
            DaliReadMonitor.Factory daliReadMonitorFactory,
            LightDeviceDescription description,
            DataExtension dataExtension,
            ReadTimeoutManagerViewModel.Factory readTimeoutManagerFactory,
            CommonData commonData,
            PageFactory.Factory pageFactory,
            DaliCommandsManager.Factory daliCommandsFactory,
            IEnumerable<IGroupListener> groupListeners,
            ICommunicationControllerService communicationControllerService)
        {
            this._description = description;
            this._daliReadMonitorFactory = daliReadMonitorFactory;
            this.ConnectionController = connectionController;
            this._eventAggregator = eventAggregator;
            this._simulationMode = simulationMode;
            this._uiPresenter = uiPresenter;
            this._pageFactory = pageFactory;
            this._dataExtension = dataExtension;
            this._commonData = commonData;
            this._daliCommandsFactory = daliCommandsFactory;
            // The read-timeout manager is built once here because Initialize passes it into the
            // page factory and Unload releases it.
            this._readTimeoutManagerViewModel = readTimeoutManagerFactory.Invoke(eventAggregator, uiPresenter);
            this._groupListeners = groupListeners;
            this._communicationControllerService = communicationControllerService;

            this.Initialize();
        }

        private void Initialize()
        {
            this._eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);

            this.IsConfigurationMode = false;

            // The transition helper has to exist before PropertiesManager, which receives it, and
            // the commands manager has to exist before the central-value manager and the page
            // factory use it.
            this._daliTransition = new DaliTransition(this._description, this._eventAggregator);
            this._propertiesManager = new PropertiesManager(this.ConnectionController, this._eventAggregator, this._dataExtension, this._description, this._daliTransition);
            this._commandsManager = _daliCommandsFactory.Invoke(this._commonData.Write, this.ConnectionController.CommonWrite, this._groupListeners, this._communicationControllerService, this._description);

            if (this._description.IsDali)
            {
                this._setCentralValueManager = new SetCentralValueManager(this, () =>
                {
                    this._commandsManager.SetCentralValue(this._description.DaliParams.IsSetCentralValueSupported);
                });
            }

            this.PageFactory = _pageFactory.Invoke(this._description, this._commandsManager, this._readTimeoutManagerViewModel);
            // PageFactory is itself the row collection, so Items and PageFactory refer to the same
            // rows, and row lookups can use either.
            this.Items = this.PageFactory;

            this.ChannelsHeader = this._description.IsDali ? string.Empty : LocalizableStrings.Instance["OutputsString"];
            this.SimpleModeEnabled = true;
            // The channel count comes from the number of rows, which sets the upper bound that
            // SelectedChannel accepts.
            this.NumberOfChannels = this.Items.Count;

            this.Panel = new LightNavigationPanelViewModel
            {
                ItemsToDisplay = new ObservableCollection<ViewModelBase>(this.Items.Select(e => e.ViewModel))
            };

            // Loading runs before the error and read/write events are subscribed, so events
            // published while loading are not handled here.
            this.Load();

            this._eventAggregator.GetEvent<DaliErrorEvent>().Subscribe(this.OnDaliErrorChanged);
            this._eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(this.SetConfigurationMode);

            if (this._description.IsDali)
            {
                // The DALI firmware entry is published with "-" as its value; SetFirmwareVersion
                // does not update this entry.
                this._eventAggregator.GetEvent<ShowDeviceDataAdditionalDataEvent>().Publish(new DeviceAdditionalData((string)Extension.DALI.Localization.LocalizableStrings.Messages["DaliFirmware"], "-"));
            }
        }

        private void Load()
        {
            if (this._description.IsDali)
            {
                this._daliLoaderManager = new DaliLoaderManager(this.ConnectionController, this._eventAggregator, this._uiPresenter, this._simulationMode, this._commandsManager, this._description, _communicationControllerService.ControllerInstance);
                this._daliLoaderManager.Loaded += this.OnLoaded;
                // OnLoaded runs when the loader raises Loaded; until then, the read monitor is
                // started and the first row is selected straight after.
                this._daliLoaderManager.Load();

                this._readMonitor = _daliReadMonitorFactory.Invoke(this._description, this);
                this._readMonitor.Start();

                // Items must not be empty here; selecting the first row sets SelectedChannel and
                // Panel.SelectedIndex from its Id and shows its page.
                this.SelectedItem = this.Items[0];
            }
            else
            {
                // Non-DALI devices have nothing to load in the background, so the completion step
                // runs synchronously, with null sender and arguments.
                this.OnLoaded(null, null);
            }
        }

        public override void Unload()
        {
            this.Items.ToList().ForEach(i => i.ViewModel.Unload());
            this._readMonitor?.Stop();
            this._readTimeoutManagerViewModel.Unload();
            this._eventAggregator.GetEvent<DaliErrorEvent>().Unsubscribe(this.OnDaliErrorChanged);
            this._eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(this.SetConfigurationMode);
            // Publishing null clears the additional device data that Initialize published for DALI
            // devices.
            this._eventAggregator.GetEvent<ShowDeviceDataAdditionalDataEvent>().Publish(null);

            base.Unload();
        }

        /// <summary>
        /// The loader manager exists only for DALI devices, so this may be called only after Load
        /// has run for a DALI description.
        /// </summary>
        public void FinishLoading()
        {
            this._daliLoaderManager.FinishLoading(true);
        }

        /// <summary>
        /// The argument has the opposite sense to the mode: false switches configuration mode on,
        /// and true switches it off. Repeating the current state returns early, so the pages are
        /// not told again. Otherwise the new state goes to the properties manager together with the
        /// current page, to every addresses-and-groups page, to light-controller offsets, to the
        /// All page and, for DALI devices, to the central-value manager, which is called on every
        /// change in either direction.
        /// </summary>
        public void SetConfigurationMode(bool e)
        {
            if (IsConfigurationMode == !e)
            {
                return;
            }

            this.IsConfigurationMode = !e;

            // SelectedItem must already be set, because its page is passed along with the new
            // mode.
            _propertiesManager.SetConfigurationMode(IsConfigurationMode, SelectedItem.ViewModel);
            this.PageFactory.AddressesAndGroups.ForEach(i => i.IsConfigurationMode = !e);

            if (this._description.IsLightController)
            {
                this.PageFactory.LightControllerTabs.ForEach(i => i.Offset.SetConfigurationMode(!e));
            }

            if (this._description.HasAllView)
            {
                this.PageFactory.All.IsConfigurationMode = !e;
            }
            
            if (this._description.IsDali)
            {
                this._setCentralValueManager.SwitchOffAllBallastsOnSwitchingOnConfigurationMode();
            }
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // The channel is reset to 1 whenever loading completes.
            this.SelectedChannel = 1;

            if (this._daliLoaderManager != null)
            {
                // Detaching the handler makes completion run once for each loader.
                this._daliLoaderManager.Loaded -= this.OnLoaded;
            }

            this._eventAggregator.GetEvent<SwitchWaitForWriteQueueEvent>().Publish(SwitchWaitForWriteQueueStates.WaitForWriteQueueStateClear);

            this._propertiesManager.ConfigureAllPageFiltering();
        }

        /// <summary>
        /// Page is set first so that the leave and enter notifications fire. Each hook then checks
        /// the page type and returns unless it matches. The filter and the transition helper get
        /// the old and new pages last, after the connection controller and commands manager have
        /// been pointed at the new channel.
        /// </summary>
        private void OnSelectedPageChange(ViewModelBase oldPage)
        {
            this.Page = this.SelectedItem.ViewModel;

            this.OnGeneralPageLeave(oldPage);
            this.OnLightControllerPageEnter(this.Page as TalmevioViewModel);
            this.OnDaliOutputChannelEnter(this.Page);
            this.OnAllPageEnter(this.Page as AllViewModelNewProperties);

            this._propertiesManager.Filter(oldPage, this.Page);
            this._daliTransition.NotifyOnTransition(oldPage, this.Page);
        }

        private void OnGeneralPageLeave(ViewModelBase oldPage)
        {
            if (!(oldPage is DaliDeviceViewModel))
            {
                return;
            }

            // Leaving the DALI device page hands the brightness-changed state to the central-value
            // manager, which is created only for DALI devices.
            this._setCentralValueManager.SwitchOffBallastsOnBrightnessChanged(this._commandsManager.BrightnessChanged);
        }

        /// <summary>
        /// The caller passes the page cast to AllViewModelNewProperties, so null means the new page
        /// is not that kind of All page.
        /// </summary>
        private void OnAllPageEnter(ViewModelBase page)
        {
            if (page == null)
            {
                return;
            }

            // The level-0 group command always runs on entry, and the level-8 command runs in
            // addition only for devices with exactly 16 groups.
            this._commandsManager.Execute("KNXGroupLevel0");
            if (this._description.NumberOfGroups == 16)
            {
                this._commandsManager.Execute("KNXGroupLevel8");
            }
        }

        private void OnLightControllerPageEnter(TalmevioViewModel page)
        {
            if (page == null)
            {
                return;
            }

            // Light-controller pages set the connection controller's active channel, so later
            // reads and writes target that channel.
            this.ConnectionController.SelectedChannel = page.Channel;
        }

        private void OnDaliOutputChannelEnter(ViewModelBase page)
        {
            if (!(page is DaliAddressesAndGroupsViewModel daliOutputChannel))
            {
                return;
            }

            this._commandsManager.ChangeChannel(daliOutputChannel.Channel);
        }

        /// <summary>
        /// Returns the first row whose DaliChannel matches, or null. The callers then ignore
        /// channels that have no row.
        /// </summary>
        private LightNavigationRowViewModel GetRowViewModelForChannel(byte channel)
        {
            return this.PageFactory.FirstOrDefault(i => i.DaliChannel == channel);
        }

        /// <summary>
        /// Item1 is the DALI channel and Item2 is the overlapping-groups flag. For example, (2,
        /// true) marks the row for channel 2, and an unknown channel changes nothing.
        /// </summary>
        private void OnDaliErrorChanged(Tuple<byte, bool> error)
        {
            LightNavigationRowViewModel row = this.GetRowViewModelForChannel(error.Item1);
            if (row != null)
            {
                row.Error.HasOverlappingGroupsError = error.Item2;
            }
        }

        public void ManageSlaveFailuresOnChannelsMenu(byte channel, bool hasSlaveFailures)
        {
            LightNavigationRowViewModel row = this.GetRowViewModelForChannel(channel);
            if (row != null)
            {
                row.Error.HasSlaveFailures = hasSlaveFailures;
            }
        }

        public void ManageLampFailuresOnChannelsMenu(byte channel, bool hasLampFailures)
        {
            LightNavigationRowViewModel row = this.GetRowViewModelForChannel(channel);
            if (row != null)
            {
                row.Error.HasLampFailures = hasLampFailures;
            }
        }

        /// <summary>
        /// A slave conflict is shown on the DALI device row rather than on a channel row, and
        /// without such a row nothing is marked.
        /// </summary>
        public void ManageSlaveConflictsOnChannelsMenu(bool hasSlaveConflict)
        {
            LightNavigationRowViewModel row = this.Items.FirstOrDefault(i => i.ViewModel is DaliDeviceViewModel);
            if (row != null)
            {
                row.Error.HasSlaveConflict = hasSlaveConflict;
            }
        }

        /// <summary>
        /// The version reaches the properties manager and the All page before the compatibility
        /// check, so both are set even when the device is then disconnected.
        /// </summary>
        public void SetFirmwareVersion(Version version)
        {
            _propertiesManager.FirmwareVersion = version;
            (PageFactory.All as AllViewModelNewProperties)?.Initialize(version);

            this.DisconnectOnUnsupportedFirmware(version);
        }

        void DisconnectOnUnsupportedFirmware(Version version)
        {
            if (!_description.IsFirmwareSupported(version))
            {
                // The disconnect message joins two localized texts with a line break between them.
                var message = $"{Extension.DALI.Localization.LocalizableStrings.Messages["NoCompatibleFirmwareFound"]}{Environment.NewLine}{Extension.DALI.Localization.LocalizableStrings.Messages["PleaseUseTheSoftwareApplication"]}";

                this.ConnectionController.ForceImmediateDisconnection(message);
            }
        }

        /// <summary>
        /// Only the panel is released here, and event subscriptions are released by Unload.
        /// </summary>
        public void Dispose()
        {
            this.Panel?.Dispose();
        }
    }
}
