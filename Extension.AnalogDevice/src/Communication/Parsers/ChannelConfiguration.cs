/*
 * Holds the identity, usage state, data type, scale factor and threshold slots of one analog
 * channel. The constructors set defaults, and Fill overwrites the first three from a device
 * record; derived parsers call Fill before they read their own fields.
 */
using System.Diagnostics;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    [DebuggerDisplay("Identifier = {Identifier}, ChannelInUse = {ChannelInUse}")]
    public class ChannelConfiguration
    {
        /// <summary>
        /// Fill reads bytes 0 to 2, so three bytes are what it needs.
        /// </summary>
        public const int MaxNeededLength = 3;

        /// <summary>
        /// Two threshold slots are made when no count is given, and ScaleFactor starts at 1 so
        /// unscaled values pass through unchanged.
        /// </summary>
        public ChannelConfiguration()
        {
            ScaleFactor = 1;
            ThresholdConfigurations = new ThresholdConfiguration[2];
        }

        public ChannelConfiguration(byte channelNumber) : this(channelNumber, 0, AnalogObjectDataType.Irrelevant)
        {
        }

        public ChannelConfiguration(byte channelNumber, byte numberOfThresholds, AnalogObjectDataType analogObjectDataType)
        {
            Identifier = (AnalogChannelIdentifier) channelNumber;
            ScaleFactor = 1;
            // A count of zero gives an empty array, not null.
            ThresholdConfigurations = new ThresholdConfiguration[numberOfThresholds];
            ObjectDataType = analogObjectDataType;
        }

        /// <summary>
        /// Derived from Identifier, so it changes when Fill decodes a new identifier.
        /// </summary>
        public byte ChannelNumber => (byte) Identifier;
        public AnalogChannelIdentifier Identifier { get; protected set; }
        public AnalogNoYes ChannelInUse { get; protected set; }
        public AnalogObjectDataType ObjectDataType { get; protected set; }
        public double ScaleFactor { get; set; }

        public ThresholdConfiguration[] ThresholdConfigurations { get; }

        public virtual void Fill(byte[] bytes)
        {
            // A shorter record leaves every property as the constructor set it.
            if (bytes.Length < MaxNeededLength)
                return;

            // The identifier read from the record replaces the one passed to the constructor.
            Identifier = AnalogDeviceConverters.ToChannelIdentifier(bytes[0].GetRangeAsByte(0, 3));
            ChannelInUse = AnalogDeviceConverters.ToNoYes(bytes[1].GetBitAsByte(0));
            ObjectDataType = AnalogDeviceConverters.ToObjectDataType(bytes[2].GetRangeAsByte(0, 7));
        }
    }
}
