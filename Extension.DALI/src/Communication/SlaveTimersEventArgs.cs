/*
 * Unpacks a raw message into a ballast's channel (byte 1), index (byte 2), operating hours (Int32
 * at byte 3) and burn-in time (Int16 at byte 7).
 */
using System;

namespace Extension.DALI.Communication
{
    public class SlaveTimersEventArgs
    {
        public byte Channel { get; }
        public byte DeviceIndex { get; }
        public int OperatingHours { get; }
        public int BurnInTime { get; }        

        public SlaveTimersEventArgs(byte[] rawData)
        {
            this.Channel = rawData[1];
            this.DeviceIndex = rawData[2];
            this.OperatingHours = BitConverter.ToInt32(rawData, 3);
            this.BurnInTime = BitConverter.ToInt16(rawData, 7);
        }
    }
}
