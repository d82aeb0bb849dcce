/*
 * Abstract base for binary input channel pages: it adapts a binary input configuration overview to
 * the generic channel view model base.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Fca.Model.ConfigOverviews;

namespace lanleLor.Fca.ViewModels.Inputs
{
    public abstract class BinaryInputViewModel : ChannelViewModelBase
    {
        /// <summary>
        /// Only the channel number is taken from the overview; no other overview value reaches the
        /// base configuration.
        /// </summary>
        protected BinaryInputViewModel(FcaBinaryInputChannelConfigOverview channelConfigOverview, IAnalogDevice device)
            : base(new ChannelConfiguration(channelConfigOverview.ChannelNumber), device)
        {
        }

        public override void ApplyChannelData(ChannelData channelData)
        {
        }
    }
}
