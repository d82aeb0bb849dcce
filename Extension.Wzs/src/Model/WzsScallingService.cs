/*
 * The weather station sends channel, threshold and memory values already in their units, so they
 * pass between device and display unconverted.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.Wzs.Model
{
    public class WzsScallingService : IWzsScallingService
    {
        public object ScaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration) { return value; }
        public object DescaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration) { return value; }
        public object ScaleThresholdValue(int channel, object value) { return value; }
        public object DescaleThresholdValue(int channel, object value) { return value; }
        public object ScaleMemoryValue(int source, object value) { return value; }
    }
}
