/*
 * The channel information of the WS/S, under its own type.
 */
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.Model
{
    public interface IWssChannelInformation : IChannelInformation
    {
    }
}
