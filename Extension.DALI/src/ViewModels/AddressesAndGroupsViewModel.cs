/*
 * Backs the DALI addresses-and-groups page for one channel of a device. It keeps a grid of address
 * tiles and group tiles in step with the status bitmaps the device reports, and turns clicks and
 * drag-and-drop into device commands. Each device event handler first filters by Channel, then
 * updates tile statuses, names, monitoring, emergency and on/off flags; the two failure bitmaps
 * are only cached, and statuses are applied when the used-address bitmap arrives. Selection is
 * held in CurrentSelectedAddress and CurrentSelectedGroup and acted on only in configuration mode.
 * Every membership change goes through InternalAddRemoveAddressToGroup, and Dispose detaches the
 * handlers the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using Extension.DALI.Communication;
using Extension.DALI.Events;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels.Buttons;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Logger;
using Extension.DALI.Localization;

namespace Extension.DALI.ViewModels
{
    public class AddressesAndGroupsViewModel : DaliChannelViewModelBase
    {
        protected IDaliDevice DaliDevice { get; }
        protected readonly IDispatcherService DispatcherService;
        private readonly ICommunicationController _communicationController;
        protected readonly IMessageBoxService MessageBoxService;
        private readonly IHelpDisplayer _helpDisplayer;
        private bool _isConfigurationMode;
        private bool _groupsAreEnabled = true;
        private bool _autoAssignmentToLastGroup;
        private DeviceAddressViewModel _currentSelectedAddress;
        private GroupViewModel _currentSelectedGroup;
        /// <summary>
        /// Countdown read and decremented by the BlockDeviceStatusesRefresh getter; while it stays
        /// above zero, status refreshes are skipped.
        /// </summary>
        private int _blockDeviceStatusesRefresh;
        private bool _isDragging;
        private bool _daliOperationsRunningInBackground;
        private string _daliOperationsInBackgroundMessage;
        private Visibility _daliOperationsInBackgroundStatusVisibility = Visibility.Hidden;
        /// <summary>
        /// Latest bitmaps from the device events, indexed by address id. They stay null until the
        /// matching event has arrived for this channel, and UsedAddressesRead waits for all three.
        /// </summary>
        protected List<bool> UsedAddresses;
        protected List<bool> LampFailures;
        protected List<bool> SlaveFailures;

        public bool GroupsAreEnabled
        {
            get => _groupsAreEnabled;
            private set
            {
                _groupsAreEnabled = value;
                OnPropertyChanged(nameof(GroupsAreEnabled));
            }
        }

        /// <summary>
        /// Write-only pass-through to the legend tile, so views can hide or show it without
        /// reaching into Legend.
        /// </summary>
        public Visibility LegendVisibility
        {
            set => Legend.Visibility = value;
        }

        /// <summary>
        /// Attaches to the controller and the device, builds the child view models with this
        /// instance as their owner, and seeds tile statuses from the channel's output before the
        /// device read events are subscribed. Every event attached here must also be detached in
        /// Dispose.
        /// </summary>
        public AddressesAndGroupsViewModel(IDaliDevice daliDevice, IMessageBoxService messageBoxService,
            IEventAggregator eventAggregator, byte channel, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer,
            LightDeviceSettings lightDeviceSettings)
        {
            DaliDevice = daliDevice;
            _helpDisplayer = helpDisplayer;
            EventAggregator = eventAggregator;
            Channel = channel;
            MessageBoxService = messageBoxService;
            DispatcherService = dispatcherService;
            _communicationController = communicationController;
            _communicationController.PropertyChanged += CommunicationControllerPropertyChanged;
            Groups = new GroupsCollectionViewModel(this, daliDevice);
            Addresses = new AddressCollectionViewModel(this, daliDevice, true);
            Buttons = new DaliButtonsViewModel(this, daliDevice, eventAggregator, messageBoxService,
                propertiesToBeRefreshedProvider, lightDeviceSettings);
            // The legend tile is a sample tile preset with one value for each indicator it
            // displays; the first argument is passed through as given.
            Legend = new LegendViewModel(17, daliDevice, this)
            {
                LampStatus = LampStatus.On,
                HasFramingErrors = true,
                IsMonitored = true,
                SlaveModeConfiguration = SlaveMode.StandAlone,
                SlaveModeState = SlaveMode.StandAlone,
                EmergencyConfiguration = EmergencyConfiguration.NormalLight,
                HasEmergencyLight = true
            };
            // Needs Addresses to exist already, because SetDeviceStatuses walks every address
            // tile.
            InitializeAfterConnection();

            //act upon device events 
            daliDevice.SlaveFailuresRead += SlaveFailuresRead;
            daliDevice.LampFailuresRead += LampFailuresRead;
            daliDevice.UsedAddressesRead += UsedAddressesRead;
            daliDevice.SlaveCompareRead += SlaveCompareRead;
            daliDevice.FramingErrorsRead += FramingErrorsRead;
            daliDevice.SlavesOnOffRead += SlavesOnOffRead;
            daliDevice.SlaveConflictsRead += SlaveConflictsRead;
            daliDevice.EmergencyCapableRead += DaliDeviceOnEmergencyCapableRead;
            daliDevice.NameRead += DaliDeviceNameRead;
            daliDevice.GroupConflictsResolved += DaliDeviceGroupConflictsResolved;
            daliDevice.ColorControlCapableRead += DaliDeviceColorControlCapableRead;
            daliDevice.MonitoringFlagSetForChannel += DaliDeviceMonitoringFlagSetForChannel;
        }

        /// <summary>
        /// Only tiles with a lamp status other than None take the channel's monitoring flag; empty
        /// addresses are forced to false, so they never show monitoring.
        /// </summary>
        private void DaliDeviceMonitoringFlagSetForChannel(object sender, MonitoringFlagSetForChannel e)
        {
            if (Channel != e.Channel)
                return;
            foreach (var address in Addresses.Where(
                         ad => ad.LampStatus != LampStatus.None))
                address.MonitoringDemand = e.Flag;

            foreach (var address in Addresses.Where(ad => ad.LampStatus == LampStatus.None))
                address.MonitoringDemand = false;
        }

        /// <summary>
        /// Positional mapping: the n-th flag in UsedDevices goes to the address tile at index n,
        /// starting at 0.
        /// </summary>
        private void DaliDeviceColorControlCapableRead(object sender, CommunicationEvent e)
        {
            if (Channel != e.Channel)
                return;
            var index = 0;
            foreach (var deviceCapable in e.UsedDevices)
            {
                Addresses[index++].IsColorControlCapable = deviceCapable;
            }
        }

        /// <summary>
        /// Runs on the dispatcher because it rebuilds the group collection and tile flags that the
        /// view is bound to.
        /// </summary>
        private void DaliDeviceGroupConflictsResolved(object sender, byte channel)
        {
            if (Channel != channel)
                return;

            DispatcherService.Invoke(() =>
            {
                // Groups are reloaded from the device first, so the loops below use the resolved
                // memberships.
                Groups.InitializeGroups(DaliDevice);
                // Every address is reset to stand-alone, then only members of some group are
                // marked as in-group and DALI-controlled, so an address dropped from every group
                // ends up stand-alone.
                foreach (var address in Addresses)
                {
                    address.IsInGroup = false;
                    address.SlaveModeState = SlaveMode.StandAlone;
                }

                foreach (var group in Groups)
                {
                    foreach (var address in group.Addresses)
                    {
                        Addresses[address].IsInGroup = true;
                        Addresses[address].SlaveModeState = SlaveMode.DaliControlled;
                    }
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The address being dragged, set by StartDragging and read by Drop and SwapDevices.
        /// </summary>
        private DeviceAddressViewModel DropSource { get; set; }

        /// <summary>
        /// Setting false ends a drag: the source tile loses its drag highlight and group tiles are
        /// enabled again. StartDragging writes the backing field directly instead of using this
        /// setter.
        /// </summary>
        public bool IsDragging
        {
            get => _isDragging;
            set
            {
                if (_isDragging == value)
                    return;
                _isDragging = value;
                OnPropertyChanged(nameof(IsDragging));
                if (!_isDragging)
                {
                    DropSource.IsDragSource = false;
                    GroupsAreEnabled = true;
                }
            }
        }

        public AddressCollectionViewModel Addresses { get; }

        public GroupsCollectionViewModel Groups { get; }
        public IEventAggregator EventAggregator { get; }

        public bool DaliOperationsRunningInBackground
        {
            get => _daliOperationsRunningInBackground;
            set
            {
                _daliOperationsRunningInBackground = value;
                OnPropertyChanged(nameof(DaliOperationsRunningInBackground));
            }
        }

        public string DaliOperationsInBackgroundMessage
        {
            get => _daliOperationsInBackgroundMessage;
            set
            {
                _daliOperationsInBackgroundMessage = value;
                OnPropertyChanged(nameof(DaliOperationsInBackgroundMessage));
            }
        }

        public Visibility DaliOperationsInBackgroundStatusVisibility
        {
            get => _daliOperationsInBackgroundStatusVisibility;
            set
            {
                _daliOperationsInBackgroundStatusVisibility = value;
                OnPropertyChanged(nameof(DaliOperationsInBackgroundStatusVisibility));
            }
        }

        internal DeviceAddressViewModel AddressSelectedForDragAndDrop { get; set; }
        internal GroupViewModel GroupViewModelSelectedForDragAndDrop { get; set; }

        public LegendViewModel Legend { get; }

        /// <summary>
        /// The selected address wins over the selected group; this is null when neither is set.
        /// </summary>
        public TileViewModel CurrentSelectedTile => CurrentSelectedAddress ?? (TileViewModel)CurrentSelectedGroup;

        /// <summary>
        /// Entering or leaving configuration mode enables or disables the address tiles and
        /// buttons. Leaving it also deselects the channel on the device if an address was selected,
        /// and clears every tile's selection state.
        /// </summary>
        public bool IsConfigurationMode
        {
            get => _isConfigurationMode;
            set
            {
                _isConfigurationMode = value;
                OnPropertyChanged(nameof(IsConfigurationMode));
                Addresses.ForEach((a) => a.IsEnabled = value);
                IsEnabled = _isConfigurationMode;
                Buttons.IsEnabled = _isConfigurationMode;
                Buttons.DaliButtonsProperties.IsEnabled = _isConfigurationMode;

                if (_isConfigurationMode)
                    return;

                if (CurrentSelectedAddress != null)
                {
                    DaliDevice.DeselectChannel(Channel);
                }

                DeselectCurrentTile();
            }
        }

        public DaliButtonsViewModel Buttons { get; }

        public bool AutoAssignmentToLastGroup
        {
            get => _autoAssignmentToLastGroup;
            set
            {
                if (_autoAssignmentToLastGroup == value)
                    return;
                _autoAssignmentToLastGroup = value;
                OnPropertyChanged(nameof(AutoAssignmentToLastGroup));
            }
        }

        internal DeviceAddressViewModel CurrentMouseOverTile { get; set; }

        /// <summary>
        /// True whenever an address tile is the current selection, regardless of any group
        /// selection.
        /// </summary>
        public bool HasSomeEvgSelected => CurrentSelectedAddress != null;

        /// <summary>
        /// Marks the address tile at that index as selected and makes it current without sending a
        /// device command.
        /// </summary>
        internal void Select(int ballastAddress)
        {
            var current = Addresses[ballastAddress];
            current.Selected = true;
            CurrentSelectedAddress = current;
        }

        /// <summary>
        /// Setting null clears Selected on the previously selected address; setting another address
        /// leaves the old tile's flag as it was. HasSelelectedTile is recomputed from both
        /// selections on each set.
        /// </summary>
        internal DeviceAddressViewModel CurrentSelectedAddress
        {
            get => _currentSelectedAddress;
            set
            {
                if (value == null && _currentSelectedAddress != null)
                {
                    _currentSelectedAddress.Selected = false;
                }

                _currentSelectedAddress = value;
                OnPropertyChanged(nameof(CurrentSelectedAddress));
                HasSelelectedTile = value != null || CurrentSelectedGroup != null;
                OnPropertyChanged(nameof(HasSelelectedTile));
                OnPropertyChanged(nameof(CurrentSelectedTile));
                OnPropertyChanged(nameof(HasSomeEvgSelected));
            }
        }

        /// <summary>
        /// Mirrors the address setter but does not touch any tile's Selected flag.
        /// </summary>
        internal GroupViewModel CurrentSelectedGroup
        {
            get => _currentSelectedGroup;
            private set
            {
                _currentSelectedGroup = value;
                OnPropertyChanged(nameof(CurrentSelectedGroup));
                HasSelelectedTile = value != null || CurrentSelectedAddress != null;
                OnPropertyChanged(nameof(HasSelelectedTile));
                OnPropertyChanged(nameof(CurrentSelectedTile));
            }
        }

        public bool HasSelelectedTile { get; private set; }

        /// <summary>
        /// Both checks scan the group's member ids and look each one up in Addresses, so a group
        /// with no members returns false.
        /// </summary>
        internal bool HasLampFailures(GroupViewModel group)
        {
            return group.Addresses.Any(i => Addresses[i].LampStatus == LampStatus.Error);
        }

        internal bool HasLostBallasts(GroupViewModel group)
        {
            return group.Addresses.Any(i => Addresses[i].LampStatus == LampStatus.LostBallast);
        }

        /// <summary>
        /// Setting true arms a countdown of 3; each read decrements before testing. Example: after
        /// setting true, the first read gives 2 (true), the second gives 1 (true), the third gives
        /// 0 (false), so exactly two status refreshes are skipped. Setting false clears it at once.
        /// </summary>
        public bool BlockDeviceStatusesRefresh
        {
            private get
            {
                if (_blockDeviceStatusesRefresh > 0)
                {
                    _blockDeviceStatusesRefresh--;
                }

                return _blockDeviceStatusesRefresh != 0;
            }
            set => _blockDeviceStatusesRefresh = value ? 3 : 0;
        }

        /// <summary>
        /// Starts a drag of the selected address in configuration mode only.
        /// AddressSelectedForDragAndDrop is recorded before the checks, so a later drop onto a
        /// group can still use it when this returns false.
        /// </summary>
        public bool StartDragging()
        {
            if (!IsConfigurationMode)
                return false;

            var deviceAddressViewModel = CurrentSelectedAddress;
            AddressSelectedForDragAndDrop = deviceAddressViewModel;
            if (IsDragging || deviceAddressViewModel == null || !deviceAddressViewModel.LampStatus.LampExists())
                return false;
            this.DropSource = deviceAddressViewModel;
            DropSource.IsDragSource = true;
            _isDragging = true;
            // A source configured as stand-alone disables the group tiles for the duration of the
            // drag.
            if (deviceAddressViewModel.SlaveModeConfiguration == SlaveMode.StandAlone)
                GroupsAreEnabled = false;
            OnPropertyChanged(nameof(IsDragging));
            return true;
        }

        /// <summary>
        /// Ends the drag and swaps the source with the tile under the mouse. Nothing happens if no
        /// tile is hovered or if the hovered tile is the source itself.
        /// </summary>
        public void Drop()
        {
            IsDragging = false;
            var dropTarget = CurrentMouseOverTile;
            if (dropTarget == null || dropTarget == DropSource)
                return;
            // Without the device capability, a drop is refused with an error message when either
            // tile is monitored.
            if (!DaliDevice.Capabilities.CanMoveMonitoredBallasts)
            {
                if (dropTarget.IsMonitored || DropSource.IsMonitored)
                {
                    MessageBoxService.ShowError(LocalizableStrings.Messages["MonitoredBallastCannotBeMoved"].ToString(), LocalizableStrings.Messages["Error"].ToString(), true);
                    return;
                }
            }
            // The tiles are swapped in the view before any device command is sent.
            SwapDevices(dropTarget);
            //after UI is displayed, write new configuration to ballasts
            DispatcherService.Invoke(
                async () =>
                {
                    await DoCommandsOnDrop(dropTarget);
                },
                DispatcherPriority.Normal);
        }

        /// <summary>
        /// Adds or removes the dragged address for the group under the mouse. The group is not
        /// selected on the device afterwards, unlike a button-driven change.
        /// </summary>
        public void DropAddressToGroup()
        {
            IsDragging = false;
            if (AddressSelectedForDragAndDrop == null || GroupViewModelSelectedForDragAndDrop == null)
                return;
            InternalAddRemoveAddressToGroup(GroupViewModelSelectedForDragAndDrop, AddressSelectedForDragAndDrop, sendCommand: true, shouldSelectGroup: false);
        }

        /// <summary>
        /// Swaps lamp status and emergency flag between the two tiles. The source's new status is
        /// passed through GetSourceLampStatus rather than copied, so a lost ballast does not simply
        /// move.
        /// </summary>
        private void SwapDevices(DeviceAddressViewModel target)
        {
            var targetLampStatus = target.LampStatus;
            var targethHasEmergencyLight = target.HasEmergencyLight;

            target.LampStatus = DropSource.LampStatus;
            target.HasEmergencyLight = DropSource.HasEmergencyLight;

            DropSource.LampStatus = GetSourceLampStatus(targetLampStatus, DropSource);
            DropSource.HasEmergencyLight = targethHasEmergencyLight;
            DropSource.IsDragSource = false;
        }

        /// <summary>
        /// After the device switches the two addresses, the next two status refreshes are skipped,
        /// which keeps the swapped statuses shown. The target is then selected on click.
        /// </summary>
        private async Task DoCommandsOnDrop(DeviceAddressViewModel target)
        {
            await DaliDevice.SwitchAddress(Channel, (byte)DropSource.Id, (byte)target.Id);

            BlockDeviceStatusesRefresh = true;
            SelectAddressOnClick(target);
        }

        /// <summary>
        /// Example: monitored source and target None or LostBallast gives LostBallast. An
        /// unmonitored source and target LostBallast gives None. Any other case takes the target's
        /// former status unchanged.
        /// </summary>
        private static LampStatus GetSourceLampStatus(LampStatus targetLampStatus, DeviceAddressViewModel dropSource)
        {
            if (dropSource.IsMonitored && (targetLampStatus == LampStatus.None || targetLampStatus == LampStatus.LostBallast))
            {
                return LampStatus.LostBallast;
            }

            return (targetLampStatus == LampStatus.LostBallast) ? LampStatus.None : targetLampStatus;
        }

        /// <summary>
        /// Child collections are unloaded before the base class.
        /// </summary>
        public override void Unload()
        {
            Addresses.Unload();
            Groups.Unload();
            Buttons.Unload();
            base.Unload();
        }

        /// <summary>
        /// Returns every group listing the address id; this can hold more than one group when
        /// groups overlap.
        /// </summary>
        internal List<GroupViewModel> GetGroupsForAddress(DeviceAddressViewModel address)
        {
            return Groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
        }

        /// <summary>
        /// On uses the device's unselected brightness and OnAndSelected uses its selected
        /// brightness; every other status gives 0.
        /// </summary>
        internal int GetBrightness(DeviceAddressViewModel address)
        {
            if (address.LampStatus == LampStatus.On)
            {
                return DaliDevice.BrightnessUnselected;
            }

            return (address.LampStatus == LampStatus.OnAndSelected)
                ? DaliDevice.BrightnessSelected
                : 0;
        }

        /// <summary>
        /// In configuration mode, a click on an unselected address clears the old selection, lights
        /// the address, lights the groups containing it, and selects it on the device. A click on
        /// an already selected address returns at once. The add/remove button rules below also run
        /// outside configuration mode.
        /// </summary>
        internal void SelectAddressOnClick(DeviceAddressViewModel selectedBallast)
        {
            var canSelect = IsConfigurationMode;
            if (canSelect)
            {
                if (selectedBallast.Selected)
                    return;

                DeselectCurrentTile();
                selectedBallast.Selected = true;
                if (selectedBallast.LampStatus == LampStatus.On)
                {
                    selectedBallast.LampStatus = LampStatus.OnAndSelected;
                }

                Groups.ForEach((i) =>
                    {
                        i.IsInSelectedGroup = GetIsInGroup(selectedBallast.Id, i);
                    }
                );

                Groups.Where(i => i.IsInSelectedGroup).ToList().ForEach(e =>
                {
                    e.LampStatus = LampStatus.OnAndSelected;
                });

                DaliDevice.SelectAddress(Channel, (byte)selectedBallast.Id);
            }

            // A DALI-controlled address can be toggled into any group except the auto-assigned
            // last one, and the buttons show only in configuration mode. A stand-alone address
            // that is still in a group only gets buttons on its own groups, so it can be removed.
            if (selectedBallast.SlaveModeConfiguration != SlaveMode.StandAlone)
            {
                Groups.Where(IsGroupSelectable)
                    .ToList().ForEach((i) =>
                    {
                        i.AddRemoveButtonVisible = canSelect ? Visibility.Visible : Visibility.Collapsed;
                    });
            }
            else if (selectedBallast.IsInSlaveModeAndIsAssignedToGroup)
            {
                GetGroupsForAddress(selectedBallast).ForEach((i) =>
                {
                    i.AddRemoveButtonVisible = Visibility.Visible;
                });
            }

            // Address tiles never show add/remove buttons while an address is the focus.
            Addresses.ForEach((i) =>
            {
                i.AddRemoveButtonVisible = Visibility.Collapsed;
            });



        }

        /// <summary>
        /// Only the last group is excluded, and only while automatic assignment to it is on.
        /// </summary>
        private bool IsGroupSelectable(GroupViewModel group)
        {
            var lastGroup = group.IsTheLastGroup && AutoAssignmentToLastGroup;
            return !lastGroup;
        }

        /// <summary>
        /// In configuration mode, a group click selects the group, lights its member addresses and
        /// selects the group on the device. Any group status other than On becomes None when the
        /// group is selected.
        /// </summary>
        internal void SelectGroupOnClick(GroupViewModel selectedGroup)
        {
            if (selectedGroup.Selected)
                return;

            var isConfigurationMode = IsConfigurationMode;
            var canShowAddRemoveButtons = IsConfigurationMode && IsGroupSelectable(selectedGroup);
            if (isConfigurationMode)
            {
                DeselectCurrentTile();
                selectedGroup.Selected = true;
                selectedGroup.LampStatus = (selectedGroup.LampStatus == LampStatus.On)
                    ? LampStatus.OnAndSelected
                    : LampStatus.None;

                selectedGroup.Addresses.ToList().ForEach(i => { Addresses[i].IsInSelectedGroup = true; });
                // Ids 0 to 63 that are not members are cleared, so this expects exactly 64 address
                // tiles indexed by id.
                Enumerable.Range(0, 64).Except(selectedGroup.Addresses).ToList()
                    .ForEach(i => { Addresses[i].IsInSelectedGroup = false; });

                Addresses.Where(i => i.IsInSelectedGroup && i.LampStatus == LampStatus.On)
                    .ToList().ForEach((i) =>
                    {
                        i.LampStatus = LampStatus.OnAndSelected;
                    });

                DaliDevice.SelectGroup(Channel, (byte)selectedGroup.Id);
            }


            // The non-short-circuit & gives the same result as &&. Address buttons show only for
            // non-stand-alone addresses, and only when the group may be edited.
            Addresses.ForEach((i) =>
                {
                    i.AddRemoveButtonVisible = (!(i.SlaveModeConfiguration == SlaveMode.StandAlone) &
                                                canShowAddRemoveButtons
                        ? Visibility.Visible
                        : Visibility.Collapsed);
                }
            );


            Groups.ForEach((i) =>
                {
                    i.AddRemoveButtonVisible = Visibility.Collapsed;
                }
            );
        }

        /// <summary>
        /// Clears the current tile's selection through the tile, then resets the selected-group
        /// flag and add/remove button of every tile and switches each one off.
        /// </summary>
        public void DeselectCurrentTile()
        {
            CurrentSelectedTile?.SetCurrentSelectedTile(false);
            Groups.ForEach(DeselectTile);
            Addresses.ForEach(DeselectTile);
        }

        internal void DeselectTile(TileViewModel tile)
        {
            tile.IsInSelectedGroup = false;
            tile.AddRemoveButtonVisible = Visibility.Collapsed;
            tile.SwitchOff();
        }

        /// <summary>
        /// Both mouse-leave handlers use IsInGroup as the hover highlight and clear it on every
        /// tile of one kind, and they also drop the hovered tile that Drop uses as its target.
        /// </summary>
        public void DeselectGroupsOnMouseLeave()
        {
            CurrentMouseOverTile = null;
            Groups.ForEach((i) =>
                {
                    i.IsInGroup = false;
                }
            );
        }

        public void DeselectAddressesOnMouseLeave()
        {
            CurrentMouseOverTile = null;
            Addresses.ForEach((i) =>
                {
                    i.IsInGroup = false;
                }
            );
        }

        /// <summary>
        /// Highlights the addresses that belong to the hovered group; this overload looks the group
        /// up by id in Groups.
        /// </summary>
        internal void SelectAddressesOnMouseEnter(GroupViewModel group)
        {
            Addresses.ForEach((i) =>
                {
                    i.IsInGroup = this.GetIsInGroup(group.Id, i);
                }
            );
        }

        private bool GetIsInGroup(int id, DeviceAddressViewModel addressViewModel)
        {
            var groupViewModel = Groups[id];
            return groupViewModel.Addresses.Contains(addressViewModel.Id);
        }

        /// <summary>
        /// Records the hovered address as the drop target and highlights the groups that contain
        /// it.
        /// </summary>
        internal void SelectGroupsOnMouseEnter(DeviceAddressViewModel address)
        {
            this.CurrentMouseOverTile = address;
            Groups.ForEach((i) =>
                {
                    i.IsInGroup = GetIsInGroup(address.Id, i);
                }
            );
        }

        internal static bool GetIsInGroup(int id, GroupViewModel groupViewModel)
        {
            return groupViewModel.Addresses.Contains(id);
        }

        /// <summary>
        /// Requires a selected group; First throws InvalidOperationException if none is selected.
        /// </summary>
        internal void AddRemoveAddressToGroup(DeviceAddressViewModel address, bool sendCommand = true)
        {
            AddRemoveAddressToGroup(address, Groups.First(i => i.Selected), sendCommand);
        }

        internal void AddRemoveAddressToGroup(DeviceAddressViewModel address, GroupViewModel selectedGroup,
            bool sendCommand = true)
        {
            InternalAddRemoveAddressToGroup(selectedGroup, address, sendCommand, shouldSelectGroup: true);
        }

        internal void AddRemoveAddressToGroup(DeviceAddressViewModel address, GroupViewModel selectedGroup, bool showMessages,
            bool sendCommand = true)
        {
            InternalAddRemoveAddressToGroup(selectedGroup, address, sendCommand, showMessages: showMessages);
        }

        /// <summary>
        /// Requires a selected address; First throws if none is selected.
        /// </summary>
        internal void AddRemoveAddressToGroup(GroupViewModel group, bool sendCommand = true)
        {
            AddRemoveAddressToGroup(group, Addresses.First(i => i.Selected), sendCommand);
        }

        private void AddRemoveAddressToGroup(GroupViewModel group, DeviceAddressViewModel selectedAddress,
            bool sendCommand)
        {
            InternalAddRemoveAddressToGroup(group, selectedAddress, sendCommand);
        }

        /// <summary>
        /// Toggles membership: a member is removed, a non-member is added. A removal always counts
        /// as applied, while an add can be refused when the user cancels leaving the other groups.
        /// Device commands are sent only when sendCommand is true.
        /// </summary>
        private void InternalAddRemoveAddressToGroup(GroupViewModel group,
            DeviceAddressViewModel address, bool sendCommand, bool shouldSelectGroup = false, bool showMessages = true)
        {
            bool wasSentToGroup;
            var deviceId = address.Id;
            if (@group.Addresses.Contains(deviceId))
            {
                RemoveAddressFromGroup(address, @group);

                if (sendCommand)
                {
                    DaliDevice.RemoveFromGroup(Channel, (byte)deviceId, (byte)group.Id);
                    if (shouldSelectGroup) DaliDevice.SelectGroup(Channel, (byte)group.Id);
                }

                wasSentToGroup = true;
            }
            else
            {
                wasSentToGroup = AddAddressToGroup(address, @group, showMessages);

                if (wasSentToGroup && sendCommand)
                {
                    DaliDevice.AddToGroup(Channel, (byte)deviceId, (byte)group.Id);

                    if (shouldSelectGroup) DaliDevice.SelectGroup(Channel, (byte)group.Id);
                }
            }

            // These flags reflect membership in this group only, whatever other groups the address
            // is in.
            address.IsInGroup = @group.Addresses.Contains(deviceId);
            address.SlaveModeState = (address.IsInGroup) ? SlaveMode.DaliControlled : SlaveMode.StandAlone;

            // A refused add leaves the failure flags alone and publishes nothing.
            if (!wasSentToGroup)
                return;

            SetFailures(address);

            // Subscribers receive both the changed group and the last group, because
            // auto-assignment may have changed the last group as well.
            EventAggregator.GetEvent<DaliGroupChangedEvent>().Publish(new GroupChangedEventArgs(group, Groups.Last));
        }

        /// <summary>
        /// Removes the address id and turns the group off when it has no members left. The
        /// group-selected and address-selected highlights are undone on the other tile. With
        /// auto-assignment on, an address left in no group is put into the last group, unless the
        /// group just left is the last one.
        /// </summary>
        private void RemoveAddressFromGroup(DeviceAddressViewModel address, GroupViewModel group)
        {
            @group.Addresses.Remove(address.Id);
            if (!group.Addresses.Any())
            {
                group.LampStatus = LampStatus.None;
            }

            if (@group.Selected)
            {
                address.SwitchOff();
                address.IsInSelectedGroup = false;
            }

            if (address.Selected)
            {
                group.SwitchOff();
                group.IsInSelectedGroup = false;
            }

            if (AutoAssignmentToLastGroup && !this.BallastIsInAnyGroup(address) && !group.IsTheLastGroup)
            {
                Groups.Last.Addresses.Add(address.Id);
                if (address.Selected)
                {
                    Groups.Last.LampStatus = LampStatus.OnAndSelected;
                }
            }

            if (address.SlaveModeConfiguration == SlaveMode.StandAlone)
            {
                group.AddRemoveButtonVisible = Visibility.Collapsed;
            }

            Buttons.CheckIfHasOverlappingGroups();
        }

        /// <summary>
        /// With overlapping groups not allowed, the address must first leave its other groups; that
        /// can ask the user and return false. After the add, auto-assignment takes the address out
        /// of the last group when a real group was joined, and the last group's status becomes On
        /// or None depending on whether members remain.
        /// </summary>
        private bool AddAddressToGroup(DeviceAddressViewModel address, GroupViewModel @group, bool showMessages = true)
        {
            if (this.BallastIsInAnyGroup(address) && !RemoveFromTheOtherGroups(address, showMessages))
                return false;

            @group.Addresses.Add(address.Id);
            if (address.Selected)
            {
                @group.LampStatus = LampStatus.OnAndSelected;
                @group.IsInSelectedGroup = true;
            }

            if (@group.Selected)
            {
                if (address.LampStatus == LampStatus.On)
                {
                    address.LampStatus = LampStatus.OnAndSelected;
                }

                address.IsInSelectedGroup = true;
            }

            if (AutoAssignmentToLastGroup && !@group.IsTheLastGroup && this.BallastIsInAnyGroup(address))
            {
                Groups.Last.Addresses.Remove(address.Id);
                Groups.Last.LampStatus = (Groups.Last.Addresses.Any()) ? LampStatus.On : LampStatus.None;
                Groups.Last.IsInSelectedGroup = false;
            }

            Buttons.CheckIfHasOverlappingGroups();

            return true;
        }

        /// <summary>
        /// Returns true without removing anything when the device allows overlapping groups.
        /// Otherwise, after an optional OK/Cancel question, each group holding the address is
        /// toggled; because the address is a member, the toggle removes it and sends the removal.
        /// The groups are listed with ToList before any are changed.
        /// </summary>
        private bool RemoveFromTheOtherGroups(DeviceAddressViewModel address, bool showMessage = true)
        {
            if (DaliDevice.Capabilities.CanHaveOverlappingGroups)
                return true;

            if (showMessage)
            {
                var message = (string)LocalizableStrings.Messages["DoYouWantToRemoveTheDeviceFromTheExistingGroup"];
                if (MessageBoxService.Show(message, ""
                    , MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
                    return false;
            }

            Groups.Where(i => i.Addresses.Contains(address.Id)).ToList().ForEach(i =>
            {
                AddRemoveAddressToGroup(address, i, true);
            });

            return true;
        }

        public void ShowAddressesInOverlappingGroups()
        {
            // Only addresses returned by FindDuplicates are flagged; the flags are cleared by
            // HideAddressesInOverlappingGroups, not here.
            this.FindDuplicates().ToList()
                .ForEach((i) => { Addresses[i].IsInOverlappingGroups = true; });
        }

        public void HideAddressesInOverlappingGroups()
        {
            Addresses.ForEach((i) => { i.IsInOverlappingGroups = false; });
        }

        /// <summary>
        /// Addresses with status None keep their previous emergency flag.
        /// </summary>
        public void SetEmergencyLight(List<int> usedDeviceIds)
        {
            foreach (var addressViewModel in Addresses.Where(a => a.LampStatus != LampStatus.None))
                addressViewModel.HasEmergencyLight = usedDeviceIds.Contains(addressViewModel.Id);
        }

        /// <summary>
        /// The all-monitored flag is true only when at least one device is monitored and the count
        /// equals the number of present addresses. Example: 5 present and 5 monitored gives true; 0
        /// and 0 gives false. monitoredDevices is enumerated once per address, so a lazy sequence
        /// is re-run each time.
        /// </summary>
        public void SetSlaveCompare(IEnumerable<int> monitoredDevices)
        {
            var monitoringDevicesCount = monitoredDevices.Count();
            Buttons.DaliButtonsProperties.AllDaliDevicesAraMonitored = monitoringDevicesCount > 0 &&
                                                                      Addresses.Count(a => a.LampStatus != LampStatus.None) == monitoringDevicesCount;

            foreach (var addressViewModel in Addresses)
                addressViewModel.IsMonitored = monitoredDevices.Contains(addressViewModel.Id);
        }

        public void SetGroupName(int group, string name)
        {
            Groups[group].FullCaption = name;
        }

        /// <summary>
        /// All three lists are indexed by address id and must cover every address tile. Reading
        /// BlockDeviceStatusesRefresh here counts down the block.
        /// </summary>
        public void SetDeviceStatuses(IList<bool> usedAddresses, IList<bool> lampFailures, IList<bool> slaveFailures)
        {
            if (BlockDeviceStatusesRefresh)
                return;
            Addresses.ForEach((current) =>
            {
                current.LampStatus = SetLampStatus(current, usedAddresses[current.Id],
                    lampFailures[current.Id], slaveFailures[current.Id]);

                if (usedAddresses[current.Id] == false)
                {
                    current.HasEmergencyLight = false;
                }
            });
        }

        /// <summary>
        /// Order of precedence: a lamp failure beats a slave failure, which beats presence. A
        /// present lamp keeps OnAndSelected so a selection survives refreshes; otherwise it becomes
        /// On, or None if absent.
        /// </summary>
        private static LampStatus SetLampStatus(TileViewModel current, bool hasLamp, bool hasLampFailure,
            bool hasSlaveFailure)
        {
            if (hasLampFailure)
            {
                return LampStatus.Error;
            }

            if (hasSlaveFailure)
            {
                return LampStatus.LostBallast;
            }

            if (hasLamp && current.LampStatus == LampStatus.OnAndSelected)
            {
                return LampStatus.OnAndSelected;
            }

            return (hasLamp) ? LampStatus.On : LampStatus.None;
        }

        /// <summary>
        /// Tells the device this channel's page is open, schedules the cyclic output refresh and
        /// shows the DALI help page.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            DaliDevice.ToggleDaliPage(Channel, true);
            DaliDevice.ScheduleCyclicRefreshOfDaliOutputData(Channel);
            DaliDevice.DisplayHelp(HelpPage.Dali, _helpDisplayer);
        }

        /// <summary>
        /// Closing the page also drops the device-side selection and clears the tile selection.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();
            DaliDevice.ToggleDaliPage(Channel, false);
            DaliDevice.DeselectChannel(Channel);
            DeselectCurrentTile();
        }

        /// <summary>
        /// Uses the channel's output as an index into Outputs; if any of the three bitmaps is
        /// missing, the error is logged and tiles keep their initial statuses.
        /// </summary>
        private void InitializeAfterConnection()
        {
            var output = DaliDevice.Outputs.ElementAt(Channel);
            if (output.UsedAddresses == null || output.LampFailures == null || output.SlaveFailures == null)
            {
                Logger.GetLogger().LogError(null,
                    "Used addresses, lamp failures or slave failures are not initialized.");
                return;
            }

            SetDeviceStatuses(output.UsedAddresses.UsedDevices, output.LampFailures.UsedDevices, output.SlaveFailures.UsedDevices);
        }

        /// <summary>
        /// Routes a name to the group or address tile at e.Index; other values of GroupOrDevice are
        /// ignored.
        /// </summary>
        private void DaliDeviceNameRead(object sender, NameReadEventArgs e)
        {
            if (e.Channel != Channel)
                return;
            if (e.GroupOrDevice == GroupOrDevice.Group)
            {
                Groups[e.Index].Name = e.Name;
                return;
            }
            if (e.GroupOrDevice == GroupOrDevice.Device)
            {
                Addresses[e.Index].Name = e.Name;
            }
        }

        private void DaliDeviceOnEmergencyCapableRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            SetEmergencyLight(e.UsedDevicesIds);
        }

        /// <summary>
        /// Lamp and slave failure events only cache their bitmaps; the tiles change when
        /// UsedAddressesRead next runs with all three present.
        /// </summary>
        private void LampFailuresRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            LampFailures = e.UsedDevices;
        }

        private void SlaveFailuresRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;

            SlaveFailures = e.UsedDevices;
        }

        /// <summary>
        /// Statuses are applied only after both failure bitmaps have arrived at least once for this
        /// channel.
        /// </summary>
        private void UsedAddressesRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            UsedAddresses = e.UsedDevices;
            if (UsedAddresses == null || LampFailures == null || SlaveFailures == null)
                return;
            SetDeviceStatuses(UsedAddresses, LampFailures, SlaveFailures);
        }

        private void SlaveCompareRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            SetSlaveCompare(e.UsedDevicesIds);
        }

        /// <summary>
        /// The conflict state is read from the device's output for the channel rather than from the
        /// event payload.
        /// </summary>
        private void SlaveConflictsRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            Buttons.DaliButtonsProperties.HasConflict =
                DaliDevice.Outputs.ElementAt((int)e.Channel).GroupConflict;
        }

        /// <summary>
        /// Each flag sets the on/off status of the address at the same index. Outside configuration
        /// mode it also mirrors into lamp status: for example, an On tile whose flag is true
        /// becomes OnAndSelected, and an OnAndSelected tile whose flag is false drops back to On.
        /// </summary>
        private void SlavesOnOffRead(object sender, CommunicationEvent e)
        {
            if (e.Channel != Channel)
                return;
            var states = e.UsedDevices;
            var index = 0;
            foreach (var state in states)
            {
                Addresses[index++].OnOffStatus = state ? OnOffStatus.On : OnOffStatus.Off;
            }

            if (_isConfigurationMode)
                return;
            var index1 = 0;
            foreach (var state in states)
            {
                var lampStatus = Addresses[index1].LampStatus;
                if (lampStatus == LampStatus.On && state)
                {
                    Addresses[index1].LampStatus = LampStatus.OnAndSelected;
                }
                else if (lampStatus == LampStatus.OnAndSelected && !state)
                {
                    Addresses[index1].LampStatus = LampStatus.On;
                }

                index1++;
            }
        }

        /// <summary>
        /// The first two bytes of the raw data are skipped and the rest is expanded into bits. The
        /// tile for each bit position is chosen by FramingErrorIndexCalculator, not by the bit
        /// position itself.
        /// </summary>
        private void FramingErrorsRead(object sender, CommunicationEvent e)
        {
            if (Channel != e.Channel)
                return;
            var i = 0;
            var indexCalculator = new FramingErrorIndexCalculator();
            foreach (var bit in e.RawData.Skip(2).ConvertToBitMap())
                Addresses[indexCalculator.GetAddressIndex(i++)].HasFramingErrors = (bit == 1);
        }

        /// <summary>
        /// Any property change on the controller recomputes the background-operation indicator from
        /// the number of high-priority operations in process; the message is formatted with that
        /// count even when it is zero.
        /// </summary>
        private void CommunicationControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var newOperationsInBackground = this._communicationController.NumberOfHighPriorityOperationsInProcess;
            DaliOperationsInBackgroundStatusVisibility = newOperationsInBackground > 0 ? Visibility.Visible : Visibility.Hidden;
            DaliOperationsRunningInBackground = newOperationsInBackground > 0;
            DaliOperationsInBackgroundMessage = string.Format(LocalizableStrings.Messages["OperationsInBackgroundWarning"].ToString(), newOperationsInBackground);
        }

        /// <summary>
        /// Detaches exactly the handlers attached in the constructor.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _communicationController.PropertyChanged -= CommunicationControllerPropertyChanged;
            DaliDevice.UsedAddressesRead -= UsedAddressesRead;
            DaliDevice.SlaveFailuresRead -= SlaveFailuresRead;
            DaliDevice.LampFailuresRead -= LampFailuresRead;
            DaliDevice.SlaveCompareRead -= SlaveCompareRead;
            DaliDevice.FramingErrorsRead -= FramingErrorsRead;
            DaliDevice.SlavesOnOffRead -= SlavesOnOffRead;
            DaliDevice.SlaveConflictsRead -= SlaveConflictsRead;
            DaliDevice.EmergencyCapableRead -= DaliDeviceOnEmergencyCapableRead;
            DaliDevice.NameRead -= DaliDeviceNameRead;
            DaliDevice.GroupConflictsResolved -= DaliDeviceGroupConflictsResolved;
            DaliDevice.ColorControlCapableRead -= DaliDeviceColorControlCapableRead;
            DaliDevice.MonitoringFlagSetForChannel -= DaliDeviceMonitoringFlagSetForChannel;
        }

        /// <summary>
        /// Only address tiles are handled. After the address's own flag is set, every group's
        /// failure flag is recomputed, since the address may belong to several groups.
        /// </summary>
        internal void SetFailures(TileViewModel tile)
        {
            if (tile is not DeviceAddressViewModel deviceAddress)
                return;
            deviceAddress.HasFailure = deviceAddress.LampStatus == LampStatus.LostBallast || deviceAddress.LampStatus == LampStatus.Error;
            this.Groups.ForEach(SetGroupFailures);
        }

        private void SetGroupFailures(GroupViewModel group)
        {
            group.HasFailure= group.Addresses.Any(i => this.Addresses[i].LampStatus == LampStatus.Error || this.Addresses[i].LampStatus == LampStatus.LostBallast);
        }
        
        /// <summary>
        /// The previous tile's Selected flag is cleared when deselecting, when switching to another
        /// address, or when a group was current. The group is cleared after the address is set, and
        /// both setters recompute HasSelelectedTile, so the final value reflects both assignments.
        /// </summary>
        internal void SetCurrentSelectedAddress(DeviceAddressViewModel address, bool select)
        {
            if (!select || (CurrentSelectedAddress != null && CurrentSelectedAddress.Id != address.Id) || CurrentSelectedGroup != null)
            {
                this.CurrentSelectedTile.Selected = false;
            }
            this.CurrentSelectedAddress = select ? address : null;
            this.CurrentSelectedGroup = null;
        }

        /// <summary>
        /// Mirror of SetCurrentSelectedAddress with the roles of group and address swapped; the
        /// address is cleared after the group is set.
        /// </summary>
        internal void SetCurrentSelectedGroup(GroupViewModel group, bool select)
        {
            if (!select || (CurrentSelectedGroup != null && CurrentSelectedGroup.Id != group.Id) || CurrentSelectedAddress != null)
            {
                this.CurrentSelectedTile.Selected = false;
            }
            this.CurrentSelectedGroup = select ? group : null;
            this.CurrentSelectedAddress = null;
        }
    }
}
