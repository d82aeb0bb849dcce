/*
 * Concrete channel view model that adds nothing to ChannelViewModelBase; it only passes the
 * configuration and device to the base constructor.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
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
    }
}
