/*
 * A KNX time of day (three bytes: day of week and hour, minutes, seconds) as the device sends it
 * inside RdDateTime.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class KnxTime
    {
        public KnxTime(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
                return;

            Hour = bytes[0] & 0x1F;
            Minutes = bytes[1] & 0x3F;
            Seconds = bytes[2] & 0x3F;
        }

        public int Hour { get; }
        public int Minutes { get; }
        public int Seconds { get; }

        public override string ToString()
        {
            return $"{Hour:D2}:{Minutes:D2}:{Seconds:D2}";
        }
    }
}
