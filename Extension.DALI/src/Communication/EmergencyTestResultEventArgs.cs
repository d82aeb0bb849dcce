/*
 * Extracts a channel, a device number from byte 3 and four test-result bytes from bytes 4 to 7;
 * byte 2 is not read.
 */
using System.Linq;

namespace Extension.DALI.Communication
{
    public class EmergencyTestResultEventArgs
    {
        public byte Channel { get; }
        public byte Device { get; }
        public byte[] TestData { get; }

        public EmergencyTestResultEventArgs(byte[] rawData)
        {
            Channel = rawData[1];
            Device = rawData[3];
            TestData = rawData
                .Skip(4)
                .Take(4)
                .ToArray();
        }
    }
}
