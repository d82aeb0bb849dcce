/*
 * Immutable description of a device: its name, channel count and inputs per channel.
 * XcsExtensionBase.Load passes it to the view model's Initialize. ToString gives text such as
 * "Device: X, Channels: 2, InputsPerChannel: 4".
 */
namespace Extension.Hvac.Model
{
    public class DeviceDescriptor
    {
        public string DeviceName { get; }
        public byte NumberOfChannels { get; }
        public byte NumberOfInputsPerChannel { get; }
        public DeviceDescriptor(string deviceName, byte numberOfChannels, byte numberOfInputsPerChannel)
        {
            DeviceName = deviceName;
            NumberOfChannels = numberOfChannels;
            NumberOfInputsPerChannel = numberOfInputsPerChannel;
        }
        public override string ToString() => $"Device: {DeviceName}, Channels: {NumberOfChannels}, InputsPerChannel: {NumberOfInputsPerChannel}";
    }
}
