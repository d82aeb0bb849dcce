/*
 * Represents one safety alarm row. Update decodes this alarm's byte from a status array into Red,
 * RedFlash or Clear. The activate and deactivate commands write the alarm state through the
 * security service and show a message when the write is refused. Command availability combines
 * read-write mode with the status: a Red status disables both commands. SetReadWriteMode sets the
 * flags on the calling thread, while Update sends them through the dispatcher.
 */
using System.Windows.Input;
using System.Windows.Threading;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Elvotix.ViewModels
{
    public class SafetyPriorityItemViewModel : NotifyPropertyChanged
    {
        public string SafetyAlarmLabel { get; }
        public ICommand ActivateSafetyAlarmCommand { get; }
        public ICommand DeactivateSafetyAlarmCommand { get; }

        private readonly SafetyAlarmType _safetyAlarmType;
        private readonly ISecurityService _securityService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ushort _channelIndex;

        /// <summary>
        /// Last value from SetReadWriteMode. Update adjusts command flags only while this is true.
        /// </summary>
        private bool _isEnabled;

        private Status _safetyAlarmStatus;

        public SafetyPriorityItemViewModel(SasDevice device, SafetyAlarmType safetyAlarmType,
            ISecurityService securityService, IMessageBoxService messageBoxService)
        {
            _safetyAlarmType = safetyAlarmType;
            _securityService = securityService;
            _messageBoxService = messageBoxService;
            // The same security channel is used for every alarm on the device.
            _channelIndex = device.GetSecuritySettingsChannelIndex();

            SafetyAlarmLabel = RenderSafetyAlarm(safetyAlarmType);
            ActivateSafetyAlarmCommand= new DelegateBasedCommand(ActivateSafetyAlarm);
            DeactivateSafetyAlarmCommand= new DelegateBasedCommand(DeactivateSafetyAlarm);
        }

        /// <summary>
        /// Formats the localized label with the alarm type's numeric value. If the lookup or the
        /// formatting throws, it falls back to a fixed English label.
        /// </summary>
        private string RenderSafetyAlarm(SafetyAlarmType safetyAlarmType)
        {
            try
            {
                return string.Format(LocalizableStrings.Messages["SafetyAlarm"].ToString(), (int)safetyAlarmType);
            }
            catch
            {
                return $"Safety alarm {(int)safetyAlarmType}";
            }
        }

        public Status SafetyAlarmStatus
        {
            get => _safetyAlarmStatus;
            set
            {
                _safetyAlarmStatus = value;
                OnPropertyChanged(nameof(SafetyAlarmStatus));
            }
        }

        /// <summary>
        /// Alarm1 reads data[0], Alarm2 reads data[1] and Alarm3 reads data[2], so the array needs
        /// at least index plus one bytes. Bit 0 set gives Red whatever bit 4 holds, bit 4 alone
        /// gives RedFlash, and neither gives Clear. For example, 0x11 gives Red, 0x10 gives
        /// RedFlash and 0x00 gives Clear. Any other alarm type leaves the status unchanged.
        /// </summary>
        public void Update(byte[] data)
        {
            if (_safetyAlarmType == SafetyAlarmType.Alarm1)
            {
                var status = data[0];
                if (status.IsBitSet(0)) SafetyAlarmStatus = Status.Red;
                else if (!status.IsBitSet(0) && status.IsBitSet(4)) SafetyAlarmStatus = Status.RedFlash;
                else SafetyAlarmStatus = Status.Clear;
            }

            if (_safetyAlarmType == SafetyAlarmType.Alarm2)
            {
                var status = data[1];
                if (status.IsBitSet(0)) SafetyAlarmStatus = Status.Red;
                else if (!status.IsBitSet(0) && status.IsBitSet(4)) SafetyAlarmStatus = Status.RedFlash;
                else SafetyAlarmStatus = Status.Clear;
            }

            if (_safetyAlarmType == SafetyAlarmType.Alarm3)
            {
                var status = data[2];
                if (status.IsBitSet(0)) SafetyAlarmStatus = Status.Red;
                else if (!status.IsBitSet(0) && status.IsBitSet(4)) SafetyAlarmStatus = Status.RedFlash;
                else SafetyAlarmStatus = Status.Clear;
            }

            // Outside read-write mode the flags stay as SetReadWriteMode left them. Inside it, Red
            // disables both commands and any other status enables them.
            if (_isEnabled)
            {
                if (SafetyAlarmStatus == Status.Red)
                {
                    DispatcherUtil.Invoke(() =>
                    {
                        ((DelegateBasedCommand)ActivateSafetyAlarmCommand).CanExecuteFlag =
                            false;
                        ((DelegateBasedCommand)DeactivateSafetyAlarmCommand).CanExecuteFlag =
                            false;
                    }, DispatcherPriority.Normal);
                }
                else
                {
                    DispatcherUtil.Invoke(() =>
                    {
                        ((DelegateBasedCommand)ActivateSafetyAlarmCommand).CanExecuteFlag =
                            true;
                        ((DelegateBasedCommand)DeactivateSafetyAlarmCommand).CanExecuteFlag =
                            true;
                    }, DispatcherPriority.Normal);

                }
            }
        }

        /// <summary>
        /// Status is not changed here. It follows from the next Update.
        /// </summary>
        private void ActivateSafetyAlarm()
        {
            var isEnabled = _securityService.SetSafetyAlarmStatus(_channelIndex, _safetyAlarmType, true);
            ShowMessageBox(isEnabled);
        }

        private void DeactivateSafetyAlarm()
        {
            var isEnabled = _securityService.SetSafetyAlarmStatus(_channelIndex, _safetyAlarmType, false);
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// A false result from the security service shows the message looked up under the
        /// NotEnabledInEts key.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// Red overrides the mode and keeps both commands disabled even when isEnabled is true.
        /// Otherwise both flags take isEnabled.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            _isEnabled = isEnabled;
            
            if (SafetyAlarmStatus == Status.Red)
            {
                ((DelegateBasedCommand)ActivateSafetyAlarmCommand).CanExecuteFlag =
                   false;
                ((DelegateBasedCommand)DeactivateSafetyAlarmCommand).CanExecuteFlag =
                    false;
            }
            else
            {
                ((DelegateBasedCommand)ActivateSafetyAlarmCommand).CanExecuteFlag =
                    isEnabled;
                ((DelegateBasedCommand)DeactivateSafetyAlarmCommand).CanExecuteFlag =
                    isEnabled;
                
            }
        }
    }
}
