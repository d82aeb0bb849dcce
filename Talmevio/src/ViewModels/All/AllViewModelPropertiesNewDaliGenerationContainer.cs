/*
 * Builds one per-channel overview model for each output of the device and sends every incoming
 * response to the model for the response's channel. The position in the outputs list is the
 * channel number. Entering the tab, or picking another output, enables overview polling for the
 * selected channel and fills in names for rows that still lack one. Leaving the tab marks every
 * per-channel model inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ExtensionMethods;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class AllViewModelPropertiesNewDaliGenerationContainer : AllViewModelBase
    {
        private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
        private readonly IConfigurationProvider _configurationProvider;

        public OutputsContainerViewModel OutputsViewModels { get; }

        public AllViewModelPropertiesNewDaliGenerationContainer(IEventAggregator eventAggregator, LightDeviceDescription description,
            DaliCommandsManager commandsManager, INewDaliGenerationCommunicationFilter communicationFilter, IConfigurationProvider configurationProvider,
            ICommunicationControllerService communicationControllerService, IDaliItemsDataManager daliItemsDataManager, IDispatcherService dispatcherService) 
            : base(eventAggregator, description, commandsManager, dispatcherService)
        {
            _configurationProvider = configurationProvider;
            _communicationFilter = communicationFilter;
            OutputsViewModels = new OutputsContainerViewModel();
            // Position i in OutputsViewModels.Items gets the model for channel i.
            // GetChannelViewModel depends on this, because it indexes by channel. The label is the
            // localized "Output" text followed by 'A' offset by i.
            for (var i = 0; i < description.DaliParams.NumberOfOutputs; i++)
            {
                OutputsViewModels.Items.Add(new OutputContainerItem($"{LocalizableStrings.Messages["Output"]} {'A'.Offset(i)}",
                    new AllViewModelPropertiesNewDaliGeneration((byte)i, configurationProvider, communicationControllerService,
                        daliItemsDataManager, communicationFilter, dispatcherService, description)));
            }
            OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;
        }

        private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            UpdateSelectedChannel((byte)e.SelectedIndex);
        }

        public override void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            // The lampFailures and slaveFailures lists are handed on together with the
            // used-address list. The channel is always taken from usedAddresses.
            GetChannelViewModel(usedAddresses.Channel).SetDeviceStatuses(usedAddresses.UsedDevices, lampFailures.UsedDevices,
                slaveFailures.UsedDevices);
        }

        public override void OnEmergencyCapable(Response emergencyCapableResponse)
        {
            GetChannelViewModel(emergencyCapableResponse.Channel).SetEmergencyCapableDevices(emergencyCapableResponse.UsedDeviceIds);
        }

        /// <summary>
        /// The batch is read once into an array, so Any and First do not enumerate the source
        /// again. An empty batch is ignored. The whole batch goes to the model for the first
        /// status's channel.
        /// </summary>
        public override void OnStatuses(IEnumerable<Status> statuses)
        {
            statuses = statuses.ToArray();
            if (!statuses.Any())return;
            GetChannelViewModel(statuses.First().Channel).SetStatuses(statuses);
        }

        public override void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            GetChannelViewModel(slavesInGroup.Channel).SetSlavesInGroups(groupId, slavesInGroup.UsedDeviceIds);
        }

        public override void SetGroupName(byte channel, int group, string name)
        {
            GetChannelViewModel(channel).SetGroupName(group, name);
        }

        public override void SetSlaveName(byte channel, int slave, string name)
        {
            GetChannelViewModel(channel).SetSlaveName(slave, name);
        }

        public override void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset)
        {
            GetChannelViewModel(channel).SetLevel(levels, offset);
        }

        public override void SetSlavesLevels(byte channel, IEnumerable<int> levels, int offest)
        {
            GetChannelViewModel(channel).SetSlavesBrightness(levels, offest);
        }

        /// <summary>
        /// Indexes by channel and casts the content. The constructor only ever adds this model
        /// type, at the position equal to its channel.
        /// </summary>
        private AllViewModelPropertiesNewDaliGeneration GetChannelViewModel(byte channel)
        {
            return (AllViewModelPropertiesNewDaliGeneration)OutputsViewModels.Items[channel].Content;
        }

        /// <summary>
        /// When the tab is entered, the selected output follows the channel the communication
        /// filter currently has selected.
        /// </summary>
        public override void OnTabEnter()
        {
            base.OnTabEnter();
            UpdateSelectedChannel(_communicationFilter.SelectedChannel);
        }

        /// <summary>
        /// SelectedIndex is assigned only when it differs from the requested channel. The filter is
        /// then enabled for whatever index is selected. Rows without a name are then filled from
        /// the configuration, looked up by the selected channel, the row's number and whether the
        /// row is a device or a group.
        /// </summary>
        private void UpdateSelectedChannel(byte selectedChannel)
        {
            if (OutputsViewModels.SelectedIndex != selectedChannel)
            {
                OutputsViewModels.SelectedIndex = selectedChannel;
            }
            _communicationFilter.EnableOverviewRelatedProperties((byte)OutputsViewModels.SelectedIndex);
            var itemsCollection = GetChannelViewModel((byte)OutputsViewModels.SelectedIndex).Items;
            foreach (var row in itemsCollection)
            {
                if (!row.IsNameSet)
                {
                    var groupOrDevice = row.Type.IsDevice() ? GroupOrDevice.Device : GroupOrDevice.Group;
                    row.Name = _configurationProvider.GetNameOfItem((byte) OutputsViewModels.SelectedIndex,
                        (byte) (row.Number), groupOrDevice, true);
                }
            }
        }

        /// <summary>
        /// Every per-channel model is marked inactive. From then on their group-change and
        /// device-scan handlers no longer re-enable the filter.
        /// </summary>
        public override void OnTabLeave()
        {
            base.OnTabLeave();
            foreach (var item in OutputsViewModels.Items)
            {
                item.Content.IsActive = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The selection handler is removed before the container is disposed, so a late
            // selection change cannot reach this model.
            OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
            OutputsViewModels?.Dispose();
        }
    }
}
