/*
 * Channel information for the WSS device that changes the limits of rain-amount channels and
 * otherwise defers to the base class. Threshold limits start at 0 and their maximum is multiplied
 * by the channel's scale factor. The declared channel range is fixed at 0 to 10.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.Model
{
    public interface IWssChannelInformation : IChannelInformation
    {
    }

    public class WssChannelInformation : ChannelInformationBase,
		IWssChannelInformation
	{
	    public WssChannelInformation(IWssDevice wss) : base(wss)
        {

	    }
	    public override Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
	    {
	        // Looks the channel up by position in the device's configuration list, so
	        // channelNumber must be below the list's count, and every entry must be a
	        // WssChannelConfiguration for the cast.
	        var channelConfiguration = (WssChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);

	        if (channelConfiguration.ChannelIsRainAmount)
	        {
                var minMax = base.GetMinMaxValuesForThreshold(channelNumber, thresholdNumber);
	            // The base minimum is dropped. For example, a base maximum of 200 with scale
	            // factor 0.05 gives (0, 10).
	            return new Tuple<double, double>(0, (minMax.Item2 * channelConfiguration.ScaleFactor));
	        }

            return base.GetMinMaxValuesForThreshold(channelNumber, thresholdNumber);
	    }

	    public override Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
	    {
	        var channelConfiguration = (WssChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);

	        if (channelConfiguration.ChannelIsRainAmount)
	        {
	            return new Tuple<double, double>(0, 10);
	        }
	        return base.GetDeclaredMinMaxValuesForChannel(channelNumber);
        }
	}
}
