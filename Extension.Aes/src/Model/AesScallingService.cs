/*
 * Scaling for this device is the identity: every method returns the value it was given, so channel
 * and threshold values pass between device and display unconverted. The empty interface gives the
 * service its own type for registration and injection.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Aes.Model
{
    public interface IAesScallingService : IScallingService
    {
    }

    public class AesScalingService : IAesScallingService
    {
        public object ScaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
        {
            return value;
        }

        public object DescaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
        {
            return value;
        }          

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
