/*
 * Concrete channel view model that adds nothing to ChannelViewModelBase; it only passes the
 * configuration and device to the base constructor.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using System.Linq;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.AnalogDevice.ViewModels
{
    /// <summary>
    /// View model for a single channel of the device.
    /// </summary>
    public class ChannelWithBorderViewModel : ChannelViewModelBase
    {
        public ChannelWithBorderViewModel(ChannelConfiguration channelConfiguration, IAnalogDevice device)
            : base(channelConfiguration, device)
        {

        }

        /// <summary>
        /// For model-based devices: the channel's configuration is taken from the model, and the
        /// model stands as the device, writing forced values through the given value setter.
        /// </summary>
        public ChannelWithBorderViewModel(byte channelNumber, IAnalogDeviceValueSetter analogDeviceValueSetter, IAnalogDeviceModel deviceModel)
            : this(deviceModel.ChannelsConfigurations.ElementAt(channelNumber),
                new AnalogDeviceModelAdapter(deviceModel, new Services.ServicesPack(deviceModel.ConversionService, analogDeviceValueSetter, null)))
        {
        }
    }
}
