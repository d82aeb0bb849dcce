/*
 * The details of one DGS/x output: the list of its ballasts and groups and, for the selected one, its
 * statuses, additional function, burn-in and timers and colour control. The container hands it the
 * device's reads of this output.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.Utils;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using Status = Extension.DALI.Model.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    /// <summary>
    /// Items lists the groups first, then the ballasts in use. Selecting one forwards it to the sub
    /// view models and schedules that item's cyclic refresh. The On… and Set… methods route the
    /// device's reads to items or sub view models by type and number.
    /// </summary>
    public class DeviceDetailViewModel : DaliChannelViewModelBase
    {
        private readonly DevicesDetailsContainerViewModelBase _parent;
        private readonly IDgsxDevice _daliDevice;
        private DeviceDetailItem _selectedItem;

        /// <summary>
        /// The four sub view models share this output's channel and device. ReloadGroups needs
        /// Channel to index an existing output.
        /// </summary>
        public DeviceDetailViewModel(byte channel, DevicesDetailsContainerViewModelBase parent, IDgsxDevice daliDevice,
            IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            Channel = channel;
            _parent = parent;
            _daliDevice = daliDevice;

            StatusesViewModel = new StatusesViewModel(channel, daliDevice);
            AdditionalFunctionViewModel = new AdditionalFunctionViewModel(channel, daliDevice, eventAggregator, dispatcherService);
            BurnInAndTimersViewModel = new BurnInAndTimersViewModel(channel, daliDevice, eventAggregator, dispatcherService);
            ColorControlViewModel = new ColorControlViewModel(channel, daliDevice);

            Items = new ObservableCollection<DeviceDetailItem>();
            ReloadGroups();
        }

        public ObservableCollection<DeviceDetailItem> Items { get; }

        public StatusesViewModel StatusesViewModel { get; }

        public AdditionalFunctionViewModel AdditionalFunctionViewModel { get; }

        public BurnInAndTimersViewModel BurnInAndTimersViewModel { get; }

        public ColorControlViewModel ColorControlViewModel { get; }

        public DeviceDetailItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // StatusesViewModel gets no selection; OnStatuses filters statuses for it instead.
                AdditionalFunctionViewModel.SelectedItem = value;
                BurnInAndTimersViewModel.SelectedItem = value;
                ColorControlViewModel.SelectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));

                // While the view is inactive or nothing is selected, the selection is still passed
                // on, but no refresh is scheduled.
                if (value == null || !IsActive)
                {
                    return;
                }

                if (value.Type.IsGroup())
                {
                    _daliDevice.ScheduleCyclicRefreshDetailedGroupData(Channel, value.Number);
                }
                else
                {
                    _daliDevice.ScheduleCyclicRefreshDetailedDeviceData(Channel, value.Number);
                }
            }
        }

        /// <summary>
        /// Lists the groups of the output and its ballasts in use, keeping the names already read.
        /// </summary>
        public void ReloadGroups()
        {
            var output = _daliDevice.Outputs.ElementAt(Channel);
            // Keeps the names already received, keyed by (Type, Number). ToDictionary throws if
            // Items holds the same pair twice.
            var names = Items.ToDictionary(i => (i.Type, i.Number), i => i.Name);
            // Example: with 16 groups and used addresses {0, 3, 5}, Items becomes groups 0–15
            // followed by ballasts 0, 3 and 5, which is 19 entries. If UsedAddresses is null, only
            // groups are listed.
            var items = Enumerable.Range(0, _daliDevice.NumberOfGroupsPerOutput).Select(g => new DeviceDetailItem(ItemType.Group, (byte)g))
                .Concat((output.UsedAddresses?.UsedDevicesIds ?? Enumerable.Empty<int>()).Select(d => new DeviceDetailItem(ItemType.Slave, (byte)d)))
                .ToList();

            Items.Clear();
            foreach (var item in items)
            {
                string name;
                if (names.TryGetValue((item.Type, item.Number), out name))
                {
                    item.Name = name;
                }

                Items.Add(item);
            }

            // The selection is moved to the new item with the same type and number through the
            // field, bypassing the setter. There is no change notification, the sub view models
            // keep the old instance, and no refresh is scheduled. A ballast that is no longer in
            // use leaves the selection null.
            if (SelectedItem != null)
            {
                _selectedItem = Items.FirstOrDefault(i => i.Type == SelectedItem.Type && i.Number == SelectedItem.Number);
            }
        }

        public void OnSlaveName(byte index, string name) => SetName(ItemType.Slave, index, name);

        public void OnGroupName(byte index, string name) => SetName(ItemType.Group, index, name);

        public void OnStatuses(IEnumerable<Status> statuses)
        {
            if (SelectedItem == null)
            {
                return;
            }

            // Statuses may cover other outputs and items. Only the one matching this channel and
            // the selection's kind and number is processed.
            var groupOrDevice = SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device;
            var status = statuses.FirstOrDefault(s => s.Channel == Channel && s.GroupOrDevice == groupOrDevice && s.Number == SelectedItem.Number);
            if (status == null)
            {
                return;
            }

            // The configuration is looked up once and shared by all three sub view models.
            var configuration = ConfigurationHelpers.GetItemConfiguration(Channel, SelectedItem.Number, SelectedItem.Type, _daliDevice);
            StatusesViewModel.ProcessStatus(status, configuration);
            AdditionalFunctionViewModel.ProcessStatus(status, configuration);
            BurnInAndTimersViewModel.ProcessStatus(status, configuration);
        }

        public void OnSlaveTimers(byte itemIndex, int operatingHours, int burnInTime)
        {
            // Timers are forwarded whatever the selection; BurnInAndTimersViewModel matches
            // itemIndex itself.
            BurnInAndTimersViewModel.OnSlaveTimers(itemIndex, operatingHours, burnInTime);
        }

        public void SetSlavesLevels(IEnumerable<byte> levels, byte offset) => SetLevels(ItemType.Slave, levels, offset);

        public void SetGroupLevels(IEnumerable<byte> levels, byte offset) => SetLevels(ItemType.Group, levels, offset);

        /// <summary>
        /// A name for an item that is not listed, such as an unused address, is dropped.
        /// ReloadGroups only carries over names stored on items.
        /// </summary>
        private void SetName(ItemType type, byte index, string name)
        {
            var item = Items.FirstOrDefault(i => i.Type == type && i.Number == index);
            if (item != null)
            {
                item.Name = name;
            }
        }

        /// <summary>
        /// Levels arrive as a run starting at offset. For example, offset 32 with 32 levels sets
        /// items 32–63 of the given type. Unlisted numbers are skipped, but the index still
        /// advances.
        /// </summary>
        private void SetLevels(ItemType type, IEnumerable<byte> levels, byte offset)
        {
            var index = offset;
            foreach (var level in levels)
            {
                var item = Items.FirstOrDefault(i => i.Type == type && i.Number == index);
                if (item != null)
                {
                    item.Level = level;
                }

                // index is a byte, so it wraps to 0 after 255.
                index++;
            }
        }
    }
}
