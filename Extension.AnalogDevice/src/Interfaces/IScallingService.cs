/*
 * Scales raw channel and threshold values for display and back again; the channel methods also
 * take the channel's configuration, while the threshold methods take only the channel number.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IScallingService
    {
        object ScaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration);
        object DescaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration);
        object ScaleThresholdValue(int channel, object value);
        object DescaleThresholdValue(int channel, object value);
    }
}
