/*
 * Reads a channel, a device offset and four level bytes from a raw frame.
 */
using System.Linq;

namespace Extension.DALI.Communication
{
    public class EmergencyLevelEventArgs
    {
        public byte Channel { get; }
        public byte DeviceOffset { get; }
        public byte[] Levels { get; }

        public EmergencyLevelEventArgs(byte[] rawData)
        {
            // A null frame or one that is not exactly ten bytes leaves every property at its
            // default, with Levels null.
            if (rawData == null || rawData.Length != 10) return;
            Channel = rawData[1];
            DeviceOffset = rawData[2];
            Levels = rawData
                .Skip(3)
                .Take(4)
                .ToArray();
        }
    }
}
