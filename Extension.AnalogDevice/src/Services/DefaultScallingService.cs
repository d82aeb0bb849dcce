/*
 * Scaling that leaves values unchanged: each method returns the value it was given and ignores the
 * channel and configuration, so values pass through in both directions untouched.
 */
namespace lanleLor.AnalogDevice.Services
{
    using lanleLor.AnalogDevice.Communication.Parsers;
    using lanleLor.AnalogDevice.Interfaces;

    public sealed class DefaultScallingService : IScallingService
    {
        public object ScaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
        {
            return value;
        }

        public object DescaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
        {
            return value;
        }

        /// <summary>
        /// Threshold values pass through the same way, and no configuration is taken.
        /// </summary>
        public object ScaleThresholdValue(int channel, object value)
        {
            return value;
        }

        public object DescaleThresholdValue(int channel, object value)
        {
            return value;
        }
    }
}
