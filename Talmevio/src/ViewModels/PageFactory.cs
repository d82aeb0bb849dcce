/*
 * Builds the ordered list of navigation rows for one lighting device and keeps the page view
 * models behind those rows, so that device replies can be routed to the right page. The
 * constructor chooses one of three layouts from the device description: new-generation DALI,
 * classic DALI, or plain light controller. It appends rows in a fixed order and then numbers every
 * row by its position. The per-output DALI view models are also kept in AddressesAndGroups in
 * channel order, and the status and emergency callbacks index that list by the reply's channel
 * number. The filter and the command sender are initialised with the description before any page
 * is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Extension.DALI.Interfaces;
using Extension.DALI.Communication;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base;
using Status = Extension.DALI.Model.Status;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ViewModels.All;
using lanleLor.Talmevio.ViewModels.Dali;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Talmevio.ViewModels.Dali.DeviceTab;
using lanleLor.Talmevio.ViewModels.Dali.Detail;
using lanleLor.Talmevio.ViewModels.LightController;
using lanleLor.Talmevio.ViewModels.Navigation;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// The factory is itself the navigation collection, so the view can bind to it directly. Ids
    /// are assigned only once, at the end of the constructor, so a row added afterwards would get
    /// no index-based Id.
    /// </summary>
    public class PageFactory : ObservableCollection<LightNavigationRowViewModel>, IStatusReceiver, IEmergencyReceiver, IDisposable
    {
        private readonly INewDaliGenerationCommunicationFilter _newDaliGenerationCommunicationFilter;
        private readonly IMessageBoxService _messageBox;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISimulationMode _simulationMode;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly ICommandSender _commandSender;
        private readonly ICommunicationControllerService _communicationControllerService;
        private readonly IDaliItemsDataManager _daliItemsDataManager;
        private readonly IPropertiesToBeRefreshedProvider _propertiesToBeRefreshedProvider;
        private readonly IDispatcherService _dispatcherService;
        private readonly DataExtension _dataExtension;
        private readonly LightDeviceDescription _description;
        private readonly DaliCommandsManager _commandsManager;
        private readonly ReadTimeoutManagerViewModel _readTimeoutManagerViewModel;
        private readonly TalmevioViewModel.Factory _talmevioViewModelFactory;

        /// <summary>
        /// Set only by AddDetailTab on new-generation devices; on other devices DeviceDetailsPages
        /// returns null.
        /// </summary>
        private DevicesDetailsContainerViewModel _detailsContainerViewModel;

        /// <summary>
        /// Each page property stays null when the chosen layout does not build that page, for
        /// example Device on a plain light controller, or All when HasAllView is false.
        /// </summary>
        public IDaliDeviceViewModel Device { get; private set; }
        public IAllViewModel All { get; private set; }
        public IEmergencyViewModel Emergency { get; private set; }
        /// <summary>
        /// Indexed by DALI channel. Classic devices add channel 0 first and channel 1 last, while
        /// new-generation devices copy their outputs in the order OutputsViewModel holds them.
        /// </summary>
        public List<DaliAddressesAndGroupsViewModel> AddressesAndGroups { get; }
        public MultipleDaliAddressesAndGroupsViewModel MultipleDaliAddressesAndGroups { get; private set; }
        public List<TalmevioViewModel> LightControllerTabs { get; private set; }
        public DevicesDetailsContainerViewModel DeviceDetailsPages { get { return _detailsContainerViewModel; } }

        /// <summary>
        /// Autofac delegate factory: callers pass these three values and the container supplies the
        /// remaining constructor parameters.
        /// </summary>
        public delegate PageFactory Factory(LightDeviceDescription description, DaliCommandsManager commandsManager, ReadTimeoutManagerViewModel readTimeoutManagerViewModel);

        public PageFactory(IMessageBoxService messageBox, IEventAggregator eventAggregator, ISimulationMode simulationMode,
            TalmevioViewModel.Factory talmevioViewModelFactory, DataExtension dataExtension, LightDeviceDescription description, DaliCommandsManager commandsManager,
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel, INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter, IConfigurationProvider configurationProvider, ICommandSender commandSender,
            ICommunicationControllerService communicationControllerService, IDaliItemsDataManager daliItemsDataManager, IDispatcherService dispatcherService
            )
        {
            _newDaliGenerationCommunicationFilter = newDaliGenerationCommunicationFilter;
            _messageBox = messageBox;
            _eventAggregator = eventAggregator;
            _simulationMode = simulationMode;
            _description = description;
            _commandsManager = commandsManager;
            _readTimeoutManagerViewModel = readTimeoutManagerViewModel;
            _talmevioViewModelFactory = talmevioViewModelFactory;
            _dataExtension = dataExtension;
            _configurationProvider = configurationProvider;
            _commandSender = commandSender;
            _communicationControllerService = communicationControllerService;
            _daliItemsDataManager = daliItemsDataManager;
            // Built here rather than injected, and shared by every channel view model of this
            // device.
            _propertiesToBeRefreshedProvider = new PropertiesToBeRefreshedProvider(_description.IsDaliNewGeneration, _description.DaliParams?.IsOldCommunicationModel ?? false);
            _dispatcherService = dispatcherService;
            AddressesAndGroups = new List<DaliAddressesAndGroupsViewModel>();

            // Both are initialised before the page view models below are created, because those
            // view models receive them.
            _newDaliGenerationCommunicationFilter.Initialize(description);
            _commandSender.Initialize(description);

            // New generation is checked first, so a description with both flags set takes the
            // new-generation layout.
            if (description.IsDaliNewGeneration)
            {
                CreateNewGenerationDaliDevice();
            }
            else if (description.IsDali)
            {
                CreateDaliDevice();
            }
            else
            {
                CreateLightControllerDevice();
            }
            // Numbers each row by its position in the collection. Example: a classic two-output
            // DALI device with emergency light and an All view but no light controller yields
            // Device 0, DALI - A 1, All 2, Emergency 3, DALI - B 4.
            Enumerable.Range(0, Count).ToList().ForEach(i => Items[i].Id = i);
        }

        private void CreateLightControllerDevice()
        {
            // AddLightControllerTabs returns at once when IsLightController is false, so such a
            // device ends with only the All row, or with no rows at all when HasAllView is also
            // false.
            AddAllTab();
            AddLightControllerTabs(_description.NumberOfGroups);
        }

        private void CreateDaliDevice()
        {
            AddDeviceTab();
            AddDaliChannel(0);
            AddAllTab();
            if (_description.HasEmergencyLight)
            {
                AddEmergencyLightTab();
            }
            if (_description.IsLightController)
            {
                AddLightControllerTabs(_description.NumberOfGroups);
            }
            // Channel 1 is appended after the All, emergency and group rows, yet it still lands at
            // AddressesAndGroups index 1 because channel 0 was added first.
            if (_description.DaliParams.NumberOfOutputs == 2)
            {
                AddDaliChannel(1);
            }
        }

        private void CreateNewGenerationDaliDevice()
        {
            AddDeviceTab();
            AddMultipleDaliChannels();
            AddAllTab();
            AddDetailTab();
            AddEmergencyTab();
        }

        private void AddEmergencyLightTab()
        {
            // Sets Emergency for the classic layout; the new-generation layout sets it in
            // AddEmergencyTab instead.
            var emergenvyViewModel = new lanleLor.Talmevio.ViewModels.EmergencyLight.DaliEmergencyViewModel(_messageBox, _eventAggregator, _commandsManager);
            Emergency = emergenvyViewModel;
            Add(new LightNavigationRowViewModel
            {
                Caption = (string)LocalizableStrings.Messages["Emergency"],
                ViewModel = emergenvyViewModel,
                Level = 0,
                IsSelected = false,
                Visibility = System.Windows.Visibility.Visible,
                IsGroupHeader = false
            });
        }

        private void AddDeviceTab()
        {
            if(_description.IsDaliNewGeneration)
            {
                var generalTabViewModel = new NewDaliGenerationDeviceViewModel(_description, _messageBox, _eventAggregator, _commandsManager, _newDaliGenerationCommunicationFilter, _daliItemsDataManager, _communicationControllerService);

                Device = generalTabViewModel;
                // Only the new-generation General row starts selected; the classic Device row does
                // not.
                Add(new LightNavigationRowViewModel()
                {
                    Caption = (string)LocalizableStrings.Messages["General"],
                    ViewModel = generalTabViewModel,
                    Level = 0,
                    IsSelected = true,
                    Visibility = System.Windows.Visibility.Visible,
                    IsGroupHeader = false
                });
            } else
            {
                var generalTabViewModel = new DaliDeviceViewModel(_messageBox, _eventAggregator, _commandsManager, _description);
                Device = generalTabViewModel;
                Add(new LightNavigationRowViewModel()
                {
                    Caption = (string)LocalizableStrings.Messages["Device"],
                    ViewModel = generalTabViewModel,
                    Level = 0,
                    IsSelected = false,
                    Visibility = System.Windows.Visibility.Visible,
                    IsGroupHeader = false
                });
            }
        }

        private void AddAllTab()
        {
            // Without an All view, All stays null and OnEmergencyCapable skips it.
            if (!_description.HasAllView)
                return;

            var allCaption = (string)LocalizableStrings.Messages["All"];
            if (_description.IsDaliNewGeneration)
            {
                All = new AllViewModelPropertiesNewDaliGenerationContainer(_eventAggregator, _description, _commandsManager, _newDaliGenerationCommunicationFilter, _configurationProvider, _communicationControllerService, _daliItemsDataManager, _dispatcherService);
                allCaption = LocalizableStrings.Messages["Overview"].ToString();
            }
            else if (_description.AllViewParams.SupportsNewProperties)
            {
                All = new AllViewModelNewProperties(_eventAggregator, _description, _commandsManager, _dispatcherService);
            }
            else
            {
                All = new AllViewModelOldProperties(_eventAggregator, _description, _commandsManager, _dataExtension, _dispatcherService);
            }

            Add(new LightNavigationRowViewModel
            {
                Caption = allCaption,
                ViewModel = (ViewModelBase)All,
                Level = _description.HasEmergencyLight ? 0 : 1,
                IsSelected = false,
                Visibility = System.Windows.Visibility.Visible,
                IsGroupHeader = false
            });
        }

        private void AddDetailTab()
        {
            // Kept in a field so that DeviceDetailsPages can expose it.
            _detailsContainerViewModel = new DevicesDetailsContainerViewModel(_description, _newDaliGenerationCommunicationFilter, _configurationProvider, _commandSender, _eventAggregator, _daliItemsDataManager, _dispatcherService, _communicationControllerService.ControllerInstance);
            Add(new LightNavigationRowViewModel()
            {
                ViewModel = _detailsContainerViewModel,
                Caption = LocalizableStrings.Messages["Detail"].ToString(),
                Visibility = System.Windows.Visibility.Visible,
                IsSelected = false
            });
        }

        private void AddEmergencyTab()
        {
            var container = new lanleLor.Talmevio.ViewModels.Dali.Emergency.EmergencyOverviewContainerViewModel(_description, _newDaliGenerationCommunicationFilter, _commandSender, _eventAggregator, _communicationControllerService.ControllerInstance);
            Emergency = container;
            Add(new LightNavigationRowViewModel()
            {
                Caption = LocalizableStrings.Messages["Emergency"].ToString(),
                ViewModel = container,
                Visibility = System.Windows.Visibility.Visible,
                IsSelected = false
            });
        }

        private void AddMultipleDaliChannels()
        {
            MultipleDaliAddressesAndGroups = new MultipleDaliAddressesAndGroupsViewModel(_messageBox, _eventAggregator, _simulationMode, _description,
                _commandsManager, _readTimeoutManagerViewModel, _newDaliGenerationCommunicationFilter, _propertiesToBeRefreshedProvider, _communicationControllerService.ControllerInstance, _configurationProvider, _daliItemsDataManager, _dispatcherService);

            // Each output tab's Content is cast to the per-output view model, and content of any
            // other type throws InvalidCastException. The list then serves the status callbacks
            // the same way it does for classic channels.
            AddressesAndGroups.AddRange(MultipleDaliAddressesAndGroups.OutputsViewModel.Items.Select(i => (DaliAddressesAndGroupsViewModel)i.Content));

            // A single group-header row stands for all outputs, whereas classic devices get one
            // row per channel.
            Add(new LightNavigationRowViewModel
            {
                Caption = "DALI",
                ViewModel = MultipleDaliAddressesAndGroups,
                Level = 0,
                IsSelected = false,
                Visibility = System.Windows.Visibility.Visible,
                IsGroupHeader = true
            });
        }

        private void AddDaliChannel(byte channel)
        {
            var daliAddressesAndGroups = new DaliAddressesAndGroupsViewModel(_messageBox, _eventAggregator,
                _simulationMode, _description, channel, _commandsManager, _readTimeoutManagerViewModel, _propertiesToBeRefreshedProvider, _communicationControllerService.ControllerInstance, _configurationProvider, _newDaliGenerationCommunicationFilter,_daliItemsDataManager,_dispatcherService);

            AddressesAndGroups.Add(daliAddressesAndGroups);

            // 65 is 'A', so channel 0 gives DALI - A and channel 1 gives DALI - B.
            var caption = string.Format("DALI - {0}", (char)(65 + channel));
            Add(new LightNavigationRowViewModel
            {
                Caption = caption,
                ViewModel = daliAddressesAndGroups,
                Level = 0,
                IsSelected = false,
                Visibility = System.Windows.Visibility.Visible,
                IsGroupHeader = true,
                DaliChannel = channel
            });
        }

        private void AddLightControllerTabs(int noOfChannels)
        {
            if (!_description.IsLightController)
                return;

            // Each group row gets its own SensorValuesViewModel over the same DataExt. With zero
            // groups, Range yields nothing and no rows are added.
            Enumerable.Range(0, noOfChannels).ToList().ForEach(i => Add(GetLightControllerViewModel(new SensorValuesViewModel(_dataExtension.DataExt), i)));

            // Scans the whole collection, so the list holds the group view models in row order.
            // When this method returns early, the property stays null.
            LightControllerTabs = (from i in this
                                   where i.ViewModel is TalmevioViewModel
                                   select i.ViewModel as TalmevioViewModel).ToList();
        }

        private LightNavigationRowViewModel GetLightControllerViewModel(SensorValuesViewModel sensorValueViewModel, int i)
        {
            return new LightNavigationRowViewModel
            {
                Caption = GetTalmevioChannelName(i),
                ViewModel = _talmevioViewModelFactory(i, _description.LightControllerParams, sensorValueViewModel, _commandsManager),
                Level = 1,
                IsSelected = false,
                Visibility = System.Windows.Visibility.Visible,
                IsGroupHeader = false
            };
        }

        private string GetTalmevioChannelName(int i)
        {
            // Example: i = 0 gives A on a plain light controller and G1 on a DALI device. The
            // invariant culture keeps the digits independent of the user's locale.
            if (!_description.IsDali)
                return ((char)(65 + i)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            else
                return "G" + (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #region IStatusReceiver
        public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            // New-generation devices ignore this reply here.
            if (_description.IsDaliNewGeneration)
                return;

            AddressesAndGroups?.ForEach(davm =>
            {
                // Every channel view model receives the same three UsedDevices sets.
                davm.SetDeviceStatuses(usedAddresses.UsedDevices, lampFailures.UsedDevices, slaveFailures.UsedDevices);
            });
        }

        /// <summary>
        /// The empty handlers that follow satisfy IStatusReceiver; replies of these kinds do not
        /// reach the pages through this class.
        /// </summary>
        public void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
        }

        public void OnStatuses(IEnumerable<Status> satuses)
        {
        }

        public void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
        {
        }

        public void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures)
        {
        }

        public void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures)
        {
        }

        public void OnFramingErrors(byte channel, IEnumerable<int> slavesFramingIndicatorsMap)
        {
        }

        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
        }

        public void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            if (_description.IsDaliNewGeneration)
                return;

            // The reply's Channel is used as a list index, so a channel beyond the outputs that
            // were built throws ArgumentOutOfRangeException.
            AddressesAndGroups?[slavesInGroup.Channel].OnSlavesInGroup(slavesInGroup, groupId);
        }

        public void OnSlavesOnOff(Response slavesOnOffResponse)
        {
            // There is no new-generation guard here, so this reply also reaches new-generation
            // outputs, indexed the same way.
            AddressesAndGroups?[slavesOnOffResponse.Channel].OnSlavesOnOff(slavesOnOffResponse);
        }

        public void OnSlaveCompare(Response slaveCompareResponse)
        {
        }

        public void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict)
        {
        }

        public void OnChannelStatus(ChannelStatus channelStatus)
        {
        }

        public void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled)
        {
        }
        #endregion

        #region IEmergencyReceiver
        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
            // Updates the channel page and, when an All page exists, its emergency-capable markers
            // for that channel.
            AddressesAndGroups?[emergencyCapableResponse.Channel].SetEmergencyLight(emergencyCapableResponse.UsedDeviceIds);
            All?.SetEmergencyCapableDevices(emergencyCapableResponse.Channel, emergencyCapableResponse.UsedDeviceIds);
        }

        /// <summary>
        /// The remaining emergency replies are accepted without any effect here.
        /// </summary>
        public void OnConvertersEnabled(Response converterEnabledResponse)
        {
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Releases only the shared data manager, and the cast throws InvalidCastException if the
        /// injected instance does not implement IDisposable. Page view models are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            _daliItemsDataManager.Dispose();
        }
        #endregion
    }
}
