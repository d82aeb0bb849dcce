/*
 * Extracts a channel, a device offset and the status bytes at positions 3 to 6 from a raw frame.
 */
using System.Linq;

namespace Extension.DALI.Communication
{
    public class EmergencyTestStatusEventArgs
    {
        public byte Channel { get; }
        public byte DeviceOffset { get; }
        public byte[] Data { get; }

        public EmergencyTestStatusEventArgs(byte[] rawData)
        {
            Channel = rawData[1];
            DeviceOffset = rawData[2];
            // A frame shorter than seven bytes yields fewer than four status bytes.
            Data = rawData
                .Skip(3)
                .Take(4)
                .ToArray();
        }
    }
}
