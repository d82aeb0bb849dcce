/*
 * A plain bordered channel view that is enabled on creation. Unlike the other input views, it sets
 * no caption, value label, thresholds or help page.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.ViewModels;
using lanleLor.Wss.Model;

namespace lanleLor.Wss.ViewModels
{
    public class WssInputViewModel : ChannelWithBorderViewModel
    {
        public WssInputViewModel(IWssDevice model, ChannelConfiguration channelConfiguration)
            : base(channelConfiguration, model)
        {
            IsEnabled = true;
        }
    }
}
