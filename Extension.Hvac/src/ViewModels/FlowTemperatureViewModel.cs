/*
 * Shows the temperature measured on one input of one channel. At construction it reads the input's
 * configured type and subscribes to the device event that carries that reading: local input status
 * for a wired sensor, or room-temperature info for a value received from an external source. Other
 * input types get no subscription, so Temperature stays 0. Both paths convert hundredths of a
 * degree to degrees.
 */
using System;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels;

public class FlowTemperatureViewModel : ViewModelBase
{
    private readonly IHvacDevice _device;

    public FlowTemperatureViewModel(IHvacDevice device, byte associatedChannel, byte inputIndex, string caption)
    {
        Caption = caption;
        _device = device;
        Temperature = 0;
        AssociatedChannel = associatedChannel;
        AssociatedInputIndex = inputIndex;
        // ElementAt throws if the channel or input index is outside the configuration, so
        // construction needs valid indexes.
        var inputType = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(associatedChannel).InputConfigurations
            .ElementAt(inputIndex).InputType;
        switch (inputType)
        {
            case InputType.Temperature:
                _device.InputStatusReceived += DeviceInputStatusReceived;
                break;
            case InputType.TemperatureFromExternalSource:
                _device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
                break;
        }
    }

    public byte AssociatedChannel { get; }
    public byte AssociatedInputIndex { get; }
    private bool _temperatureIsIncorrect;

    public bool TemperatureIsIncorrect
    {
        get => _temperatureIsIncorrect;
        private set
        {
            _temperatureIsIncorrect = value;
            OnPropertyChanged(nameof(TemperatureIsIncorrect));
        }
    }

    private double _temperature;

    public double Temperature
    {
        get => _temperature;
        private set
        {
            _temperature = value;
            OnPropertyChanged(nameof(Temperature));
        }
    }

    private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
    {
        // Events arrive for every channel and instance of the device, so only those matching this
        // input are used.
        if (e.Channel != AssociatedChannel || e.Instance != AssociatedInputIndex)
        {
            return;
        }

        // The temperature is written even when the device reports it as unavailable. The flag lets
        // the view mark that value.
        TemperatureIsIncorrect = !e.CurrentRoomTeperatureAvailable;
        Temperature = e.CurrentRoomTemperature * 0.01f;
    }

    private void DeviceInputStatusReceived(object sender, InputStatus e)
    {
        if (e.Channel != AssociatedChannel || e.InputIndex != AssociatedInputIndex)
        {
            return;
        }

        // At least two bytes are needed for the Int16 read below. Shorter payloads are ignored and
        // leave both the error flag and the last temperature unchanged.
        if (e.RawData == null || e.RawData.Length < 2)
        {
            return;
        }

        TemperatureIsIncorrect = e.InputHasAnError;
        // On an input error only the flag changes, and the last valid temperature stays displayed.
        if (e.InputHasAnError)
        {
            return;
        }

        // BitConverter uses the machine's byte order, which is little-endian on the platforms .NET
        // Framework runs on: bytes 0x34,0x08 give 0x0834 = 2100, shown as 21.0 degrees. Negative
        // raw values give sub-zero temperatures.
        var temperature = BitConverter.ToInt16(e.RawData, 0) * 0.01f;
        Temperature = temperature;
    }
}
