/*
 * Detail tab that shows one device-detail view per gateway output. It receives the names, levels,
 * statuses, failures and emergency data that communication delivers. Each incoming call is routed
 * by its channel number, which is also the index of that output's tab item, to the output's
 * DeviceDetailViewModel. When the tab is entered or the selected output changes, it activates that
 * output's view, tells the communication filter which slave or group to read detailed properties
 * for, and fills in missing item names from configuration. Dispose detaches the selection handler
 * before disposing the outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.Utils;

namespace lanleLor.Talmevio.ViewModels.Dali.Detail
{
    public class DevicesDetailsContainerViewModel : TabViewModelBase, IItemNamesRecevier, ILevelsReceiver, IStatusReceiver, IEmergencyReceiver
    {
        private readonly INewDaliGenerationCommunicationFilter _newDaliGenerationCommunicationFilter;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly ICommunicationController _communicationController;

        public OutputsContainerViewModel OutputsViewModels { get; }

        public DevicesDetailsContainerViewModel(LightDeviceDescription lightDeviceDescription,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter,
            IConfigurationProvider configurationProvider,
            ICommandSender commandSender,
            IEventAggregator eventAggregator,
            IDaliItemsDataManager daliItemsDataManager,
            IDispatcherService dispatcherService,
            ICommunicationController communicationController)
            : base(false)
        {
            _configurationProvider = configurationProvider;
            _newDaliGenerationCommunicationFilter = newDaliGenerationCommunicationFilter;
            OutputsViewModels = new OutputsContainerViewModel();
            // Outputs are added in order from 0 to NumberOfOutputs - 1, so an item's index equals
            // its output number. With zero outputs the collection stays empty.
            for (int output = 0; output < lightDeviceDescription.DaliParams.NumberOfOutputs; output++)
            {
                OutputsViewModels.Items.Add(new OutputContainerItem(StringUtils.CreateOutputLabel(output),
                    new DeviceDetailViewModel((byte)output, newDaliGenerationCommunicationFilter, configurationProvider,
                        commandSender, this, eventAggregator, daliItemsDataManager, dispatcherService,
                        lightDeviceDescription, communicationController)));
            }
            // Subscribed here and removed again in Dispose.
            OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;
            _communicationController = communicationController;
        }

        private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            OnSelectedChannelChanged((byte)e.SelectedIndex);
        }

        public void SetEnabledSlaves(byte channel, IEnumerable<bool> enabledSlaves)
        {
            GetDeviceDetailViewModel(channel).SetEnabledSlaves(enabledSlaves);
        }

        public void SetSlavesInGroups(byte channel, byte groupId, IEnumerable<int> slavesInGroup)
        {
            GetDeviceDetailViewModel(channel).SetSlavesInGroups(groupId, slavesInGroup);
        }

        private DeviceDetailViewModel GetDeviceDetailViewModel(byte channel)
        {
            // The channel is used directly as the index, so it must be below the output count. The
            // cast relies on the constructor having put a DeviceDetailViewModel in every item.
            return (DeviceDetailViewModel)OutputsViewModels.Items[channel].Content;
        }

        public override void OnTabEnter()
        {
            base.OnTabEnter();
            // Resynchronizes with the channel the filter has selected, which may have changed
            // while the tab was not shown.
            OnSelectedChannelChanged(_newDaliGenerationCommunicationFilter.SelectedChannel);
        }

        private void OnSelectedChannelChanged(byte selectedChannel)
        {
            // Assigns only when the index differs, so an unchanged selection does not raise a
            // redundant change.
            if (OutputsViewModels.SelectedIndex != selectedChannel)
            {
                OutputsViewModels.SelectedIndex = selectedChannel;
            }
            var deviceDetail = (DeviceDetailViewModel)OutputsViewModels.Items[OutputsViewModels.SelectedIndex].Content;
            var selectedItem = deviceDetail.SelectedItem;
            // Only OnTabLeave clears this flag, and it clears it for every output.
            deviceDetail.IsActive = true;
            if (selectedItem != null)
            {
                // Devices and emergency devices both enable slave properties, and groups enable
                // group properties. Any other item type leaves the filter as it is.
                if (selectedItem.Type == ItemType.Device || selectedItem.Type == ItemType.EmergencyDevice)
                {
                    _newDaliGenerationCommunicationFilter.EnableDetailedViewRelatedPropertiesForSlave(
                        (byte)OutputsViewModels.SelectedIndex, selectedItem.Number);
                }
                else if (selectedItem.Type == ItemType.Group)
                {
                    _newDaliGenerationCommunicationFilter.EnableDetailedViewRelatedPropertiesForGroup(
                        (byte)OutputsViewModels.SelectedIndex, selectedItem.Number);
                }
            }
            else
            {
                // With nothing selected there is no item to read details for, so the communication
                // controller is cleared.
                _communicationController.Clear();
            }
            deviceDetail.OnEnter();
            foreach (DeviceDetailItem item in deviceDetail.Items)
            {
                // Looks up only unnamed items, so names already set through SetGroupName or
                // SetSlaveName are kept.
                if (item.Name == null)
                {
                    var groupOrDevice = (item.Type == ItemType.Device || item.Type == ItemType.EmergencyDevice) ? GroupOrDevice.Device : GroupOrDevice.Group;
                    item.Name = _configurationProvider.GetNameOfItem(deviceDetail.Channel, item.Number, groupOrDevice, true);
                }
            }
        }

        public override void OnTabLeave()
        {
            base.OnTabLeave();
            foreach (OutputContainerItem output in OutputsViewModels.Items)
            {
                output.Content.IsActive = false;
            }
        }

        public void SetGroupName(byte channel, int group, string name)
        {
            GetDeviceDetailViewModel(channel).OnGroupName((byte)group, name);
        }

        public void SetSlaveName(byte channel, int slave, string name)
        {
            GetDeviceDetailViewModel(channel).OnSlaveName((byte)slave, name);
        }

        public void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset)
        {
            // The group offset is cast to byte, while the slave offset in SetSlavesLevels is
            // passed on as an int.
            GetDeviceDetailViewModel(channel).SetGroupLevels(levels, (byte)offset);
        }

        public void SetSlavesLevels(byte channel, IEnumerable<int> levels, int offset)
        {
            GetDeviceDetailViewModel(channel).SetSlavesLevels(levels, offset);
        }

        public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            // Applies only the used addresses. The lamp and slave failure responses are not used
            // by this view.
            GetDeviceDetailViewModel(usedAddresses.Channel).SetEnabledSlaves(usedAddresses.UsedDevices);
        }

        /// <summary>
        /// Required by the receiver interfaces. This view takes no action on group status, and the
        /// other empty handlers below follow the same rule.
        /// </summary>
        public void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
        }

        public void OnStatuses(IEnumerable<Status> statuses)
        {
            // The early return keeps First from throwing on an empty batch.
            if (!statuses.Any())
            {
                return;
            }
            // Routes the whole batch to the channel of the first status. For example, statuses for
            // channel 1 all go to output item 1.
            GetDeviceDetailViewModel(statuses.First().Channel).OnStatuses(statuses);
        }

        public void OnSlaveStatus(byte channel, IEnumerable<Status> slaveStatuses)
        {
        }

        public void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
        {
            GetDeviceDetailViewModel(channel).OnSlaveTimers(slaveIndex, operatingHours, burnInTime);
        }

        public void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures)
        {
            GetDeviceDetailViewModel(channel).SetLampFailures(indexesOfLampsWithFailures);
        }

        public void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures)
        {
            GetDeviceDetailViewModel(channel).SetSlaveFailures(indexesOfSlavesWithFailures);
        }

        public void OnFramingErrors(byte channel, IEnumerable<int> indexesOfSlavesWithFramingErrors)
        {
        }

        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
        }

        public void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            GetDeviceDetailViewModel(slavesInGroup.Channel).SetSlavesInGroups((byte)groupId, slavesInGroup.UsedDeviceIds);
        }

        public void OnSlavesOnOff(Response slavesOnOffResponse)
        {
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

        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
            GetDeviceDetailViewModel(emergencyCapableResponse.Channel).OnEmergencyCapable(emergencyCapableResponse);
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

        public override void Dispose()
        {
            base.Dispose();
            // Detaches the handler before disposing, so a late selection change cannot reach this
            // view model.
            OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
            OutputsViewModels.Dispose();
        }
    }
}
