/*
 * Shows the temperature of one input, fed from two device events. Inputs of type
 * TemperatureFromExternalSource take their value from RTC setpoint-and-mode messages, and all
 * other inputs take theirs from raw input status messages, so each handler drops what the other
 * serves. Both handlers first ignore messages for other channels or inputs.
 */
using lanleLor.Base;
using System;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;

namespace Extension.Hvac.ViewModels.Inputs
{
    public partial class TemperatureInputViewModel : InputViewModelBase
    {
        /// <summary>
        /// Shown in place of a value when the device reports an input error.
        /// </summary>
        private const string TemperatureUnavailable = "--";
        private readonly IHvacDevice _device;
        private string _currentTemperature;
        private Status _temperatureInputStatus;

        public string TemperatureInputTypeRendered { get; }

        public string CurrentTemperature
        {
            get { return _currentTemperature; }
            private set
            {
                _currentTemperature = value;
                OnPropertyChanged(nameof(CurrentTemperature));
            }
        }

        public InputType InputType { get; }
        public Status TemperatureInputStatus
        {
            get { return _temperatureInputStatus; }
            private set
            {
                _temperatureInputStatus = value;
                OnPropertyChanged(nameof(TemperatureInputStatus));
            }
        }

        private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
        {
            if (e.Channel != Channel || e.Instance !=InputIndex)
            {
                return;
            }

            if (InputType != InputType.TemperatureFromExternalSource)
            {
                return;
            }

            CurrentTemperature = e.CurrentRoomTemperatureUserFriendly;
            // Here Alert marks a present reading and Error a missing one, the same pairing that
            // the raw-data handler uses.
            TemperatureInputStatus = e.CurrentRoomTeperatureAvailable ? Status.Alert : Status.Error;
        }

        private void DeviceInputStatusReceived(object sender, InputStatus e)
        {
            if (e.Channel != Channel || e.InputIndex != InputIndex)
            {
                return;
            }

            if (InputType == InputType.TemperatureFromExternalSource)
            {
                return;
            }

            // The 16-bit reading needs two bytes; shorter or missing data leaves the last display
            // unchanged.
            if (e.RawData == null || e.RawData.Length < 2)
            {
                return;
            }

            if (e.InputHasAnError)
            {
                CurrentTemperature = TemperatureUnavailable;
            }
            else
            {
                // Reads the first two bytes as a signed 16-bit value in hundredths of a degree, in
                // BitConverter's machine byte order: a value of 2150 shows as "21.5 °C".
                var temperature = BitConverter.ToInt16(e.RawData.ToArray(), 0) * 0.01f;
                CurrentTemperature = $"{temperature:F1} °C";
            }
            TemperatureInputStatus = e.InputHasAnError ? Status.Error : Status.Alert;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Detaches from the device event, so the device no longer calls this view model.
            _device.InputStatusReceived -= DeviceInputStatusReceived;
        }
    }
}
