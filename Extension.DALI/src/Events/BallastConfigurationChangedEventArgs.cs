/*
 * Immutable event data carrying a channel byte, an index byte and a slave configuration, all set
 * once by the constructor and exposed read-only.
 */
using Extension.DALI.Model.Configuration;
using System;

namespace Extension.DALI.Events
{
    public class BallastConfigurationChangedEventArgs: EventArgs
    {
        public byte Channel { get; }
        public byte Index { get; }
        public SlaveConfiguration Configuration { get; }

        public BallastConfigurationChangedEventArgs(byte channel, byte index , SlaveConfiguration configuration)
        {
            Channel = channel;
            Index = index;
            Configuration = configuration;
        }

    }
}
