/*
 * Decodes a logger instance setup record of exactly five bytes; any other length leaves every
 * property at its default.
 */
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class LoggerConfiguration
    {
        public LoggerConfiguration(byte[] input)
        {
            if (input.Length != 5)
                return;
            InstanceNumber = input[0].GetRangeAsByte(0, 3);
            // The whole of byte 1 is passed to the converter, not only bit 0.
            InUse = AnalogDeviceConverters.ToInstanceUse(input[1]);
            SampleChannel = input[2];
            // The cast keeps any byte value, including values with no named StoreValueType member.
            StoreValueType = (StoreValueType) input[3];
            StoreCycle = input[4];
        }

        public byte InstanceNumber { get; private set; }
        public AnalogInstanceUse InUse { get; private set; }
        public byte SampleChannel { get; private set; }
        public StoreValueType StoreValueType { get; private set; }
        public byte StoreCycle { get; private set; }
    }
}
