/*
 * Hosts one detail view model per DALI output of a device. It routes the device's status, level,
 * timer, name and group-conflict events to the detail view model of the channel each event names.
 * Channel numbers are used directly as indexes into the output list, matching the order in which
 * the constructor created the outputs. Entering the tab or changing the selected output activates
 * that output's detail view and schedules cyclic refresh for its selected slave, emergency device
 * or group. It also fetches any item names that are still missing. Leaving the tab deactivates
 * every output, and Dispose detaches every handler.
 */
using System;
using System.Linq;
using Extension.Dgsx.Interfaces;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.ViewModels;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Extension.Dgsx.Utils;
using Extension.DALI.Model.Configuration;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public abstract class DevicesDetailsContainerViewModelBase : TabItemViewModelBase
    {
        protected DevicesDetailsContainerViewModelBase(
            IDgsxDevice daliDevice,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService)
        {
            Caption = LocalizableStrings.Messages["Detail"].ToString();
            _daliDevice = daliDevice;
            OutputsViewModels = new OutputsContainerViewModel();
            // Creates one item per output, so index i holds channel i, labelled by
            // CreateOutputLabel(i). If NumberOfDaliOutputs is 0, the container stays empty.
            for (var i = 0; i < _daliDevice.NumberOfDaliOutputs; i++)
            {
                OutputsViewModels.Items.Add(new OutputContainerItem(
                    Extension.DALI.Communication.StringUtils.CreateOutputLabel(i),
                    new DeviceDetailViewModel((byte)i, this, _daliDevice, eventAggregator, dispatcherService)));
            }

            OutputsViewModels.SelectedIndexChangedEvent += OutputsViewModelsSelectedIndexChangedEvent;

            // Each handler subscribed here is removed one for one in Dispose. A new event added
            // here needs the matching removal there.
            _daliDevice.DeviceStatusRead += DaliDeviceDeviceStatusRead;
            _daliDevice.GroupStatusRead += DaliDeviceGroupStatusRead;
            _daliDevice.LevelsRead += DaliDeviceOnLevelsRead;
            _daliDevice.TimersRead += DgsxDeviceSlaveTimersRead;
            _daliDevice.NameRead += DaliDeviceNameRead;
            _daliDevice.GroupConflictsResolved += GroupConflictsResolved;
        }

        /// <summary>
        /// The byte argument is the channel whose group conflicts were resolved. Only that output's
        /// group list is reloaded.
        /// </summary>
        private void GroupConflictsResolved(object sender, byte e)
        {
            var deviceDetailViewModel = GetDeviceDetailViewModel(e);
            deviceDetailViewModel.ReloadGroups();
        }

        private void DaliDeviceNameRead(object sender, NameReadEventArgs e)
        {
            var deviceDetailViewModel = GetDeviceDetailViewModel(e.Channel);
            // A Slave name goes to the slave list. Every other value is treated as a group name.
            if (e.GroupOrDevice == Extension.DALI.Model.GroupOrDevice.Slave)
            {
                deviceDetailViewModel.OnSlaveName(e.Index, e.Name);
            }
            else
            {
                deviceDetailViewModel.OnGroupName(e.Index, e.Name);
            }
        }

        public OutputsContainerViewModel OutputsViewModels { get; }

        private void DaliDeviceGroupStatusRead(object sender, Extension.DALI.Communication.StatusesEventArgs e)
        {
            var deviceDetailViewModel = GetDeviceDetailViewModel(e.Channel);
            deviceDetailViewModel.OnStatuses(e.Statuses);
        }

        private void DgsxDeviceSlaveTimersRead(object sender, Extension.DALI.Model.TimersEventArgs e)
        {
            var deviceDetailViewModel = GetDeviceDetailViewModel(e.Channel);
            deviceDetailViewModel.OnSlaveTimers(e.ItemIndex, e.OperatingHours, e.BurnInTime);
        }

        private void DaliDeviceDeviceStatusRead(object sender, Extension.DALI.Communication.StatusesEventArgs e)
        {
            // A device status event that carries no statuses is ignored, and the detail view keeps
            // what it showed.
            if (e.Statuses == null)
            {
                return;
            }
            var deviceDetailViewModel = GetDeviceDetailViewModel(e.Channel);
            deviceDetailViewModel.OnStatuses(e.Statuses);
        }

        private void DaliDeviceOnLevelsRead(object sender, Extension.DALI.Communication.LevelsEventsArgs levelsEventsArgs)
        {
            var deviceDetailViewModel = GetDeviceDetailViewModel(levelsEventsArgs.Channel);
            // The levels and their Offset are passed on unchanged, to the slave list or to the
            // group list depending on GroupOrDevice.
            if (levelsEventsArgs.GroupOrDevice == Extension.DALI.Model.GroupOrDevice.Slave)
            {
                deviceDetailViewModel.SetSlavesLevels(levelsEventsArgs.Levels, levelsEventsArgs.Offset);
            }
            else
            {
                deviceDetailViewModel.SetGroupLevels(levelsEventsArgs.Levels, levelsEventsArgs.Offset);
            }
        }

        private void OutputsViewModelsSelectedIndexChangedEvent(object sender, SelectedIndexChangedEventArgs e)
        {
            OnSelectedChannelChanged((byte)e.SelectedIndex);
        }
        private readonly IDgsxDevice _daliDevice;

        /// <summary>
        /// Expects channel to be a valid index and the item's Content to be a
        /// DeviceDetailViewModel. Otherwise the indexing or the cast throws.
        /// </summary>
        private DeviceDetailViewModel GetDeviceDetailViewModel(byte channel)
        {
            return (DeviceDetailViewModel)OutputsViewModels.Items[channel].Content;
        }
        public override void OnEnter()
        {
            base.OnEnter();
            // Restores the output last remembered by the device, then runs the same activation
            // path as a user selection.
            OutputsViewModels.SelectedIndex = _daliDevice.RecentlySelectedOutput;
            OnSelectedChannelChanged((byte)OutputsViewModels.SelectedIndex);
        }

        private void OnSelectedChannelChanged(byte selectedChannel)
        {
            // SelectedIndex is written only when it differs from the requested channel. When
            // OnEnter has already set it, it is not assigned again.
            if (OutputsViewModels.SelectedIndex != selectedChannel)
            {
                OutputsViewModels.SelectedIndex = selectedChannel;
            }

            var deviceDetailViewModel = (DeviceDetailViewModel)OutputsViewModels.Items[OutputsViewModels.SelectedIndex].Content;
            var detailItem = deviceDetailViewModel.SelectedItem;
            deviceDetailViewModel.IsActive = true;
            if (detailItem != null)
            {
                // Slaves and emergency devices share the device-data refresh, and groups use the
                // group refresh. When no item is selected, nothing is scheduled.
                if (detailItem.Type == Extension.DALI.Model.ItemType.Slave || detailItem.Type == Extension.DALI.Model.ItemType.Emergency)
                {
                    _daliDevice.ScheduleCyclicRefreshDetailedDeviceData((byte)OutputsViewModels.SelectedIndex, detailItem.Number);
                }
                else if (detailItem.Type == Extension.DALI.Model.ItemType.Group)
                {
                    _daliDevice.ScheduleCyclicRefreshDetailedGroupData((byte)OutputsViewModels.SelectedIndex, detailItem.Number);
                }
            }
            deviceDetailViewModel.OnEnter();
            foreach (var item in deviceDetailViewModel.Items)
            {
                // Only items whose Name is still null are looked up, so names that are already
                // known are not requested again.
                if (item.Name == null)
                {
                    // Slave and Emergency items are queried as GroupOrDevice.Slave. Every other
                    // item type is queried as Group.
                    var groupOrDevice = item.Type == Extension.DALI.Model.ItemType.Slave || item.Type == Extension.DALI.Model.ItemType.Emergency ? Extension.DALI.Model.GroupOrDevice.Slave : Extension.DALI.Model.GroupOrDevice.Group;
                    item.Name = _daliDevice.GetName(
                        selectedChannel,
                        item.Number,
                        groupOrDevice,
                        false,
                        true);
                }
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            // Every output is deactivated, not just the selected one, because
            // OnSelectedChannelChanged only ever sets IsActive to true.
            foreach (var outputViewModel in OutputsViewModels.Items)
            {
                outputViewModel.Content.IsActive = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            OutputsViewModels.SelectedIndexChangedEvent -= OutputsViewModelsSelectedIndexChangedEvent;
            _daliDevice.DeviceStatusRead -= DaliDeviceDeviceStatusRead;
            _daliDevice.GroupStatusRead -= DaliDeviceGroupStatusRead;
            _daliDevice.LevelsRead -= DaliDeviceOnLevelsRead;
            _daliDevice.TimersRead -= DgsxDeviceSlaveTimersRead;
            _daliDevice.NameRead -= DaliDeviceNameRead;
            _daliDevice.GroupConflictsResolved -= GroupConflictsResolved;
            // The container is disposed last, after its selection handler has been detached.
            OutputsViewModels.Dispose();
        }
    }
}
