/*
 * Mirrors one lighting channel on screen as a set of address tiles (Addresses) and group tiles
 * (Groups), and turns installer clicks into group membership changes and device commands. Click
 * handlers select a tile, light up related tiles through LampStatus and IsInSelectedGroup, and
 * send select, add or remove commands through the commands manager. Membership edits go through
 * InternalAddRemoveAddressToGroup, which may also move addresses into or out of the last group
 * when AutoAssignmentToLastGroup is on, then publishes DaliGroupChangedEvent. Device reports come
 * in through the On* receiver methods and overwrite tile flags such as lamp status, failures,
 * emergency light, monitoring and framing errors. Group membership is stored as address ids in
 * each group, and these ids are used directly as indexes into Addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Base;
using Status = Extension.DALI.Model.Status;
using lanleLor.Base.Interfaces;
using Extension.DALI.Model;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ViewModels.Dali.Buttons;
using Extension.DALI.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    /// <summary>
    /// Receives emergency and status reports through the IEmergencyReceiver and IStatusReceiver
    /// callbacks below, so the tiles follow what the device reports between user actions.
    /// </summary>
    public class DaliAddressesAndGroupsViewModel : DaliChannelViewModelBase, IEmergencyReceiver, IStatusReceiver
    {
        public IEventAggregator EventAggregator { get; }
        public ISimulationMode SimulationMode { get; }
        public LightDeviceDescription Description { get; }
        public DaliAddressCollectionViewModel Addresses { get; }
        public DaliGroupsCollectionViewModel Groups { get; }
        public LegendViewModel Legend { get; }

        private readonly DaliCommandsManager _commandsManager;
        private readonly IMessageBoxService _messageBox;
        private readonly DaliDeviceParams _deviceParams;
        private bool _isConfigurationMode;
        private bool _autoAssignmentToLastGroup;
        private DaliAddressViewModel _currentSelectedAddress;
        private DaliGroupViewModel _currentSelectedGroup;
        /// <summary>
        /// Countdown of reads of BlockDeviceStatusesRefresh; each read lowers it by one until zero.
        /// </summary>
        private int _blockDeviceStatusesRefresh;
        private bool _hasLegend;
        private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
        private readonly IDaliItemsDataManager _daliItemsDataManager;

        /// <summary>
        /// The address takes precedence if both are set, though SetCurrentSelectedAddress and
        /// SetCurrentSelectedGroup clear the other side, so normally at most one is non-null.
        /// </summary>
        public TileViewModel CurrentSelectedTile => (TileViewModel) CurrentSelectedAddress ?? CurrentSelectedGroup;

        public bool IsConfigurationMode
        {
            get => _isConfigurationMode;
            // There is no equality check, so setting false while already false still sends
            // DeselectChannel (when an address is selected) and clears every tile again.
            set
            {
                _isConfigurationMode = value;
                OnPropertyChanged(() => IsConfigurationMode);
                if (!_isConfigurationMode)
                {
                    if (CurrentSelectedAddress != null) _commandsManager.DeselectChannel(Channel);
                    DeselectCurrentTile();
                }
            }
        }

        public DaliButtonsViewModelBase Buttons { get; }
        public bool AutoAssignmentToLastGroup
        {
            get => _autoAssignmentToLastGroup;
            set
            {
                if (_autoAssignmentToLastGroup == value) return;
                _autoAssignmentToLastGroup = value;
                OnPropertyChanged(() => AutoAssignmentToLastGroup);
            }
        }

        public DaliAddressViewModel CurrentMouseOverTile { get; set; }

        public DaliAddressViewModel CurrentSelectedAddress
        {
            get => _currentSelectedAddress;
            set
            {
                _currentSelectedAddress = value;
                OnPropertyChanged(() => CurrentSelectedAddress);
                // HasSelelectedTile is recomputed from both selections on every assignment, and
                // CurrentSelectedTile is raised too because it is derived from this property.
                HasSelelectedTile = value != null || CurrentSelectedGroup != null;
                OnPropertyChanged(() => HasSelelectedTile);
                OnPropertyChanged(() => CurrentSelectedTile);
            }
        }

        public DaliGroupViewModel CurrentSelectedGroup
        {
            get => _currentSelectedGroup;
            private set
            {
                _currentSelectedGroup = value;
                OnPropertyChanged(() => CurrentSelectedGroup);
                HasSelelectedTile = value != null || CurrentSelectedAddress != null;
                OnPropertyChanged(() => HasSelelectedTile);
                OnPropertyChanged(() => CurrentSelectedTile);
            }
        }

        public bool HasSelelectedTile { get; private set; }

        /// <summary>
        /// Group members are address ids used as indexes into Addresses, so every id in a group
        /// must be a valid index there.
        /// </summary>
        public bool HasLampFailures(DaliGroupViewModel group) => 
            group.Addresses.Any(i => Addresses[i].LampStatus == LampStatus.LampFailure);
        public bool HasLostBallasts(DaliGroupViewModel group) => 
            group.Addresses.Any(i => Addresses[i].LampStatus == LampStatus.SlaveFailure);

        public bool HasLegend
        {
            get => _hasLegend;
            private set
            {
                _hasLegend = value;
                OnPropertyChanged(() => HasLegend);
            }
        }

        /// <summary>
        /// Setting true arms a countdown of 3 and each read spends one. Trace: set true gives 3;
        /// first read gives 2 and returns true; second read gives 1 and returns true; third read
        /// gives 0 and returns false. So the next two SetDeviceStatuses calls are skipped and the
        /// third one goes through. Setting false clears it at once.
        /// </summary>
        public bool BlockDeviceStatusesRefresh
        {
            private get
            {
                if (_blockDeviceStatusesRefresh > 0) _blockDeviceStatusesRefresh--;
                return _blockDeviceStatusesRefresh != 0;
            }
            set => _blockDeviceStatusesRefresh = value ? 3 : 0;
        }

        /// <summary>
        /// The Buttons view model type is chosen by description.IsDaliNewGeneration, and the same
        /// flag decides HasLegend and whether GetBrightness asks the items data manager first.
        /// </summary>
        public DaliAddressesAndGroupsViewModel(
            IMessageBoxService messageBox, IEventAggregator eventAggregator, ISimulationMode simulationMode,
            LightDeviceDescription description, byte channel, DaliCommandsManager commandsManager,
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel, 
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider, ICommunicationController communicationController,
            IConfigurationProvider configurationProvider, INewDaliGenerationCommunicationFilter communicationFilter,
            IDaliItemsDataManager daliItemsDataManager, IDispatcherService dispatcherService)
        {
            Description = description;
            EventAggregator = eventAggregator;
            SimulationMode = simulationMode;

            Channel = channel;
            _commandsManager = commandsManager;
            _deviceParams = description.DaliParams;
            _messageBox = messageBox;
            _daliItemsDataManager = daliItemsDataManager;
            _communicationFilter = communicationFilter;

            Addresses = new DaliAddressCollectionViewModel(this, commandsManager, EventAggregator, configurationProvider, 
                description.IsDaliNewGeneration, communicationFilter);
            Groups = new DaliGroupsCollectionViewModel(this, (byte) Description.NumberOfGroups, configurationProvider, communicationFilter);

            HasLegend = description.IsDaliNewGeneration;

            if (description.IsDaliNewGeneration)
            {
                Buttons = new NewDaliGenerationButtonsViewModel(this, EventAggregator, description, 
                    messageBox, simulationMode, commandsManager, readTimeoutManagerViewModel, 
                    propertiesToBeRefreshedProvider, communicationController, _communicationFilter, dispatcherService);
            }
            else
            {
                Buttons = new DaliButtonsViewModel(this, _messageBox, EventAggregator, SimulationMode, commandsManager,
                    Description, readTimeoutManagerViewModel, propertiesToBeRefreshedProvider, communicationController,
                    _communicationFilter, dispatcherService);
            }

            // The legend tile sets every indicator, so it can show each marker the address tiles
            // can carry.
            Legend = new LegendViewModel(17, this, configurationProvider, communicationFilter)
            {
                LampStatus = LampStatus.Off,
                HasFramingErrors = true,
                IsMonitored = true,
                SlaveModeConfiguration = SlaveMode.SlaveAddressing,
                SlaveModeState = SlaveMode.SlaveAddressing,
                HasConverterEnabled = true,
                HasEmergencyLight = true
            };
        }

        public void SetGroupName(int group, string name) => Groups[group].FullCaption = name;

        /// <summary>
        /// The three lists are indexed by address Id, so each must hold at least one entry past the
        /// largest Id. An unused address also has its emergency light flag cleared, because
        /// SetEmergencyLight leaves tiles whose LampStatus is None untouched.
        /// </summary>
        public void SetDeviceStatuses(IList<bool> usedAddresses, IList<bool> lampFailures, IList<bool> slaveFailures)
        {
            if (BlockDeviceStatusesRefresh) return;
            Addresses.ForEach(current =>
            {
                current.LampStatus = SetLampStatus(current, usedAddresses[current.Id], lampFailures[current.Id], slaveFailures[current.Id]);
                if (!usedAddresses[current.Id]) current.HasEmergencyLight = false;
            });
        }

        /// <summary>
        /// Checks run in priority order: a lamp failure beats a slave failure, and either beats
        /// presence. A present lamp that was On stays On; any other present lamp becomes Off,
        /// including one that had a failure before. Example: hasLamp true, no failures, previous
        /// LampFailure gives Off. No lamp and no failures gives None.
        /// </summary>
        private static LampStatus SetLampStatus(TileViewModel current, bool hasLamp, bool hasLampFailure, bool hasSlaveFailure)
        {
            if (hasLampFailure) return LampStatus.LampFailure;
            if (hasSlaveFailure) return LampStatus.SlaveFailure;
            if (hasLamp && current.LampStatus == LampStatus.On) return LampStatus.On;
            if (!hasLamp) return LampStatus.None;
            return LampStatus.Off;
        }

        /// <summary>
        /// Matched by position: the n-th entry of the map goes to the address at index n.
        /// </summary>
        public void SetEnabledConverters(IEnumerable<bool> enabledConvertersMap)
        {
            var offset = 0;
            foreach (var element in enabledConvertersMap) Addresses[offset++].HasConverterEnabled = element;
        }

        /// <summary>
        /// First throws when no group has Selected set, so a group must be selected before this
        /// overload is called.
        /// </summary>
        public void AddRemoveAddressToGroup(DaliAddressViewModel address, bool sendCommand = true)
        {
            AddRemoveAddressToGroup(address, Groups.First(i => i.Selected), sendCommand);
        }

        public void AddRemoveAddressToGroup(DaliAddressViewModel address, DaliGroupViewModel selectedGroup, bool sendCommand = true)
        {
            InternalAddRemoveAddressToGroup(selectedGroup, address, sendCommand);
        }

        public void AddRemoveAddressToGroup(DaliGroupViewModel group, bool sendCommand = true)
        {
            AddRemoveAddressToGroup(group, Addresses.First(i => i.Selected), sendCommand);
        }

        private void AddRemoveAddressToGroup(DaliGroupViewModel group, DaliAddressViewModel selectedAddress, bool sendCommand)
        {
            InternalAddRemoveAddressToGroup(group, selectedAddress, sendCommand);
        }

        /// <summary>
        /// Toggles membership: an address already in the group is removed, otherwise it is added.
        /// sendCommand only governs the removal path; on the add path, AddGroup and SelectGroup are
        /// sent whenever the add succeeds.
        /// </summary>
        private void InternalAddRemoveAddressToGroup(DaliGroupViewModel group, DaliAddressViewModel address, bool sendCommand)
        {
            bool response;
            var id = address.Id;
            if (group.Addresses.Contains(id))
            {
                RemoveAddressFromGroup(address, group);
                if (sendCommand)
                {
                    _commandsManager.RemoveGroup((byte) id, (byte) group.Id);
                    _commandsManager.SelectGroup((byte) group.Id);
                }
                response = true;
            }
            else
            {
                // False here means the user cancelled moving the address out of its other groups,
                // so nothing was added and no command is sent.
                response = AddAddressToGroup(address, group);
                if (response)
                {
                    _commandsManager.AddGroup((byte) id, (byte) group.Id);
                    _commandsManager.SelectGroup((byte) group.Id);
                }
            }
            // Runs even when the add was refused, so IsInGroup and SlaveModeState always match the
            // group's current id list. An address in the group gets SlaveChannel, otherwise
            // SlaveAddressing.
            address.IsInGroup = group.Addresses.Contains(id);
            address.SlaveModeState = address.IsInGroup ? SlaveMode.SlaveChannel : SlaveMode.SlaveAddressing;
            if (!response) return;
            SetFailures(address);
            // Groups.Last is passed along with the changed group, since automatic assignment may
            // have changed its membership as well.
            EventAggregator.GetEvent<DaliGroupChangedEvent>().Publish(new GroupChangedEventArgs(group, Groups.Last));
        }

        /// <summary>
        /// Removing the last member sets the group's LampStatus to None, which marks it as an empty
        /// group rather than an unlit one.
        /// </summary>
        private void RemoveAddressFromGroup(DaliAddressViewModel address, DaliGroupViewModel group)
        {
            group.Addresses.Remove(address.Id);
            if (!group.Addresses.Any())
            {
                group.LampStatus = LampStatus.None;
            }
            if (group.Selected)
            {
                address.SwitchOff();
                address.IsInSelectedGroup = false;
            }
            if (address.Selected)
            {
                group.SwitchOff();
                group.IsInSelectedGroup = false;
            }
            // With automatic assignment on, an address left in no group is parked in the last
            // group. This is skipped when the removed group is itself the last one, so the address
            // is not put straight back.
            if (AutoAssignmentToLastGroup && !this.BallastIsInAnyGroup(address) && !group.IsTheLastGroup)
            {
                Groups.Last.Addresses.Add(address.Id);
                if (address.Selected) Groups.Last.LampStatus = LampStatus.On;
            }
            // Removal through this path hides the group's add/remove button for an address
            // configured as SlaveAddressing.
            if (address.SlaveModeConfiguration == SlaveMode.SlaveAddressing) group.AddRemoveButtonVisible = Visibility.Collapsed;
            Buttons.CheckIfHasOverlappingGroups();
        }

        /// <summary>
        /// Returns false only when the user declines to remove the address from its current groups
        /// on a device without overlapping group support.
        /// </summary>
        private bool AddAddressToGroup(DaliAddressViewModel address, DaliGroupViewModel group)
        {
            // RemoveFromTheOtherGroups asks the user and then runs the full removal path for each
            // group, sending commands and publishing events, before the add continues.
            if (!_deviceParams.OverlappingGroupsCapable && this.BallastIsInAnyGroup(address))
                if (!RemoveFromTheOtherGroups(address)) return false;
            group.Addresses.Add(address.Id);
            if (address.Selected)
            {
                group.LampStatus = LampStatus.On;
                group.IsInSelectedGroup = true;
            }
            if (group.Selected)
            {
                if (address.LampStatus == LampStatus.Off) address.LampStatus = LampStatus.On;
                address.IsInSelectedGroup = true;
            }
            // The address was just added, so BallastIsInAnyGroup holds here and the branch runs
            // whenever the target is not the last group. Then the address leaves the last group,
            // which shows Off if others remain and None if it is now empty.
            if (AutoAssignmentToLastGroup && !group.IsTheLastGroup && this.BallastIsInAnyGroup(address) )
            {
                Groups.Last.Addresses.Remove(address.Id);
                Groups.Last.LampStatus = Groups.Last.Addresses.Any() ? LampStatus.Off : LampStatus.None;
                Groups.Last.IsInSelectedGroup = false;
            }
            Buttons.CheckIfHasOverlappingGroups();
            return true;
        }

        /// <summary>
        /// Selection, lamp changes and the SelectAddress command happen only in configuration mode.
        /// The button visibility below is updated in either mode.
        /// </summary>
        public void SelectAddressOnClick(DaliAddressViewModel selectedBallast)
        {
            var canSelect = IsConfigurationMode;
            if(canSelect)
            {
                DeselectCurrentTile();
                selectedBallast.Selected = true;
                if (selectedBallast.LampStatus == LampStatus.Off) selectedBallast.LampStatus = LampStatus.On;
                Groups.ForEach(i =>
                {
                    i.IsInSelectedGroup = GetIsInGroup(selectedBallast.Id, i);
                });
                Groups.Where(i => i.IsInSelectedGroup)
                      .ToList().ForEach(e => { e.LampStatus = LampStatus.On; });

                _commandsManager.SelectAddress((byte) selectedBallast.Id, _deviceParams.IsDgs11);
            }
            // For an address not configured as SlaveAddressing, the group add/remove buttons
            // follow canSelect, except on the last group while automatic assignment is on. For a
            // SlaveAddressing address assigned to a group, only its own groups show the button.
            if (selectedBallast.SlaveModeConfiguration != SlaveMode.SlaveAddressing)
                Groups.Where(IsGroupSelectable).ToList()
                    .ForEach(i => i.AddRemoveButtonVisible = canSelect ? Visibility.Visible : Visibility.Collapsed);
            else if (selectedBallast.IsInSlaveModeAndIsAssignedToGroup)
                GetGroupsForAddress(selectedBallast).ForEach(i => i.AddRemoveButtonVisible = Visibility.Visible);
            Addresses.ForEach(i => i.AddRemoveButtonVisible = Visibility.Collapsed);
        }

        /// <summary>
        /// While automatic assignment is on, the last group's membership is maintained by the add
        /// and remove paths, so it is not offered for manual editing.
        /// </summary>
        private bool IsGroupSelectable(DaliGroupViewModel group)
        {
            return !group.IsTheLastGroup || !AutoAssignmentToLastGroup;
        }

        /// <summary>
        /// Clicking a group that is already selected does nothing. Address add/remove buttons
        /// appear only in configuration mode, on a group that can be selected and for addresses not
        /// configured as SlaveAddressing.
        /// </summary>
        public void SelectGroupOnClick(DaliGroupViewModel selectedGroup)
        {
            if (selectedGroup.Selected) return;
            var selectVisibleTiles = IsConfigurationMode;
            var canShowAddRemoveButtons = IsConfigurationMode && IsGroupSelectable(selectedGroup);
            if (selectVisibleTiles)
            {
                DeselectCurrentTile();
                selectedGroup.Selected = true;
                // Off becomes On; any other status, including On and the failure states, becomes
                // None.
                selectedGroup.LampStatus = selectedGroup.LampStatus == LampStatus.Off ? LampStatus.On : LampStatus.None;
                selectedGroup.Addresses.ToList().ForEach(i => Addresses[i].IsInSelectedGroup = true);
                // Address indexes 0 to 63 that are not in the group get their highlight cleared,
                // so every one of these indexes must exist in Addresses.
                Enumerable.Range(0, 64).Except(selectedGroup.Addresses).ToList().ForEach(i => Addresses[i].IsInSelectedGroup = false);
                Addresses.Where(i => i.IsInSelectedGroup && i.LampStatus == LampStatus.Off)
                         .ToList().ForEach(i => { i.LampStatus = LampStatus.On; });
                _commandsManager.SelectGroup((byte)selectedGroup.Id);
            }
            Addresses.ForEach(i => i.AddRemoveButtonVisible = (i.SlaveModeConfiguration != SlaveMode.SlaveAddressing && canShowAddRemoveButtons) ? Visibility.Visible : Visibility.Collapsed);
            Groups.ForEach(i => i.AddRemoveButtonVisible = Visibility.Collapsed);
        }

        /// <summary>
        /// Clears the current tile's own selection first, then resets highlight, buttons and lamp
        /// state on every tile.
        /// </summary>
        public void DeselectCurrentTile()
        {
            CurrentSelectedTile?.SetCurrentSelectedTile(false);
            Groups.ForEach(DeselectTile);
            Addresses.ForEach(DeselectTile);
        }

        public void DeselectTile(TileViewModel tile)
        {
            tile.IsInSelectedGroup = false;
            tile.AddRemoveButtonVisible = Visibility.Collapsed;
            tile.SwitchOff();
        }

        /// <summary>
        /// Here IsInGroup serves as the hover highlight, which the mouse-enter handlers set and
        /// these handlers reset.
        /// </summary>
        public void DeselectGroupsOnMouseLeave()
        {
            CurrentMouseOverTile = null;
            Groups.ForEach(i => { i.IsInGroup = false;});
        }

        public void DeselectAddressesOnMouseLeave()
        {
            CurrentMouseOverTile = null;
            Addresses.ForEach(i => { i.IsInGroup = false; });
        }

        /// <summary>
        /// Resolves to the instance GetIsInGroup, whose int argument is a group id looked up in
        /// Groups.
        /// </summary>
        public void SelectAddressesOnMouseEnter(DaliGroupViewModel @group)
        {
            Addresses.ForEach(i => { i.IsInGroup = GetIsInGroup(group.Id, i); });
        }

        private bool GetIsInGroup(int id, DaliAddressViewModel addressViewModel)
        {
            return Groups[id].Addresses.Contains(addressViewModel.Id);
        }

        /// <summary>
        /// Resolves to the static GetIsInGroup, whose int argument is an address id checked against
        /// the given group.
        /// </summary>
        public void SelectGroupsOnMouseEnter(DaliAddressViewModel address)
        {
            CurrentMouseOverTile = address;
            Groups.ForEach(i => { i.IsInGroup = GetIsInGroup(address.Id, i); });
        }

        /// <summary>
        /// Uses the same membership test as the instance overload, but with the roles of id and
        /// tile reversed.
        /// </summary>
        internal static bool GetIsInGroup(int id, DaliGroupViewModel groupViewModel)
        {
            return groupViewModel.Addresses.Contains(id);
        }

        public override void Unload()
        {
            Addresses.Unload();
            Groups.Unload();
            Buttons.Unload();
            base.Unload();
        }

        public List<DaliGroupViewModel> GetGroupsForAddress(DaliAddressViewModel address)
        {
            return Groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
        }

        /// <summary>
        /// New-generation devices use the brightness stored by the items data manager when it has
        /// one. Otherwise the brightness follows lamp status: Off gives BrightnessUnselected, On
        /// gives BrightnessSelected, and anything else gives 0.
        /// </summary>
        public int GetBrightness(DaliAddressViewModel address)
        {
            if (Description.IsDaliNewGeneration)
            {
                byte? b = _daliItemsDataManager.GetBrightness(Channel, (byte) address.Id, GroupOrDevice.Device);
                return b ?? (address.LampStatus == LampStatus.Off
                           ? _commandsManager.BrightnessUnselected
                           : address.LampStatus == LampStatus.On
                               ? _commandsManager.BrightnessSelected
                               : 0);
            }
            return address.LampStatus == LampStatus.Off ? _commandsManager.BrightnessUnselected : address.LampStatus == LampStatus.On ? _commandsManager.BrightnessSelected : 0;
        }

        /// <summary>
        /// Group tiles passed in are ignored. For an address, its failure flag is refreshed and
        /// then the failure flag of every group is recomputed, since the address may belong to
        /// several groups.
        /// </summary>
        public void SetFailures(TileViewModel tile)
        {
            var address = tile as DaliAddressViewModel;
            if (address == null) return;
            address.HasFailure = address.LampStatus == LampStatus.SlaveFailure || address.LampStatus == LampStatus.LampFailure;
            Groups.ForEach(SetGroupFailures);
        }

        private void SetGroupFailures(DaliGroupViewModel group)
        {
            group.HasFailure = group.Addresses.Any(i => Addresses[i].LampStatus == LampStatus.LampFailure || Addresses[i].LampStatus == LampStatus.SlaveFailure);
        }

        /// <summary>
        /// The old tile's Selected flag is cleared when deselecting, when switching to another
        /// address, or when a group was selected. Reselecting the same address leaves it alone.
        /// Afterwards the group selection is always null.
        /// </summary>
        public void SetCurrentSelectedAddress(DaliAddressViewModel address, bool select)
        {
            if (!select || (CurrentSelectedAddress != null && CurrentSelectedAddress.Id != address.Id) ||
                    CurrentSelectedGroup != null) CurrentSelectedTile.Selected = false;
            CurrentSelectedAddress = select ? address : null;
            CurrentSelectedGroup = null;
        }

        public void SetCurrentSelectedGroup(DaliGroupViewModel group, bool select)
        {
            if (!select || (CurrentSelectedGroup != null && CurrentSelectedGroup.Id != group.Id) || CurrentSelectedAddress != null)
                CurrentSelectedTile.Selected = false;
            CurrentSelectedGroup = select ? group : null;
            CurrentSelectedAddress = null;
        }

        public override void OnLeave()
        {
            base.OnLeave();
            _commandsManager.DeselectChannel(Channel);
            DeselectCurrentTile();
        }

        /// <summary>
        /// Cancel leaves every group unchanged and makes the caller abort the add. OK removes the
        /// address from each group it is in, one at a time through the toggle path.
        /// </summary>
        private bool RemoveFromTheOtherGroups(DaliAddressViewModel address)
        {
            var message = (string)LocalizableStrings.Messages["DoYouWantToRemoveTheDeviceFromTheExistingGroup"];
            if (_messageBox.Show(message, "", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel) return false;
            // ToList fixes the list of groups before the removals start changing their address
            // lists.
            Groups.Where(i => i.Addresses.Contains(address.Id)).ToList()
                                 .ForEach(group => { AddRemoveAddressToGroup(address, group); });
            return true;
        }

        public void ShowAddressesInOverlappingGroups()
        {
            // Marks only the ids returned by FindDuplicates; flags already set stay set until
            // HideAddressesInOverlappingGroups clears them all.
            this.FindDuplicates().ToList().ForEach(i => { Addresses[i].IsInOverlappingGroups = true; });
        }

        public void HideAddressesInOverlappingGroups()
        {
            Addresses.ForEach(i => {i.IsInOverlappingGroups = false;});
        }

        /// <summary>
        /// Only addresses whose LampStatus is not None are updated; an address is flagged exactly
        /// when its id is in the list.
        /// </summary>
        public void SetEmergencyLight(List<int> usedDeviceIds)
        {
            foreach (var emergencyLight 
                        in Addresses.Where(a => a.LampStatus != LampStatus.None))
                emergencyLight.HasEmergencyLight = usedDeviceIds.Contains(emergencyLight.Id);
        }

        /// <summary>
        /// Compares counts only: when the number of addresses whose LampStatus is not None equals
        /// the number of monitored ids, all devices count as monitored. Each address is then
        /// flagged by membership of its id in the list.
        /// </summary>
        public void SetSlaveCompare(IEnumerable<int> monitoredDevices)
        {
            Buttons.AllDaliDevicesAraMonitored = Addresses.Count(a => a.LampStatus != LampStatus.None) ==
                                        monitoredDevices.Count();
            foreach (var address in Addresses) address.IsMonitored = monitoredDevices.Contains(address.Id);
        }

        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
            SetEmergencyLight(emergencyCapableResponse.UsedDeviceIds);
        }

        public void OnConvertersEnabled(Response converterEnabledResponse)
        {
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }

        public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            SetDeviceStatuses(usedAddresses.UsedDevices, lampFailures.UsedDevices, slaveFailures.UsedDevices);
        }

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

        /// <summary>
        /// Positions run through FramingErrorIndexCalculator to get the address index. A value of 1
        /// marks a framing error, and any other value clears it.
        /// </summary>
        public void OnFramingErrors(byte channel, IEnumerable<int> slavesFramingIndicatorsMap)
        {
            int offset = 0;
            var indexCalculator = new FramingErrorIndexCalculator();
            foreach (var element in slavesFramingIndicatorsMap)
            {
                Addresses[indexCalculator.GetAddressIndex(offset)].HasFramingErrors = element == 1;
                ++offset;
            }
        }

        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
            SetSlaveCompare(monitoredDevices);
        }

        /// <summary>
        /// A group id beyond the known groups is ignored. Otherwise the group's membership is
        /// replaced entirely by the reported device ids, then overlap and change notifications
        /// follow just as after a manual edit.
        /// </summary>
        public void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            if (Groups.Count <= groupId) return;
            var group = Groups[groupId];
            group.Addresses.Clear();
            group.Addresses.AddRange(slavesInGroup.UsedDeviceIds);
            Buttons.CheckIfHasOverlappingGroups();
            EventAggregator.GetEvent<DaliGroupChangedEvent>().Publish(new GroupChangedEventArgs(group, Groups.Last));
        }

        /// <summary>
        /// Entries are matched by position, so the n-th flag belongs to the address at index n.
        /// </summary>
        public void OnSlavesOnOff(Response slavesOnOffResponse)
        {
            var i = 0;
            foreach (var element in slavesOnOffResponse.UsedDevices)
                Addresses[i++].OnOffStatus = element ? OnOffStatus.On : OnOffStatus.Off;
            // In configuration mode LampStatus also carries the selection highlight that the click
            // handlers set, so only OnOffStatus is updated. Outside it, only Off and On are
            // switched; None and the failure states stay as they are.
            if (_isConfigurationMode) return;
            i = 0;
            foreach (var element in slavesOnOffResponse.UsedDevices)
            {
                var lampStatus = Addresses[i].LampStatus;
                if (lampStatus == LampStatus.Off && element) Addresses[i].LampStatus = LampStatus.On;
                else if (lampStatus == LampStatus.On && !element) Addresses[i].LampStatus = LampStatus.Off;
                i++;
            }
        }

        /// <summary>
        /// UsedDevices is indexed by address Id, so it must cover every address.
        /// </summary>
        public void OnSlaveCompare(Response slaveCompareResponse)
        {
            Addresses.ForEach(i => {i.IsMonitored = slaveCompareResponse.UsedDevices[i.Id];});
        }

        public void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict)
        {
            Buttons.HasConflict = hasSlaveConflict;
        }

        public void OnChannelStatus(ChannelStatus channelStatus)
        {
            Buttons.SetChannelStatus(channelStatus);
        }

        /// <summary>
        /// slaveIndex is used directly as the address index; enabled maps to SlaveChannel and
        /// disabled to SlaveAddressing.
        /// </summary>
        public void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled)
        {
            Addresses[slaveIndex].SlaveModeConfiguration =
                isEnabled ? SlaveMode.SlaveChannel : SlaveMode.SlaveAddressing;
        }
    }
}
