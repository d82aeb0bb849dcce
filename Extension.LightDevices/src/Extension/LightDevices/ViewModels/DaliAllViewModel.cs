/*
 * Builds the DALI overview tab for one output channel and keeps it current from events raised by
 * the DALI device. The tab holds a row per DALI group and, in groups-and-slaves mode, a row per
 * used ballast address. Each device event handler first drops events for other channels. It then
 * finds the matching row in Outputs by item kind and index and pushes in the new level, status,
 * name or configuration, sending some of these updates through the dispatcher. The used-addresses
 * handler adds and removes ballast rows as addresses appear and disappear. Both row view models
 * wire their on/off, additional-function and staircase commands straight to the device, ballast
 * rows addressing one device and group rows a whole group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Extension.DALI.Model.Configuration;
using Extension.DALI.Communication;
using Extension.DALI.Events;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Devices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using AdditionalFunctionStatus = Extension.DALI.Model.AdditionalFunctionStatus;
using HelpPage = Extension.DALI.Model.HelpPage;
using SetLevelOrSwitchMode = Extension.DALI.Model.SetLevelOrSwitchMode;

namespace Extension.LightDevices.ViewModels
{
    /// <summary>
    /// Viewmodel presenting the overview of the groups (and optionally the ballasts) of a DALI output
    /// </summary>
    public class DaliAllViewModel : AllViewModel
    {
        /// <summary>
        /// Every handler below reads its stored configuration through this device's Outputs,
        /// indexed by the channel carried in the event.
        /// </summary>
        private readonly IDaliDevice _daliDevice;
        private readonly IHelpDisplayer _helpDisplayer;

        #region Constructors

        /// <summary>
        /// Constructor of the view model
        /// </summary>
        /// <param name="allViewMode">The view mode that should be applied (Groups only or groups and slaves)</param>
        /// <param name="channel">Number of the output on which this viewmodel should operate</param>
        /// <param name="daliDevice">The DALI device that is represented by this ViewModel</param>
        /// <param name="dispatcherService">The service providing dispatching functionality</param>
        /// <param name="eventAggregator">The event aggregator used by the PRISM modular framework</param>
        /// <param name="helpDisplayer">The help service</param>
        public DaliAllViewModel(AllViewMode allViewMode, byte channel, IDaliDevice daliDevice, IDispatcherService dispatcherService,
            IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
            : base(allViewMode, channel, false, daliDevice.Capabilities, dispatcherService, eventAggregator)
        {
            _helpDisplayer = helpDisplayer;

            // Burn-in and force-lock visibility are read once here from the device capabilities.
            BurnInVisibility = daliDevice.Capabilities.HasBurnInFeature ? Visibility.Visible : Visibility.Collapsed;
            ForceLockLVisibility = daliDevice.Capabilities.HasForceLockFeature ? Visibility.Visible : Visibility.Collapsed;
            _daliDevice = daliDevice;

            // Group rows are added first, in DaliGroups order, so a group's position in DaliGroups
            // is also its position in Outputs. DaliDeviceGroupChangedEvent depends on this, and it
            // holds only while group rows stay at the front of Outputs.
            Outputs.AddRange(daliDevice.Outputs.ElementAt(channel).DaliGroups.Select(dg =>
                new DaliGroupOutputRowViewModel(this, channel, daliDevice, dg)));

            if (allViewMode == AllViewMode.GroupsAndSlaves)
            {
                // A ballast row is created for each listed used id, and the id is cast to byte to
                // become the row's address.
                Outputs.AddRange(daliDevice.Outputs.ElementAt(channel).UsedAddresses.UsedDevicesIds.Select(ua =>
                    new DaliBallastOutputRowViewModel(this, channel, (byte)ua, daliDevice)));
            }

            // Subscribe to the events of the DALI device.
            _daliDevice.GroupChangedEvent += DaliDeviceGroupChangedEvent;
            _daliDevice.LevelsRead += DaliDeviceLevelsRead;
            _daliDevice.GroupStatusRead += DaliDeviceOnGroupStatusRead;
            _daliDevice.DeviceStatusRead += DaliDeviceDeviceStatusRead;
            _daliDevice.NameRead += DaliDeviceNameRead;
            _daliDevice.SlaveTypeRead += DaliDeviceSlaveTypeConfigurationRead;
            _daliDevice.BallastSwappedEvent += DaliDeviceBallastSwappedEvent;

            if (allViewMode == AllViewMode.GroupsAndSlaves)
            {
                // Ballast rows exist only in groups-and-slaves mode, so the used-addresses handler
                // is attached only then. In groups-only mode no ballast rows are ever added or
                // removed after construction.
                daliDevice.UsedAddressesRead += DaliDeviceUsedAddressesRead;
            }
        }

        /// <summary>
        /// After a swap, the rows for both the source and the destination address have their
        /// configuration status reset, and the slave device type is requested again for both. The
        /// results come back through SlaveTypeRead.
        /// </summary>
        private void DaliDeviceBallastSwappedEvent(object sender, BallastSwappedEventArgs e)
        {
            // We'll just throw away the cached information regarding the supported slave types and discovered emergency
            // capabilities for the given channel (otherwise we'll show incorrect information).
            if (e.Channel != Channel)
            {
                return;
            }

            // Rows are matched by device kind and address. Either row may be missing, for example
            // in groups-only mode; it is then skipped, but both device types are still requested.
            var sourceRowVm = Outputs.FirstOrDefault(vm => vm.ItemType == GroupOrDevice.Device && vm.ItemIndex == e.Source);
            var destinationRowVm = Outputs.FirstOrDefault(vm => vm.ItemType == GroupOrDevice.Device && vm.ItemIndex == e.Destination);
            if (sourceRowVm != null)
            {
                sourceRowVm.ResetConfigurationStatus();
            }
            if (destinationRowVm != null)
            {
                destinationRowVm.ResetConfigurationStatus();
            }

            _daliDevice.ReadSlaveDeviceType(e.Channel, e.Source);
            _daliDevice.ReadSlaveDeviceType(e.Channel, e.Destination);
        }

        /// <summary>
        /// The received slave type goes into the device's stored slave configuration at ItemIndex,
        /// not into a row. The used-addresses handler later reads RawSlaveTypes from there.
        /// </summary>
        private void DaliDeviceSlaveTypeConfigurationRead(object sender, SlaveTypeConfiguration stc)
        {
            if (stc.Channel != Channel)
            {
                return;
            }

            var ballastVm = _daliDevice.Outputs.ElementAt(stc.Channel).SlavesConfigurations.ElementAt(stc.ItemIndex);
            ballastVm.SlaveTypeConfiguration = stc;
        }

        private void DaliDeviceNameRead(object sender, NameReadEventArgs e)
        {
            if (e.Channel != Channel)
            {
                return;
            }

            // Matching on both index and kind matters because a group and a ballast can share an
            // index. If no row matches, the name is dropped.
            Outputs.FirstOrDefault(orvm => orvm.ItemIndex == e.Index && orvm.ItemType == e.GroupOrDevice)
                ?.UpdateName(e.Name);
        }

        private void DaliDeviceDeviceStatusRead(object sender, StatusesEventArgs e)
        {
            if (e.Channel != Channel)
            {
                return;
            }

            foreach (var item in e.Statuses)
            {
                // Each status entry is routed by its own GroupOrDevice flag, so one event can
                // update group rows and ballast rows together.
                var groupOrBallast = item.GroupOrDevice == GroupOrDevice.Device
                    ? Outputs.FirstOrDefault(i => i.ItemType == GroupOrDevice.Device && i.ItemIndex == item.Number)
                    : Outputs.FirstOrDefault(i => i.ItemType == GroupOrDevice.Group && i.ItemIndex == item.Number);

                if (groupOrBallast != null)
                {
                    // The cast to ConfigurationBase gives both branches of the conditional one
                    // type. Group entries use the group's GroupConfiguration, and ballast entries
                    // use the slave configuration at that address.
                    var itemConfiguration = item.GroupOrDevice == GroupOrDevice.Group
                        ? (ConfigurationBase)_daliDevice.Outputs.ElementAt(item.Channel).DaliGroups.ElementAt(item.Number).GroupConfiguration
                        : _daliDevice.Outputs.ElementAt(item.Channel).SlavesConfigurations.ElementAt(item.Number);

                    // The lambda captures variables declared inside the loop body, so each queued
                    // update keeps its own row, status entry and configuration.
                    DispatcherService.Invoke(() =>
                    {
                        // Burn-in is written only when the item's configuration has burn-in
                        // enabled; otherwise the row keeps its previous value. Force lock and the
                        // additional function are always written.
                        if (itemConfiguration.BurnInEnabled)
                        {
                            groupOrBallast.BurnIn = item.BurnIn ? AdditionalFunctionStatus.On : AdditionalFunctionStatus.Off;
                        }
                        groupOrBallast.ForceLock = item.ForcedOperationStatus ? AdditionalFunctionStatus.On : AdditionalFunctionStatus.Off;

                        groupOrBallast.AdditionalFunction = itemConfiguration.AdditionalFunction;
                        groupOrBallast.AdditionalFunctionStatus = item.AdditionalFunctionStatus;
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// The position of each flag in UsedDevices is the ballast address: flags [true, false,
        /// true] mean addresses 0 and 2 are in use. A used address without a row gets a new ballast
        /// row. A used address with a row, while the tab is active, gets its supported slave types
        /// refreshed. A free address that still has a row loses it.
        /// </summary>
        private void DaliDeviceUsedAddressesRead(object sender, CommunicationEvent e)
        {
            var batchAddList = new List<OutputRowViewModel>();
            if (e.Channel != Channel)
            {
                return;
            }

            // addressesPos starts at 0 and is advanced at the end of every iteration, so it always
            // equals the index of the current flag.
            int addressesPos = 0;

            var changed = false;

            // The contents of a this list is either "1" to indicate that a given address is in use, or "0" to indicate
            // that the address is free.
            foreach (var usedDevice in e.UsedDevices)
            {
                var ballast = addressesPos;

                if (usedDevice)
                {
                    var itemVm = Outputs.FirstOrDefault(orw => orw.ItemIndex == addressesPos && orw.ItemType == GroupOrDevice.Device);

                    if (itemVm == null)
                    {
                        var ballastViewModel = new DaliBallastOutputRowViewModel(this, Channel, (byte)ballast, _daliDevice);

                        // The name is fetched only when the view has been entered. Otherwise the
                        // row keeps the plain "EVG n" label set by its constructor.
                        if (IsEntered)
                        {
                            var name = _daliDevice.GetName(Channel, (byte)ballast, GroupOrDevice.Device, false, false);
                            ballastViewModel.UpdateName(name);
                        }

                        // New rows are not added to Outputs here. They are collected and added in
                        // one step through the dispatcher below.
                        batchAddList.Add(ballastViewModel);
                        changed = true;
                    }
                    else if (IsActive)
                    {
                        // If this device is active, we can assess whether the emergency capabilities were read, for this reason
                        // we'll pass the information to the viewmodel
                        var channel = _daliDevice.Outputs.ElementAt(e.Channel).SlavesConfigurations.ElementAt(ballast);

                        // If the slave type has not been read yet, an error is logged and the
                        // row's supported slave types are left as they were.
                        if (channel?.SlaveTypeConfiguration == null)
                        {
                            lanleLor.Base.Logger.Logger.GetLogger().LogError($"No slave configuration for ballast {ballast} on channel {e.Channel}");
                        }
                        else
                        {
                            itemVm.SupportedSlaveDeviceTypes = channel.SlaveTypeConfiguration.RawSlaveTypes.GetIndexesOfSetBits();
                        }
                    }
                }
                else
                {
                    var vm = Outputs.FirstOrDefault(orw => orw.ItemIndex == addressesPos && orw.ItemType == GroupOrDevice.Device);
                    if (vm != null)
                    {
                        // Each removal is queued on the dispatcher separately, and the change flag
                        // makes the view refresh below.
                        DispatcherService.Invoke(() =>
                        {
                            Outputs.Remove(vm);
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                        changed = true;
                    }
                }

                addressesPos++;
            }
            // We want to make sure that the name is set for all slaves. We'll to this by calling the device representation,
            // building up the queue of queries that must be submitted to the device.
            if (changed)
            {
            	// Additions and the refresh happen only when the view has been entered. If it has
            	// not, the rows in batchAddList are discarded, and a later UsedAddressesRead finds
            	// those addresses still without rows and creates them again.
            	if (IsEntered)
                {
	                DispatcherService.Invoke(() =>
	                {
	                	if (batchAddList.Any())
	                	{
		                    Outputs.AddRange(batchAddList);
	    	            }
		                // The refresh also runs when only removals happened, so the view reflects
		                // them.
		                View.Refresh();
	                }, System.Windows.Threading.DispatcherPriority.Normal);

                    // The cyclic refresh for this channel is scheduled only after a change while
                    // entered; OnEnter schedules it as well.
                    _daliDevice.ScheduleCyclicRefreshOfOverviewData(Channel);
                }
            }
        }

        private void DaliDeviceOnGroupStatusRead(object sender, StatusesEventArgs e)
        {
            if (e == null || e.Statuses == null || e.Channel != Channel)
            {
                return;
            }

            // Statuses are positional from e.Offset: with Offset 4 and three statuses, group rows
            // 4, 5 and 6 receive entries 0, 1 and 2. Only group rows are updated here.
            for (byte itemIndex = e.Offset; itemIndex < e.Statuses.Count() + e.Offset; itemIndex++)
            {
                var groupOrBallast = Outputs.FirstOrDefault(ovm => ovm.ItemIndex == itemIndex && ovm.ItemType == GroupOrDevice.Group);
                if (groupOrBallast != null)
                {
                    var status = e.Statuses.ElementAt(itemIndex - e.Offset);
                    groupOrBallast.AdditionalFunctionStatus = status.AdditionalFunctionStatus;

                    // Staircase status is shown only when the group is configured for staircase
                    // lighting; any other function sets Not_Supported.
                    var addFunction = _daliDevice.GetGroup(e.Channel, itemIndex).GroupConfiguration.AdditionalFunction;
                    groupOrBallast.StairFunctionStatus = (addFunction == AdditionalFunction.StaircaseLighting)
                        ? status.StaircaseLightingStatus
                        : AdditionalFunctionStatus.Not_Supported;
                }
            }
        }

        private void DaliDeviceLevelsRead(object sender, LevelsEventsArgs e)
        {
            if (e == null || e.Channel != Channel)
            {
                return;
            }

            // Uses the same offset scheme as group statuses, but the row kind comes from
            // e.GroupOrDevice, so one handler serves both groups and ballasts. With Offset 0 and
            // 16 levels, rows with indices 0 to 15 are updated.
            for (var itemIndex = e.Offset; itemIndex < (e.Levels.Length + e.Offset); itemIndex++)
            {
                var groupOrBallastVm = Outputs.FirstOrDefault(orvw => orvw.ItemIndex == itemIndex && orvw.ItemType == e.GroupOrDevice);
                if (groupOrBallastVm != null)
                {
                    groupOrBallastVm.BrightnessLevel = e.Levels[itemIndex - e.Offset];
                }
            }
        }

        private void DaliDeviceGroupChangedEvent(object sender, GroupAction e)
        {
            if (Channel != e.Channel)
            {
                return;
            }

            if (e.ActionType == GroupActionType.Deactivated)
            {
                // Outputs is indexed by position, not by ItemIndex, so this works only while group
                // rows occupy the first positions in DaliGroups order. Action types other than
                // Activated and Deactivated leave visibility unchanged.
                Outputs[e.GroupNumber].Visiblity = Visibility.Collapsed;
            }
            else if (e.ActionType == GroupActionType.Activated)
            {
                Outputs[e.GroupNumber].Visiblity = Visibility.Visible;
            }
        }

        /// <summary>
        /// Entering the tab shows the general help page and then schedules the cyclic refresh of
        /// overview data for this channel.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _daliDevice?.DisplayHelp(HelpPage.General, _helpDisplayer);
            _daliDevice.ScheduleCyclicRefreshOfOverviewData(Channel);
        }
        #endregion
    }

    /// <summary>
    /// Viewmodel used to represent all information associated with a DALI ballast
    /// </summary>
    public class DaliBallastOutputRowViewModel : OutputRowViewModel
    {
        private readonly IDaliDevice _daliDevice;
        private bool _isConfigured;

        /// <summary>
        /// Gets a Boolean value indicating whether the ballast is configured.
        /// </summary>
        public override bool IsConfigured
        {
            get { return _isConfigured; }
            // PropertyChanged is raised on every assignment, even when the value does not change.
            protected set
            {
                _isConfigured = value;
                OnPropertyChanged(nameof(IsConfigured));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The parent view model.</param>
        /// <param name="channel">The channel the ballast is connected to.</param>
        /// <param name="itemIndex">The address of the ballast.</param>
        /// <param name="daliDevice">The DALI device.</param>
        public DaliBallastOutputRowViewModel(AllViewModel parent, byte channel, byte itemIndex, IDaliDevice daliDevice) : base(parent, GroupOrDevice.Device, itemIndex)
        {
            _daliDevice = daliDevice;

            // SlaveConfigurationChanged is a device-wide event, so every ballast row receives
            // changes for all ballasts and filters them by channel and address itself.
            _daliDevice.SlaveConfigurationChanged += DaliDeviceSlaveConfigurationChanged;

            Channel = channel;

            // Labels are 1-based: address 0 is shown as "EVG 1".
            UserFriendlyName = $"EVG {itemIndex + 1}";

            // The channel and address must exist in the device's Outputs and SlavesConfigurations,
            // or ElementAt throws.
            Function = daliDevice.Outputs.ElementAt(channel).SlavesConfigurations.ElementAt(itemIndex).AdditionalFunction;

            // On and off use Switch mode with levels 255 and 0. All commands capture the channel
            // and address passed to this constructor.
            SwitchOn = new DelegateBasedCommand(() => { daliDevice.SetBrightness(channel, itemIndex, GroupOrDevice.Device, 255, SetLevelOrSwitchMode.Switch); });
            SwitchOff = new DelegateBasedCommand(() => { daliDevice.SetBrightness(channel, itemIndex, GroupOrDevice.Device, 0, SetLevelOrSwitchMode.Switch); });

            ActivateAdditionalFunction = new DelegateBasedCommand(() => { daliDevice.ToggleAdditionalFunction(channel, itemIndex, GroupOrDevice.Device, true); });
            DeactivateAdditionalFunction = new DelegateBasedCommand(() => { daliDevice.ToggleAdditionalFunction(channel, itemIndex, GroupOrDevice.Device, false); });

            ActivateStaircaseFunction = new DelegateBasedCommand(() => { daliDevice.ToggleStaircaseFunction(channel, itemIndex, true); });
            DeactivateStaircaseFunction = new DelegateBasedCommand(() => { daliDevice.ToggleStaircaseFunction(channel, itemIndex, false); });
        }

        private void DaliDeviceSlaveConfigurationChanged(object sender, BallastConfigurationChangedEventArgs e)
        {
            if (e.Channel != Channel || e.Index != ItemIndex)
            {
                return;
            }

            // Changes that arrive while the parent tab is inactive are ignored entirely, including
            // IsConfigured.
            if (!Parent.IsActive)
            {
                return;
            }

            IsConfigured = _daliDevice.HasConfigurationRead(Channel, ItemIndex);

            // When the configuration is incomplete, a read of the missing parts is requested and
            // the emergency flag is left alone until an event arrives with the configuration read.
            if (!IsConfigured)
            {
                _daliDevice.ReadMissingSlaveConfiguration(Channel, ItemIndex);
                return;
            }

            if (e.Configuration.EmergencyDeviceDiscovered)
            {
                // There are some EDs that do not support emergency, they'll send a frame which suggests that they are emergency devices.
                // We need to catch this exceptional case, the capabilities will be null.
                if (e.Configuration.EmergencyCapabilities == null)
                {
                    // In this branch EmergencyDeviceDiscovered is true, so a device that reports
                    // itself as emergency but has no capabilities is still marked as an emergency
                    // device.
                    IsEmergencyDevice = e.Configuration.EmergencyDeviceDiscovered;
                    return;
                }

                // When capabilities are present, the ballast counts as an emergency device only if
                // it is not switched-maintained control gear.
                IsEmergencyDevice = !e.Configuration.EmergencyCapabilities.SwitchedMaintainedControlGear;
            }
            else
            {
                IsEmergencyDevice = false;
            }
        }

        protected override void OnBrightnessSet(byte channel, byte itemIndex, byte value)
        {
            // Brightness set from the row uses Set mode, while the on/off commands use Switch
            // mode. It addresses the channel and index passed in, not the row's own fields.
            _daliDevice.SetBrightness(channel, itemIndex, GroupOrDevice.Device, value, SetLevelOrSwitchMode.Set);
        }

        public override void UpdateName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                name = "(" + name + ")";
            }
            // Address 2 named "Hall" becomes "EVG 3 (Hall)". A null or empty name gives "EVG 3 "
            // with a trailing space.
            UserFriendlyName = $"EVG {ItemIndex + 1} {name}";
            OnPropertyChanged(nameof(UserFriendlyName));
        }
    }

    /// <summary>
    /// The view model corresponding to a DaliGroup output row (a row of the DALI groups tab).
    /// </summary>
    public sealed class DaliGroupOutputRowViewModel : OutputRowViewModel
    {
        private readonly IDaliDevice _daliDevice;

        /// <summary>
        /// Constructor of the DaliGroupOutputRowViewModel class.
        /// </summary>
        /// <param name="parent">The parent view model.</param>
        /// <param name="channel">The channel (sometimes also referenced as output) that the DALI group row view model is responsible for.</param>
        /// <param name="daliDevice">The DALI device.</param>
        /// <param name="daliGroup">The DALI group represented by this row.</param>
        public DaliGroupOutputRowViewModel(AllViewModel parent, byte channel, IDaliDevice daliDevice, DaliGroup daliGroup)
            : base(parent, GroupOrDevice.Group, daliGroup.GroupIndex)
        {
            // Initial visibility comes from the group's IsActive. Afterwards the parent's
            // group-changed handler sets it.
            Visiblity = daliGroup.IsActive ? Visibility.Visible : Visibility.Collapsed;

            _daliDevice = daliDevice;

            Channel = channel;

            string groupName = string.IsNullOrEmpty(daliGroup.GroupConfiguration.Name)
                ? string.Empty : "(" + daliGroup.GroupConfiguration.Name + ")";

            // Group index 0 named "Hall" becomes "G1 (Hall)", and an unnamed group gives "G1 "
            // with a trailing space.
            UserFriendlyName = $"G{daliGroup.GroupIndex + 1} {groupName}";

            AdditionalFunction = daliGroup.GroupConfiguration.AdditionalFunction;

            // For conversion mode or an undefined function, both the activate and deactivate
            // controls are hidden. Other functions keep the base class visibility.
            if (AdditionalFunction == AdditionalFunction.ConversionMode || AdditionalFunction == AdditionalFunction.Undefined)
            {
                AdditionalFunctionActivateVisibility = Visibility.Collapsed;
                AdditionalFunctionDeactivateVisibility = Visibility.Collapsed;
            }

            Function = AdditionalFunction;

            // On and off address the group's own Output rather than the channel passed to this
            // constructor.
            SwitchOn = new DelegateBasedCommand(() => { daliDevice.SetGroupLevel(daliGroup.Output, daliGroup.GroupIndex, 255); });
            SwitchOff = new DelegateBasedCommand(() => { daliDevice.SetGroupLevel(daliGroup.Output, daliGroup.GroupIndex, 0); });

            ActivateAdditionalFunction = new DelegateBasedCommand(() =>
            {
                daliDevice.ToggleAdditionalFunction(channel, daliGroup.GroupIndex, GroupOrDevice.Group, true);
            });
            DeactivateAdditionalFunction = new DelegateBasedCommand(() =>
            {
                daliDevice.ToggleAdditionalFunction(channel, daliGroup.GroupIndex, GroupOrDevice.Group, false);
            });

            ActivateStaircaseFunction = new DelegateBasedCommand(() => { daliDevice.ToggleStaircaseFunction(channel, daliGroup.GroupIndex, true); });
            DeactivateStaircaseFunction = new DelegateBasedCommand(() => { daliDevice.ToggleStaircaseFunction(channel, daliGroup.GroupIndex, false); });
        }

        /// <inheritdoc />
        protected override void OnBrightnessSet(byte channel, byte itemIndex, byte value)
        {
            // Ignores the passed channel and index and uses this row's Channel and ItemIndex.
            _daliDevice?.SetGroupLevel(Channel, ItemIndex, value);
        }

        public override void UpdateName(string name)
        {
            // The name is always wrapped in brackets here, so an empty name gives "G1 ()", unlike
            // the constructor's format.
            UserFriendlyName = $"G{ItemIndex + 1} ({name})";
            OnPropertyChanged(nameof(UserFriendlyName));
        }
    }
}
