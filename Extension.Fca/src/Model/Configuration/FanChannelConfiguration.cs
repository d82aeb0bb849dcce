/*
 * Builds one fan channel's settings from its raw configuration record, reading the fan number,
 * which also becomes the channel identifier, and individual bits and bit ranges from fixed byte
 * offsets.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.Configuration
{
    public class FanChannelConfiguration : ChannelConfiguration
    {
        public byte FanNumber { get; }
        public FanType FanType { get; }
        public AnalogNoYes AutomaticOperation { get; }
        public AnalogNoYes DirectOperation { get; }
        public FanOperationMode OperationMode { get; }
        public byte MaxSpeed { get; }
        public bool FanOffCharacteristics { get; }
        public bool FanOnCharacteristics { get; }

        /// <summary>
        /// Bytes up to index 27 are read with no length check, so a record shorter than 28 bytes
        /// throws.
        /// </summary>
        public FanChannelConfiguration(byte[] bytes)
        {
            FanNumber = bytes[0];
            Identifier = (AnalogChannelIdentifier)FanNumber;
            FanType = (FanType)BitUtils.GetBitAsByte(bytes[2], 0);
            OperationMode = (FanOperationMode)BitUtils.GetBitAsByte(bytes[2],1);
            FanOffCharacteristics = BitUtils.GetBitAsBool(bytes[2], 2);
            FanOnCharacteristics = BitUtils.GetBitAsBool(bytes[2], 3);
            // Only a bit range of byte 3 holds the maximum speed; the rest of that byte is not
            // read here.
            MaxSpeed = BitUtils.GetRangeAsByte(bytes[3], 3, 5);
            AutomaticOperation = BitUtils.GetBitAsByte(bytes[27], 4).ToNoYes();
            DirectOperation = BitUtils.GetBitAsByte(bytes[27], 5).ToNoYes();
        }
    }
}
