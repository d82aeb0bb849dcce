/*
 * Builds one output channel's settings from its raw configuration record, taking the output
 * number, which also becomes the identifier, the channel definition and two single-bit settings
 * from fixed bytes.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Fca.Communication;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.Configuration
{
    public class OutputChannelConfiguration : ChannelConfiguration
    {
        public byte OutputNumber { get; }
        public FanOrOutputChannelDefinition ChannelDefinition { get; }
        public ReactionOfOutput ReactionOfOutput { get; }
        public bool TimeFunctionIsActive { get; }

        /// <summary>
        /// Byte 5 is the highest index read and no length check is made, so records shorter than
        /// six bytes throw.
        /// </summary>
        public OutputChannelConfiguration(byte[] bytes)
        {
            OutputNumber = bytes[0];
            Identifier = (AnalogChannelIdentifier)OutputNumber;
            ChannelDefinition = (FanOrOutputChannelDefinition) bytes[1];
            ReactionOfOutput = (ReactionOfOutput)BitUtils.GetBitAsByte(bytes[2], 1);
            TimeFunctionIsActive = BitUtils.GetBitAsBool(bytes[5],0);
        }
    }
}
