/*
 * Shows operating hours, burn-in state and remaining burn-in time for the selected device or group
 * on one output channel. It also sends commands to set operating hours and to switch burn-in on or
 * off. The device's capability flags decide which sections are visible, and this is re-evaluated
 * on every selection change. Timer values arrive through OnSlaveTimers and burn-in state through
 * ProcessStatus. Both only write display strings, and the SelectedItem setter clears those
 * strings. A true SwitchToReadWriteEvent disables the view model and its three commands.
 */
using Extension.DALI.Model.Configuration;
using Extension.DALI.Model;
using Extension.DALI;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.Dgsx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Status = Extension.DALI.Model.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class BurnInAndTimersViewModel : ViewModelBase
    {
        /// <summary>
        /// Both sections start collapsed. The constructor reveals operating hours if the device
        /// supports them, while burn-in time stays collapsed until an item is selected.
        /// </summary>
        private Visibility _operatingHoursVisibility = Visibility.Collapsed;
        private Visibility _burnInTimeVisibility = Visibility.Collapsed;
        private string _hoursOfOperationStatus;
        private string _burnInTimeLeft;
        private string _burnInMode;
        private int _hoursOfOperationCommand;
        private bool _burnInEnabled;
        private DeviceDetailItem _selectedItem;
        private readonly IDgsxDevice _daliDevice;
        private readonly IDispatcherService _dispatcherService;

        public BurnInAndTimersViewModel(byte channel, IDgsxDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            this.Channel = channel;
            _daliDevice = daliDevice;
            _dispatcherService = dispatcherService;
            OperatingHoursVisibility = daliDevice.Capabilities.HasOperatingHours ? Visibility.Visible : Visibility.Collapsed;
            this.SetOperatingHoursCommand = new DelegateBasedCommand(this.SetHoursOfOperationLogic);
            this.ActivateBurnIn = new DelegateBasedCommand(this.ActivateBurnInLogic);
            this.DeactivateBurnIn = new DelegateBasedCommand(this.DeactivateBurnInLogic);

            // A true payload disables the view model and all three commands. The command flags are
            // changed through the dispatcher at Normal priority.
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                IsEnabled = !b;
                this._dispatcherService.Invoke(() =>
                {
                    ((DelegateBasedCommand)SetOperatingHoursCommand).CanExecuteFlag = !b;
                    ((DelegateBasedCommand)ActivateBurnIn).CanExecuteFlag = !b;
                    ((DelegateBasedCommand)DeactivateBurnIn).CanExecuteFlag = !b;
                }, DispatcherPriority.Normal);
            });
        }

        public ICommand SetOperatingHoursCommand { get; }
        public ICommand ActivateBurnIn { get; }
        public ICommand DeactivateBurnIn { get; }

        public bool BurnInEnabled
        {
            get { return _burnInEnabled; }
            private set { _burnInEnabled = value; OnPropertyChanged(nameof(BurnInEnabled)); }
        }

        public string BurnInTimeLeft
        {
            get { return _burnInTimeLeft; }
            private set { _burnInTimeLeft = value; OnPropertyChanged(nameof(BurnInTimeLeft)); }
        }

        public string HoursOfOperationStatus
        {
            get { return _hoursOfOperationStatus; }
            private set { _hoursOfOperationStatus = value; OnPropertyChanged(nameof(HoursOfOperationStatus)); }
        }

        /// <summary>
        /// Raw user input with a public setter. It is only read when SetOperatingHoursCommand runs.
        /// </summary>
        public int HoursOfOperationCommand
        {
            get { return _hoursOfOperationCommand; }
            set { _hoursOfOperationCommand = value; OnPropertyChanged(nameof(HoursOfOperationCommand)); }
        }

        public string BurnInMode
        {
            get { return _burnInMode; }
            private set { _burnInMode = value; OnPropertyChanged(nameof(BurnInMode)); }
        }
        public Visibility OperatingHoursVisibility
        {
            get { return _operatingHoursVisibility; }
            private set
            {
                _operatingHoursVisibility = value;
                OnPropertyChanged(nameof(OperatingHoursVisibility));
            }
        }

        public Visibility BurnInTimeVisibility
        {
            get { return _burnInTimeVisibility; }
            private set
            {
                _burnInTimeVisibility = value;
                OnPropertyChanged(nameof(BurnInTimeVisibility));
            }
        }
        /// <summary>
        /// Clears every displayed value so stale readings of the previous item aren't shown. Device
        /// and SpecialDevice use the per-device capability flags. Group uses the group flag for
        /// both sections. A null selection or any other type leaves visibility as it was.
        /// </summary>
        public DeviceDetailItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                BurnInTimeLeft = null;
                HoursOfOperationStatus = null;
                this.BurnInMode = null;
                BurnInEnabled = false;

                if ((value != null && value.Type == ItemType.Device) || (value != null && value.Type == ItemType.SpecialDevice))
                {
                    OperatingHoursVisibility = _daliDevice.Capabilities.HasOperatingHours ? Visibility.Visible : Visibility.Collapsed;
                    BurnInTimeVisibility = _daliDevice.Capabilities.HasBurnInFeature ? Visibility.Visible : Visibility.Collapsed;
                }

                if (value != null && value.Type == ItemType.Group)
                {
                    OperatingHoursVisibility = _daliDevice.Capabilities.HasBurnInTimersAndOperatingHoursForGroups ? Visibility.Visible : Visibility.Collapsed;
                    BurnInTimeVisibility = _daliDevice.Capabilities.HasBurnInTimersAndOperatingHoursForGroups ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        public byte Channel { get; private set; }

        private void SetHoursOfOperationLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            GroupOrDevice type = SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device;
            // The cast to ushort keeps only the low 16 bits in an unchecked context. For example,
            // 70000 becomes 4464 and -1 becomes 65535.
            _daliDevice.SetOperatigHours(Channel, SelectedItem.Number, type, (ushort)HoursOfOperationCommand);
        }

        public void ActivateBurnInLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            _daliDevice.ToggleBurnIn(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, true);
        }

        public void DeactivateBurnInLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            _daliDevice.ToggleBurnIn(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, false);
        }

        /// <summary>
        /// Drops the reading when nothing is selected, when the item number differs, or when a
        /// group is selected but the device lacks group timers. The match uses Number alone, not
        /// the item type. Both counts are passed to DaliTimeCalculator as received, and its
        /// rendered strings replace the displayed values.
        /// </summary>
        public void OnSlaveTimers(byte itemIndex, int operatingHoursIn5MinutesChunks, int burnInTimeIn5MinutesChunks)
        {
            if (SelectedItem == null)
            {
                return;
            }
            if (SelectedItem.Number != itemIndex)
            {
                return;
            }
            if (SelectedItem.Type == ItemType.Group && !_daliDevice.Capabilities.HasBurnInTimersAndOperatingHoursForGroups)
            {
                return;
            }
            DaliTimeCalculator calculator = new DaliTimeCalculator();
            this.HoursOfOperationStatus = calculator.CalculateAndRenderHoursOperation(operatingHoursIn5MinutesChunks);
            this.BurnInTimeLeft = calculator.CalculateAndRenderBurnInTime(burnInTimeIn5MinutesChunks);
        }

        /// <summary>
        /// BurnInEnabled comes from the stored configuration, while the mode text comes from the
        /// live status.
        /// </summary>
        internal void ProcessStatus(Status status, ConfigurationBase itemConfiguration)
        {
            BurnInEnabled = itemConfiguration.BurnInEnabled;
            BurnInMode = RenderBoolToStatus(status.BurnIn);
        }

        /// <summary>
        /// True gives the localized "Active" message and false gives "Inactive".
        /// </summary>
        public string RenderBoolToStatus(bool value)
        {
            return value ? LocalizableStrings.Messages["Active"].ToString() : LocalizableStrings.Messages["Inactive"].ToString();
        }
    }
}
