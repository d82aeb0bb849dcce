/*
 * Unpacks a raw byte buffer into channel, device index, operating hours and burn-in time.
 */
using System;

namespace DRAVEVIO.DALI.Model
{
    public class SlaveTimersEventArgs
    {
        public byte Channel { get; }
        public byte DeviceIndex { get; }
        public int OperatingHours { get; }
        public int BurnInTime { get; }

        /// <summary>
        /// Needs at least 9 bytes; byte 0 is not read, and both counts use the machine's byte
        /// order.
        /// </summary>
        public SlaveTimersEventArgs(byte[] rawData)
        {
            Channel = rawData[1];
            DeviceIndex = rawData[2];
            OperatingHours = BitConverter.ToInt32(rawData, 3);
            BurnInTime = BitConverter.ToInt16(rawData, 7);
        }
    }
}
