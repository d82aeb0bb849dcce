/*
 * Narrows value ranges for rain-amount channels and defers to the base class for every other
 * channel. Each channel's configuration is looked up by its index in the device's channel list.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.Model
{
    public class WssChannelInformation : ChannelInformationBase, IWssChannelInformation
    {
        public WssChannelInformation(IWssDevice wss) : base(wss)
        {
        }

        public override Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
        {
            // ElementAt throws if channelNumber is past the end of the list, and the cast throws
            // for any other configuration type.
            WssChannelConfiguration config = (WssChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);
            if (config.ChannelIsRainAmount)
            {
                Tuple<double, double> minMax = base.GetMinMaxValuesForThreshold(channelNumber, thresholdNumber);
                // The lower bound is pinned to 0 and the base maximum is scaled: a base maximum of
                // 100 with ScaleFactor 0.5 gives (0, 50).
                return new Tuple<double, double>(0, minMax.Item2 * config.ScaleFactor);
            }
            return base.GetMinMaxValuesForThreshold(channelNumber, thresholdNumber);
        }

        public override Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
        {
            if (((WssChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber)).ChannelIsRainAmount)
            {
                return new Tuple<double, double>(0, 10);
            }
            return base.GetDeclaredMinMaxValuesForChannel(channelNumber);
        }
    }
}
