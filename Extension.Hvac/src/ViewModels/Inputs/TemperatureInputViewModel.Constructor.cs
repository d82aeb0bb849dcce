/*
 * Constructor half of the temperature input view model: it takes the input's type and sensor type
 * from the read configuration and listens for the input and RTC replies that the other half decodes.
 */
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;

namespace Extension.Hvac.ViewModels.Inputs
{
    public partial class TemperatureInputViewModel
    {
        public TemperatureInputViewModel(byte channel, byte index, IHvacDevice device, int numberOfInputsPerChannel)
            : base(channel, index, device, LocalizableStrings.Messages["TemperatureInput"].ToString(), numberOfInputsPerChannel)
        {
            _device = device;
            var inputConfiguration = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).InputConfigurations.ElementAt(index);
            InputType = inputConfiguration.InputType;
            TemperatureInputTypeRendered = (inputConfiguration.InputConfigurationProperties as TemperatureInputConfigurationProperties)?.TemperatureSensorType.ToString()
                                           ?? LocalizableStrings.Messages[InputType.ToString()].ToString();
            CurrentTemperature = TemperatureUnavailable;

            _device.InputStatusReceived += DeviceInputStatusReceived;
            _device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
        }
    }
}
