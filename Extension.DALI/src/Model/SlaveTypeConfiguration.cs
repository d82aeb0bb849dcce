/*
 * The DALI device types a ballast supports, as the gateway answers them:
 * [header, channel, ballast, device type bit mask (2 bytes, high first), ...]; bit n set means DALI
 * device type n (1 emergency, 6 LED, 8 colour control).
 */
namespace Extension.DALI.Model
{
    public class SlaveTypeConfiguration
    {
        public byte Channel { get; }

        public byte ItemIndex { get; }

        public ushort RawSlaveTypes { get; }

        public SlaveTypeConfiguration(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 5)
            {
                return;
            }

            Channel = rawData[1];
            ItemIndex = (byte)(rawData[2] & 0x7F);
            RawSlaveTypes = (ushort)((rawData[3] << 8) | rawData[4]);
        }
    }
}
