/*
 * Lets an element report the analog input channel numbers it is tied to.
 */
using System.Collections.Generic;

namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IChannelAssociatedElement
    {
        System.Collections.Generic.IEnumerable<byte> GetAssociatedAnalogInputChannels();
    }
}
