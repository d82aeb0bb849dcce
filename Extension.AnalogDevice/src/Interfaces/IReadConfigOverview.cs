/*
 * Exposes the channel instances from a configuration overview read, together with their count.
 */
namespace lanleLor.AnalogDevice.Interfaces
{
    using System.Collections.Generic;
    using Communication.Parsers;

    public interface IReadConfigOverview
    {
        IEnumerable<ChannelInstance> ChannelsInstances { get; }
        int NumberOfChannelInstances { get; }
    }
}
