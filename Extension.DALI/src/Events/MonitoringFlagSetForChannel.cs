/*
 * Immutable event data pairing a channel byte with a boolean flag, both set by the constructor.
 */
using System;

namespace Extension.DALI.Events
{
    public class MonitoringFlagSetForChannel : EventArgs
    {
        public byte Channel { get; }
        public bool Flag { get; }

        public MonitoringFlagSetForChannel(byte channel, bool flag)
        {
            Channel = channel;
            Flag = flag;
        }
    }
}
