/*
 * Serves as the shared base for the group overview screen: it builds one AllRowViewModel per
 * group, exposes them through a CollectionViewSource that shows only visible rows, and picks the
 * visible columns from the device description. It implements the receiver interfaces with mostly
 * empty virtual handlers, so the firmware-specific subclasses override only what they use. For
 * DALI devices, row visibility follows group membership, updated either by DaliGroupChangedEvent
 * or by OnSlavesInGroup, and each change re-runs the filter through Refresh. Group names arrive
 * through SetGroupName, and configuration mode is pushed down to every row's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Utils;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.All
{
    public abstract class AllViewModelBase :TabViewModelBase, IAllViewModel, ILevelsReceiver, IItemNamesRecevier, IStatusReceiver, IEmergencyReceiver
    {
        /// <summary>
        /// Placeholder text "-" that subclasses show when a function or status does not apply.
        /// </summary>
        protected string InactiveStatus;
        private readonly IDispatcherService _dispatcherService;
        private readonly DaliCommandsManager _commandsManager;
        private bool _isConfigurationMode;

        private bool _isNameColumnVisible;

        private bool _isLightControllerColumnVisible;
        private bool _isSensorColumnVisible;
        private bool _isSequenceColumnVisible;

        /// <summary>
        /// Taken from Description in the constructor; it holds the per-device feature flags that
        /// decide columns and row construction.
        /// </summary>
        protected AllViewParams AllViewParams { get; }

        protected LightDeviceDescription Description { get; }

        protected IEventAggregator EventAggregator { get; }

        /// <summary>
        /// View over Items whose filter hides every row with IsVisible false.
        /// </summary>
        public CollectionViewSource FilteredItems { get; protected set; }

        public virtual void SetDeviceStatuses(byte channel, IList<bool> usedDevices, IList<bool> lampFailures, IList<bool> slaveFailures)
        {
        }

        public virtual void SetEmergencyCapableDevices(byte channel, List<int> usedDevices)
        {
        }

        public virtual void SetSlavesInGroups(byte channel, int groupId, IEnumerable<int> slavesInGroup)
        {
        }

        public bool IsSensorColumnVisible
        {
            get { return _isSensorColumnVisible; }
            set
            {
                if (_isSensorColumnVisible == value)
                    return;
                _isSensorColumnVisible = value;
                OnPropertyChanged(() => IsSensorColumnVisible);
            }
        }

        public bool IsNameColumnVisible
        {
            get { return _isNameColumnVisible; }
            set
            {
                if (_isNameColumnVisible == value)
                    return;
                _isNameColumnVisible = value;
                OnPropertyChanged(() => IsNameColumnVisible);
            }
        }

        public bool IsLightControllerColumnVisible
        {
            get { return _isLightControllerColumnVisible; }
            set
            {
                if (_isLightControllerColumnVisible == value)
                    return;
                _isLightControllerColumnVisible = value;
                OnPropertyChanged(() => IsLightControllerColumnVisible);
            }
        }

        public bool IsSequenceColumnVisible
        {
            get { return _isSequenceColumnVisible; }
            set
            {
                // Unlike the other column flags, this one notifies even when the value is
                // unchanged.
                _isSequenceColumnVisible = value;
                OnPropertyChanged(() => IsSequenceColumnVisible);
            }
        }

        /// <summary>
        /// A changed mode is forwarded to the brightness child and all four function children of
        /// every row before the notification is raised. In the constructor this setter returns
        /// early, because the field already defaults to false and Items is still empty at that
        /// point.
        /// </summary>
        public bool IsConfigurationMode
        {
            get { return _isConfigurationMode; }
            set
            {
                if (_isConfigurationMode == value)
                    return;
                _isConfigurationMode = value;
                Items.ForEach(i =>
                {
                    i.BrightnessLevel.SetConfigurationMode(value);
                    i.Sequence.SetConfigurationMode(value);
                    i.Slave.SetConfigurationMode(value);
                    i.Staircase.SetConfigurationMode(value);
                    i.LightController.SetConfigurationMode(value);
                });
                OnPropertyChanged(() => IsConfigurationMode);
            }
        }

        /// <summary>
        /// Holds one row per group, indexed by zero-based group id. Every handler below indexes it
        /// directly, so incoming ids must be below NumberOfGroups.
        /// </summary>
        public List<AllRowViewModel> Items { get; } = new List<AllRowViewModel>();

        /// <summary>
        /// Order matters here: AllViewParams must be set before the column flags and CreateRow read
        /// it, and rows must exist before the group-change subscription can deliver events that
        /// index them.
        /// </summary>
        protected AllViewModelBase(IEventAggregator eventAggregator, LightDeviceDescription description, DaliCommandsManager commandsManager, IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
            EventAggregator = eventAggregator;
            _commandsManager = commandsManager;
            Description = description;
            AllViewParams = description.AllViewParams;

            InactiveStatus = "-";
            IsConfigurationMode = false;

            IsNameColumnVisible = AllViewParams.HasGroupName;
            IsLightControllerColumnVisible = AllViewParams.HasLightController;
            IsSequenceColumnVisible = AllViewParams.HasSequence;
            // Shows the sensor column only for a light-controller device with at least one sensor.
            IsSensorColumnVisible = (description.IsLightController && description.LightControllerParams.NumberOfSensors > 0);

            CreateFilteredItems(description.NumberOfGroups);
            InitializeFilter(description);
        }

        /// <summary>
        /// Only DALI devices subscribe, since only their rows start hidden and depend on group
        /// membership.
        /// </summary>
        private void InitializeFilter(LightDeviceDescription description)
        {
            if (!description.IsDali)
                return;
            EventAggregator.GetEvent<DaliGroupChangedEvent>().Subscribe(OnGroupChangedEvent);
        }

        /// <summary>
        /// Re-evaluates both groups named by the event, Group and LastGroup, and each stays visible
        /// only while it still has addresses. Both ids must be valid Items indexes. Refresh then
        /// re-applies the filter, because a WPF collection view does not re-filter by itself when
        /// an item property changes.
        /// </summary>
        private void OnGroupChangedEvent(GroupChangedEventArgs args)
        {
            Items[args.Group.Id].IsVisible = args.Group.Addresses.Any();
            Items[args.LastGroup.Id].IsVisible = args.LastGroup.Addresses.Any();
            Refresh();
        }

        private void CreateFilteredItems(int numberOfGroups)
        {
            // Row index equals group id, so Items[n] always belongs to group n.
            Enumerable.Range(0, numberOfGroups).ToList().ForEach(i =>
            {
                Items.Add(CreateRow(i));
            });

            FilteredItems = new CollectionViewSource
            {
                Source = Items
            };
            // The view calls this filter once per row on each refresh. The check runs through the
            // dispatcher at Normal priority and accepts a row only when IsVisible is true.
            FilteredItems.Filter += (sender, args) =>
            {
                _dispatcherService.Invoke(() =>
                {
                    var item = (AllRowViewModel)args.Item;
                    args.Accepted = item.IsVisible;
                }, DispatcherPriority.Normal);
            };
        }

        private AllRowViewModel CreateRow(int id)
        {
            // Passes the device-wide flags so every row is built with the same naming, visibility
            // and light-controller settings.
            return AllRowViewModel.Get(id, _commandsManager, Description.IsDali, AllViewParams.HasGroupName,
                AllViewParams.HasLightController);
        }

        public virtual void SetSlavesLevels(byte channel, IEnumerable<int> levels, int offest)
        {
        }

        public virtual void SetStatus(byte channel, List<KNXGroupResponse> response, int offset)
        {
        }

        public virtual void SetSlaveName(byte channel, int slave, string name)
        {
        }

        public virtual void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset)
        {
        }

        /// <summary>
        /// FullName keeps the whole name, while Name gets the result of
        /// GuiStringUtils.GetTrimmedToFixedWidth with width 96.0. The group must be a valid row
        /// index.
        /// </summary>
        public virtual void SetGroupName(byte channel, int group, string name)
        {
            Items[group].FullName = name;
            Items[group].Name = GuiStringUtils.GetTrimmedToFixedWidth(name, 96.0);
        }

        /// <summary>
        /// Unloads every row, then drops the group-change subscription. This unsubscribe also runs
        /// for devices that never subscribed.
        /// </summary>
        public override void Unload()
        {
            Items.ForEach(i =>
            {
                i.Unload();
            });
            EventAggregator.GetEvent<DaliGroupChangedEvent>().Unsubscribe(OnGroupChangedEvent);
        }

        /// <summary>
        /// Makes a row visible when at least one device id is listed and hides it when the list is
        /// empty, then re-applies the filter.
        /// </summary>
        public void SetVisibility(int id, IEnumerable<int> usedDeviceIds)
        {
            Items[id].IsVisible = usedDeviceIds.Any();
            Refresh();
        }

        public virtual void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
        }

        public virtual void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
        }

        public virtual void OnStatuses(IEnumerable<Status> satuses)
        {
        }

        public virtual void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
        {
        }

        public virtual void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures)
        {
        }

        public virtual void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures)
        {
        }

        public void OnFramingErrors(byte channel, IEnumerable<int> indexesOfSlavesWithFramingErrors)
        {
        }

        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
        }

        /// <summary>
        /// By default a group's row is shown only when the response lists used device ids for it.
        /// </summary>
        public virtual void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
            SetVisibility(groupId, slavesInGroup.UsedDeviceIds);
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

        public virtual void OnEmergencyCapable(Response emergencyCapableResponse)
        {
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

        /// <summary>
        /// Re-applies the filter on the dispatcher. Any exception from the refresh is caught and
        /// ignored, so callers changing visibility never see it.
        /// </summary>
        private void Refresh()
        {
            try
            {
                _dispatcherService.Invoke(() =>
                {
                    FilteredItems.View.Refresh();
                }, DispatcherPriority.Normal);
            }
            catch (Exception)
            {
            }
        }
    }
}
