/*
 * Operating hours and burn-in time of one item, as the gateway answers a timers request:
 * [header, channel, item, operating hours (4 bytes), burn-in time (2 bytes)].
 */
using System;

namespace Extension.DALI.Model
{
    public class TimersEventArgs : EventArgs
    {
        public byte Channel { get; }
        public byte ItemIndex { get; }
        public int OperatingHours { get; }
        public int BurnInTime { get; }

        public TimersEventArgs(byte[] rawData)
        {
            Channel = rawData[1];
            ItemIndex = rawData[2];
            OperatingHours = BitConverter.ToInt32(rawData, 3);
            BurnInTime = BitConverter.ToInt16(rawData, 7);
        }
    }
}
