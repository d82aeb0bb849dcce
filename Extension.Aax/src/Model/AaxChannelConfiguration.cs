/*
 * Decodes the 3-byte configuration of one output channel. Byte 0 gives the channel index, which
 * also becomes the shared channel identifier. Byte 1 packs the signal type and the device's
 * data-type code, and byte 2 holds feature flags. The data-type code is mapped to the shared
 * analog type during construction, so an unknown code makes the constructor throw.
 */
using System;
using lanleLor.Aax.Utils;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Utils;

namespace lanleLor.Aax.Model
{
    public class AaxChannelConfiguration : ChannelConfiguration
    {
        public byte ChannelIndex { get; }

        public SignalType ChannelType { get; }

        public bool CharacteristicsCurveActive { get; }

        public bool DimmingActive { get; }

        public bool ScenesActive { get; }

        public bool ForcedOutputActive { get; }

        public AaxObjectDataType AaxObjectDataType { get; }

        public AaxChannelConfiguration(byte[] inputData)
        {
            // Exactly three bytes are accepted, and anything else throws before parsing.
            if (inputData.Length != 3) throw new ArgumentException("Expected array of 3 bytes for channel config of AA/X device");
            ChannelIndex = inputData[0].GetRangeAsByte(0, 3);
            Identifier = (AnalogChannelIdentifier)ChannelIndex;
            // A type of 0 here is what OutputViewProperties treats as a disabled output.
            ChannelType = (SignalType)inputData[1].GetRangeAsByte(0, 2);
            AaxObjectDataType = (AaxObjectDataType)inputData[1].GetRangeAsByte(3, 5);
            ObjectDataType = AaxObjectDataType.AsAnalogObjectDataType();
            CharacteristicsCurveActive = BitUtils.GetBitAsBool(inputData[2], 1);
            DimmingActive = BitUtils.GetBitAsBool(inputData[2], 0);
            ScenesActive = BitUtils.GetBitAsBool(inputData[2], 2);
            // This flag becomes ForcedOperationIsConfigured in the output view.
            ForcedOutputActive = BitUtils.GetBitAsBool(inputData[2], 3);
        }

        public override string ToString()
        {
            // Prints the mapped analog data type, not the device code.
            return "Channel index: " + ChannelIndex.ToString() +
                   Environment.NewLine + "Channel type: " + ChannelType.ToString() +
                   Environment.NewLine + "Object data type: " + ObjectDataType.ToString() +
                   Environment.NewLine + "Characteristics curve active: " + CharacteristicsCurveActive.ToString() +
                   Environment.NewLine + "Dimming active: " + DimmingActive.ToString() +
                   Environment.NewLine + "Scenes active: " + ScenesActive.ToString() +
                   Environment.NewLine + "Forced output active: " + ForcedOutputActive.ToString() +
                   Environment.NewLine;
        }
    }
}
