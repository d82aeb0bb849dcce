/*
 * Builds one binary input channel's settings from its raw configuration record, reading flags,
 * enum codes and the two raw value payloads from fixed byte offsets.
 */
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.Configuration
{
    public class FcaBinaryInputChannelConfiguration : ChannelConfiguration
    {
        public bool ChannelIsActive { get; }

        public FcaBinaryInputApplicationType BinaryInputApplicationType { get; }

        public bool ComObjSwitch1Unlocked { get; }

        public bool ComObjSwitch2Unlocked { get; }

        public bool ComObjSwitch3Unlocked { get; }

        public InternalWiring InternalWiringForSwitch1 { get; }

        public InternalWiring InternalWiringForSwitch2 { get; }

        public InternalWiring InternalWiringForSwitch3 { get; }

        public AnalogNoYes CyclicSending { get; }

        public BinaryInputValueType ValueTypeForValue1 { get; }

        public BinaryInputValueType ValueTypeForValue2 { get; }

        public byte[] Value1 { get; }

        public byte[] Value2 { get; }

        public FcaBinaryInputChannelConfiguration(byte[] bytes)
        {
            // Fill runs before the length check, so it also receives records too short to parse;
            // for those every property of this class keeps its default, with false flags, zero
            // enum values and null value arrays.
            Fill(bytes);
            // Value2 is taken from bytes 19 to 22, so 23 bytes is the shortest record that can be
            // parsed.
            if (bytes.Length < 23)
                return;
            // Only a bit range of byte 0 holds the identifier; the rest of the byte is not used
            // here.
            Identifier = (AnalogChannelIdentifier)BitUtils.GetRangeAsByte(bytes[0], 0, 4);
            ChannelIsActive = BitUtils.GetBitAsBool(bytes[1], 0);
            BinaryInputApplicationType = (FcaBinaryInputApplicationType) bytes[7];
            ComObjSwitch1Unlocked = BitUtils.GetBitAsBool(bytes[15], 3);
            ComObjSwitch2Unlocked = BitUtils.GetBitAsBool(bytes[16], 3);
            ComObjSwitch3Unlocked = BitUtils.GetBitAsBool(bytes[17], 3);
            InternalWiringForSwitch1 = (InternalWiring) bytes[18];
            InternalWiringForSwitch2 = (InternalWiring) bytes[19];
            InternalWiringForSwitch3 = (InternalWiring) bytes[20];
            CyclicSending = BitUtils.GetBitAsByte(bytes[8], 1).ToNoYes();
            ValueTypeForValue1 = (BinaryInputValueType)bytes[13];
            ValueTypeForValue2 = (BinaryInputValueType)bytes[14];
            // Each value is a four-byte slice; bytes 15 to 20 are also read above as the unlock
            // flags and wiring codes, so the same bytes yield both views.
            Value1 = bytes.Skip(15).Take(4).ToArray();
            Value2 = bytes.Skip(19).Take(4).ToArray();
        }
    }
}
