/*
 * View model for one alarm row: it shows a localized alarm name, decodes the alarm's state from a
 * status byte array in Update, and offers activate and deactivate commands that send the new state
 * to the security service. The channel index is taken from the device once at construction and
 * reused for every command. Whether the commands can run depends on two inputs, the decoded
 * AlarmStatus and the mode set through SetReadWriteMode, and an alarm already Enabled blocks both
 * commands. A false result from the security service shows an information message box.
 */
using System;
using System.Windows.Input;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using lanleLor.Utils;
using BitUtils = Extension.Elvotix.Utils.BitUtils;


namespace Extension.Elvotix.ViewModels
{
    public class AlarmItemViewModel : ViewModelBase
    {
        private readonly ISecurityService _securityService;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Read once in the constructor and readonly, so later changes on the device are not picked
        /// up by this row.
        /// </summary>
        private readonly ushort _channelIndex;
        private Status _alarmStatus;

        public AlarmItemViewModel(SasDevice device, AlarmType alarmType, ISecurityService securityService, IMessageBoxService messageBoxService)
        {
            _securityService = securityService;
            _messageBoxService = messageBoxService;
            _channelIndex = device.GetSecuritySettingsChannelIndex();
            AlarmType = alarmType;
            AlarmName = RenderAlarmType(alarmType);
            ActivateAlarmCommand = new DelegateBasedCommand(ActivateAlarm);
            DeactivateAlarmCommand = new DelegateBasedCommand(DeactivateAlarm);
        }

        public string AlarmName { get; }
        public AlarmType AlarmType { get; }
        public ICommand ActivateAlarmCommand { get; }
        public ICommand DeactivateAlarmCommand { get; }

        /// <summary>
        /// Looks the alarm up by a fixed resource key; any exception, for example a missing key
        /// leaving the indexer result null so ToString throws, falls back to the enum name, and so
        /// do alarm types without a case.
        /// </summary>
        private string RenderAlarmType(AlarmType alarmType)
        {
            try
            {
                switch (alarmType)
                {
                    case AlarmType.WindAlarm1:
                        return LocalizableStrings.Messages["WindAlarm1Active"].ToString();
                    case AlarmType.WindAlarm2:
                        return LocalizableStrings.Messages["WindAlarm2Active"].ToString();
                    case AlarmType.WindAlarm3:
                        return LocalizableStrings.Messages["WindAlarm3Active"].ToString();
                    case AlarmType.RainAlarm:
                        return LocalizableStrings.Messages["RainAlarmActive"].ToString();
                    case AlarmType.FrostAlarm:
                        return LocalizableStrings.Messages["FrostAlarmActive"].ToString();
                }
            }
            catch (Exception)
            {
                return alarmType.ToString();
            }

            return alarmType.ToString();
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public Status AlarmStatus
        {
            get { return _alarmStatus; }
            set
            {
                _alarmStatus = value;
                OnPropertyChanged("AlarmStatus");
            }
        }

        /// <summary>
        /// Each alarm type reads its own byte: WindAlarm1 index 0, WindAlarm2 1, WindAlarm3 2,
        /// RainAlarm 3, FrostAlarm 4, so data must hold at least index plus one bytes or the access
        /// throws. Bit 0 wins: bit 0 set gives Enabled even with bit 4 set, bit 0 clear with bit 4
        /// set gives Connected, both clear give None. Any other alarm type leaves AlarmStatus
        /// unchanged.
        /// </summary>
        public void Update(byte[] data)
        {
            if (AlarmType == AlarmType.WindAlarm1)
            {
                var value = data[0];

                if (BitUtils.IsBitSet(value, 0))
                    AlarmStatus = Status.Enabled;
                else if (!BitUtils.IsBitSet(value, 0) && BitUtils.IsBitSet(value, 4))
                    AlarmStatus = Status.Connected;
                else
                    AlarmStatus = Status.None;
            }

            if (AlarmType == AlarmType.WindAlarm2)
            {
                var value = data[1];

                if (BitUtils.IsBitSet(value, 0))
                    AlarmStatus = Status.Enabled;
                else if (!BitUtils.IsBitSet(value, 0) && BitUtils.IsBitSet(value, 4))
                    AlarmStatus = Status.Connected;
                else
                    AlarmStatus = Status.None;
            }

            if (AlarmType == AlarmType.WindAlarm3)
            {
                var value = data[2];

                if (BitUtils.IsBitSet(value, 0))
                    AlarmStatus = Status.Enabled;
                else if (!BitUtils.IsBitSet(value, 0) && BitUtils.IsBitSet(value, 4))
                    AlarmStatus = Status.Connected;
                else
                    AlarmStatus = Status.None;
            }

            if (AlarmType == AlarmType.RainAlarm)
            {
                var value = data[3];

                if (BitUtils.IsBitSet(value, 0))
                    AlarmStatus = Status.Enabled;
                else if (!BitUtils.IsBitSet(value, 0) && BitUtils.IsBitSet(value, 4))
                    AlarmStatus = Status.Connected;
                else
                    AlarmStatus = Status.None;
            }

            if (AlarmType == AlarmType.FrostAlarm)
            {
                var value = data[4];

                if (BitUtils.IsBitSet(value, 0))
                    AlarmStatus = Status.Enabled;
                else if (!BitUtils.IsBitSet(value, 0) && BitUtils.IsBitSet(value, 4))
                    AlarmStatus = Status.Connected;
                else
                    AlarmStatus = Status.None;
            }

            // Commands are refreshed here only while IsEnabled is true, through DispatcherUtil at
            // normal priority; otherwise the flags keep what SetReadWriteMode set. Enabled turns
            // both commands off, any other status turns both on.
            if (IsEnabled)
            {
                if (AlarmStatus == Status.Enabled)
                    DispatcherUtil.Invoke(() =>
                    {
                        ((DelegateBasedCommand) ActivateAlarmCommand).CanExecuteFlag = false;
                        ((DelegateBasedCommand) DeactivateAlarmCommand).CanExecuteFlag = false;
                    }, System.Windows.Threading.DispatcherPriority.Normal);
                else
                    DispatcherUtil.Invoke(() =>
                    {
                        ((DelegateBasedCommand) ActivateAlarmCommand).CanExecuteFlag = true;
                        ((DelegateBasedCommand) DeactivateAlarmCommand).CanExecuteFlag = true;
                    }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Asks for the alarm on this row's channel and type to be switched on; deactivation
        /// differs only in passing false.
        /// </summary>
        private void ActivateAlarm()
        {
            var isEnabled = _securityService.SetAlarmStatus(_channelIndex, AlarmType, true);
            ShowMessageBox(isEnabled);
        }

        private void DeactivateAlarm()
        {
            var isEnabled = _securityService.SetAlarmStatus(_channelIndex, AlarmType, false);
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// Any false return from SetAlarmStatus shows the NotEnabledInEts message; true shows
        /// nothing.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// Stores the mode in IsEnabled and sets the flags directly: an Enabled alarm keeps both
        /// commands off in either mode, otherwise both follow the mode, the same rule Update
        /// applies while the mode is on.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;

            if (AlarmStatus == Status.Enabled)
            {
                ((DelegateBasedCommand)ActivateAlarmCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)DeactivateAlarmCommand).CanExecuteFlag = false;
            }
            else
            {
                ((DelegateBasedCommand)ActivateAlarmCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)DeactivateAlarmCommand).CanExecuteFlag = IsEnabled;
            }
        }
    }
}
