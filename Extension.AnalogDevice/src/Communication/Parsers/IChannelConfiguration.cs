/*
 * Gives a channel configuration the byte number of its channel.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public interface IChannelConfiguration
    {
        byte ChannelNumber { get; }
    }
}
