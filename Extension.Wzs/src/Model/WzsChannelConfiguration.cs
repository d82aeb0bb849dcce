/*
 * One weather-station channel's configuration, read from the model's shared data; the shared Fill
 * reads its number, in-use flag and object data type.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.Wzs.Model
{
    public class WzsChannelConfiguration : ChannelConfiguration
    {
    }
}
