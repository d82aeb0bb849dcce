/*
 * Unpacks a raw frame into a channel, a starting device offset and up to four capability entries
 * taken from bytes 3 to 6.
 */
using System.Linq;
using Extension.DALI.Model;

namespace Extension.DALI.Communication
{
    public class EmergencyCapabilitiesEventArgs
    {
        public byte Channel { get; }
        public byte DeviceOffset { get; }
        public EmergencyCapabilities[] EmergencyCapabilities { get; }

        public EmergencyCapabilitiesEventArgs(byte[] rawData)
        {
            Channel = rawData[1];
            DeviceOffset = rawData[2];
            // Entry i belongs to device DeviceOffset + i, so offset 8 gives devices 8 to 11; the
            // byte cast wraps past 255.
            EmergencyCapabilities =
                rawData
                .Skip(3)
                .Take(4)
                .Select((b, i) => new EmergencyCapabilities(Channel, (byte)(DeviceOffset + i), b))
                .ToArray();
        }
    }
}
