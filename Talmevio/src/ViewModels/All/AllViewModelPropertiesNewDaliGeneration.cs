/*
 * Keeps the rows of one output channel's overview screen: groups, devices and emergency devices. A
 * collection view shows them sorted by type and then by number. Rows are added and removed as
 * group-change events for this channel arrive and as device-usage scans report which addresses are
 * in use. Later calls find rows by kind and number to write names, on/off, burn-in, forced
 * operation, timer status and brightness. Whenever the row set changes while the model is active,
 * the communication filter re-enables the overview properties for this channel. Dispose unhooks
 * the group event and disposes every row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ExtensionMethods;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class AllViewModelPropertiesNewDaliGeneration : DaliChannelViewModelBase
    {
        private readonly IConfigurationProvider _configurationProvider;
        private readonly ICommunicationControllerService _communicationControllerService;
        private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
        private readonly IDaliItemsDataManager _daliItemsDataManager;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Kept in a field so that the source behind View stays referenced for as long as this
        /// model lives.
        /// </summary>
        private readonly CollectionViewSource _collectionViewSource;
        private readonly LightDeviceDescription _lightDeviceDescription;
        public ICollectionView View { get; }

        public AllViewModelPropertiesNewDaliGeneration(byte channel,
            IConfigurationProvider configurationProvider,
            ICommunicationControllerService communicationControllerService,
            IDaliItemsDataManager daliItemsDataManager,
            INewDaliGenerationCommunicationFilter communicationFilter,
            IDispatcherService dispatcherService,
            LightDeviceDescription lightDeviceDescription)
        {
            Channel = channel;
            _configurationProvider = configurationProvider;
            _communicationControllerService = communicationControllerService;
            _daliItemsDataManager = daliItemsDataManager;
            _communicationFilter = communicationFilter;
            // This subscription is removed again in Dispose. Without that, the data manager would
            // keep this model alive and keep calling it.
            _daliItemsDataManager.GroupsChanged += GroupsChanged;
            _dispatcherService = dispatcherService;
            _lightDeviceDescription = lightDeviceDescription;

            // Rows are ordered first by their Type value and then by DisplayedNumber within each
            // type. Items is the source, so every row added to or removed from it shows up here.
            _collectionViewSource = new CollectionViewSource
            {
                Source = Items,
                SortDescriptions =
                {
                    new SortDescription(nameof(OverviewRowViewModel.Type), ListSortDirection.Ascending),
                    new SortDescription(nameof(OverviewRowViewModel.DisplayedNumber), ListSortDirection.Ascending)
                }
            };
            View = _collectionViewSource.View;
        }

        /// <summary>
        /// The data manager raises this event for every channel, so each per-channel model ignores
        /// events for other channels. The work runs through the dispatcher because Items and View
        /// are bound to the UI.
        /// </summary>
        private void GroupsChanged(object sender, GroupAction e)
        {
            if (e.Channel != Channel)
            {
                return;
            }
            _dispatcherService.Invoke(() =>
            {
                if (e.ActionType == GroupActionType.Remove)
                {
                    Items.Remove(ovm => ovm.Number == e.GroupNumber && ovm.Type.IsGroup());
                    // Refresh makes the view apply its sort again after the collection has
                    // changed.
                    View.Refresh();
                    if (IsActive)
                    {
                        // The row set has changed, so the filter is re-enabled for this channel.
                        // This happens only while the model is active, which keeps inactive
                        // outputs from reconfiguring it.
                        _communicationFilter.EnableOverviewRelatedProperties(Channel);
                    }
                }
                else if (e.ActionType == GroupActionType.Add)
                {
                    // An Add for a group that already has a row is ignored, so repeated events
                    // never create a second row for the same group.
                    if (Items.Any(ovm => ovm.Number == e.GroupNumber && ovm.Type.IsGroup())) return;
                    Items.Add(new OverviewRowViewModel(Channel, ItemType.Group, e.GroupNumber,
                        _communicationControllerService, _configurationProvider, _lightDeviceDescription));
                    View.Refresh();
                    if (IsActive)
                    {
                        _communicationFilter.EnableOverviewRelatedProperties(Channel);
                    }
                }
            }, DispatcherPriority.Normal);
        }

        public ObservableCollection<OverviewRowViewModel> Items { get; } = new ObservableCollection<OverviewRowViewModel>();

        /// <summary>
        /// Each position in usedDevices is a device number. For example, [true, false, true] makes
        /// sure rows exist for devices 0 and 2 and removes any device row numbered 1. The filter is
        /// re-enabled at most once, after the loop, and only if a row was added or removed while
        /// the model is active.
        /// </summary>
        public void SetDeviceStatuses(IList<bool> usedDevices, IList<bool> lampFailures, IList<bool> slaveFailures)
        {
            var i = 0;
            var rebuildProperties = false;
            foreach (var device in usedDevices)
            {
                if (device)
                {
                    if (CreateRowForDaliDevice(i, _communicationControllerService))
                    {
                        rebuildProperties = true;
                    }
                }
                else
                {
                    // The predicate gets its own copy of the index, so it sees this iteration's
                    // value and not the variable i that the loop keeps incrementing.
                    var localIndex = i;
                    // The result is compared with zero only to learn whether a row was removed, so
                    // an unused address that had no row does not set the rebuild flag.
                    var removedCount = Items.Remove(row => row.Type.IsDevice() && row.Number == localIndex);
                    if (removedCount > 0)
                    {
                        rebuildProperties = true;
                    }
                }
                i++;
            }
            if (rebuildProperties && IsActive)
            {
                _communicationFilter.EnableOverviewRelatedProperties(Channel);
            }
        }

        /// <summary>
        /// Returns false without doing anything when a device row with this number already exists.
        /// Otherwise it builds a row and returns true. The row becomes EmergencyDevice or Device
        /// depending on the configuration's emergency check. A configured name is applied only when
        /// it is not null; otherwise the row keeps its initial name. The duplicate check runs on
        /// the calling thread, while the Add is queued on the dispatcher.
        /// </summary>
        private bool CreateRowForDaliDevice(int index, ICommunicationControllerService communicationControllerService)
        {
            if (Items.Any(item => item.Type.IsDevice() && item.Number == index))
            {
                return false;
            }
            var isEmergency = _configurationProvider.CheckIfDeviceIsEmergencyCapable(Channel, (byte)index);
            var newRow = new OverviewRowViewModel(
                Channel,
                isEmergency ? ItemType.EmergencyDevice : ItemType.Device,
                index,
                communicationControllerService,
                _configurationProvider,
                _lightDeviceDescription);
            var name = _configurationProvider.GetNameOfItem(Channel, (byte) index, GroupOrDevice.Device, IsActive);
            if (name != null)
            {
                newRow.Name = name;
            }
            _dispatcherService.Invoke(() => Items.Add(newRow), DispatcherPriority.Normal);
            return true;
        }

        /// <summary>
        /// Only rows of type Device whose number is in the list become EmergencyDevice. Rows that
        /// are already emergency rows, and numbers without a row, are left as they are. ToList
        /// collects the matches before any Type is changed.
        /// </summary>
        public void SetEmergencyCapableDevices(List<int> devicesIds)
        {
            Items.Where(item => item.Type == ItemType.Device && devicesIds.Contains(item.Number))
                .ToList().ForEach(item => { item.Type = ItemType.EmergencyDevice; });
        }

        /// <summary>
        /// Each status is matched to a row of the same kind, device or group, with the same number.
        /// Statuses without a matching row are skipped. Configuration is read for the channel
        /// carried by the status.
        /// </summary>
        public void SetStatuses(IEnumerable<Status> statuses)
        {
            foreach (var status in statuses)
            {
                var item = status.GroupOrDevice == GroupOrDevice.Device 
                    ? Items.FirstOrDefault(i => i.Type.IsDevice() && i.Number == status.Number) 
                    : Items.FirstOrDefault(i => i.Type.IsGroup() && i.Number == status.Number);
                if (item != null)
                {
                    var itemConfiguration = status.GroupOrDevice == GroupOrDevice.Device
                        ? (Extension.DALI.Model.Configuration.ConfigurationBase)_configurationProvider.GetSlaveConfiguration(status.Channel, (byte)status.Number)
                        : _configurationProvider.GetGroupConfiguration(status.Channel, (byte)status.Number);
                    // BurnIn is written only when the item's configuration has burn-in enabled. In
                    // every other case the row keeps its previous BurnIn value.
                    if (itemConfiguration != null && itemConfiguration.BurnInEnabled)
                    {
                        item.BurnIn = status.BurnIn ? AdditionalFunctionStatus.Orange : AdditionalFunctionStatus.LightGray;
                    }
                    // ForceLock and Status are written for every matched row, whether or not a
                    // configuration was found.
                    item.ForceLock = status.ForcedOperationStatus ? AdditionalFunctionStatus.Orange : AdditionalFunctionStatus.LightGray;
                    item.Status = status.OnOff ? GUI.Controls.Status.On : GUI.Controls.Status.Off;
                    if (itemConfiguration != null)
                    {
                        item.AdditionalFunction = itemConfiguration.AdditionalFunction;
                        // There is no default case, so an AdditionalFunction value not listed here
                        // leaves Slave and Staircase unchanged.
                        switch (itemConfiguration.AdditionalFunction)
                        {
                            case AdditionalFunction.StaircaseLight:
                                item.Slave = AdditionalFunctionStatus.None;
                                item.Staircase = status.AdditionalFunctionStatus;
                                break;
                            case AdditionalFunction.SlaveTimer:
                                item.Slave = status.AdditionalFunctionStatus;
                                item.Staircase = AdditionalFunctionStatus.None;
                                break;
                            case AdditionalFunction.None:
                                item.Slave = AdditionalFunctionStatus.None;
                                item.Staircase = AdditionalFunctionStatus.None;
                                break;
                        }
                    }
                    else
                    {
                        Console.WriteLine($"item itemConfiguration for {status.GroupOrDevice} {status.Number} on channel {status.Channel} is null!!!");
                    }
                }
            }
        }

        /// <summary>
        /// Only rows of exactly ItemType.Group match. A missing row is ignored, so a name that
        /// arrives before its row exists is not stored.
        /// </summary>
        public void SetGroupName(int groupId, string groupName)
        {
            var item = Items.FirstOrDefault(i => i.Type == ItemType.Group && i.Number == groupId);
            if (item != null)
            {
                item.Name = groupName;
            }
        }

        public void SetSlaveName(int slaveId, string slaveName)
        {
            // IsDevice is used here, so both Device and EmergencyDevice rows can receive a name.
            var item = Items.FirstOrDefault(i => i.Type.IsDevice() && i.Number == slaveId);
            if (item != null)
            {
                item.Name = slaveName;
            }
        }

        /// <summary>
        /// Creates a group row only for a group with at least one member and no existing row. An
        /// empty member list returns early and never removes a row.
        /// </summary>
        public void SetSlavesInGroups(int groupId, IEnumerable<int> slavesInGroup)
        {
            if (!slavesInGroup.Any())return;
            if (Items.Any(item => item.Type.IsGroup() && item.Number == groupId))
            {
                return;
            }
            Items.Add(new OverviewRowViewModel(Channel, ItemType.Group, groupId, _communicationControllerService,
                _configurationProvider, _lightDeviceDescription));
        }

        /// <summary>
        /// The levels apply to consecutive group numbers starting at offset. For example, offset 16
        /// with levels [a, b] sets group 16 to a and group 17 to b. Groups without a row are
        /// skipped.
        /// </summary>
        public void SetLevel(IEnumerable<int> levels, int offset)
        {
            var iterator = offset;
            foreach (var level in levels)
            {
                var group = Items.FirstOrDefault(i => i.Type == ItemType.Group && i.Number == iterator);
                group?.SetBrightness(level);
                iterator++;
            }
        }

        /// <summary>
        /// The levels apply to device numbers offset, offset + 1 and so on. Only rows of exactly
        /// ItemType.Device are matched, and numbers without such a row are skipped.
        /// </summary>
        public void SetSlavesBrightness(IEnumerable<int> levels, int offset)
        {
            var array = levels.ToArray();
            for (var i = 0; i < array.Length; i++)
            {
                var slave = Items.FirstOrDefault(item => item.Type == ItemType.Device && item.Number == i + offset);
                slave?.SetBrightness(array[i]);
            }
        }

        /// <summary>
        /// Unhooks the group event before disposing the rows, so no event can add a row to a
        /// collection that is being torn down.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _daliItemsDataManager.GroupsChanged -= GroupsChanged;
            foreach (var item in Items)
            {
                item.Dispose();
            }
        }
    }
}
