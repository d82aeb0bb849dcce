/*
 * Decodes a switch-sensor input: byte 0 gives the input state and byte 1 gives two 3-bit reaction
 * events. It reports whether switching off or on is possible, and which raw value (0 or 1) selects
 * the event that does it.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Inputs
{
    public class SwitchSensorInputConfigurationProperties : IInputConfigurationProperties
    {
        public InputState InputState { get; }

        public ReactionEvent ReactionEvent0 { get; }
        public ReactionEvent ReactionEvent1 { get; }

        public bool SwitchOffPossible => ReactionEvent0 == ReactionEvent.Off || ReactionEvent1 == ReactionEvent.Off;

        public bool SwitchOnPossible => ReactionEvent0 == ReactionEvent.On || ReactionEvent1 == ReactionEvent.On;

        /// <summary>
        /// Returns the index of the first event equal to Off. For example, Event0 On and Event1 Off
        /// gives 1. If neither event is Off, it falls back to 0.
        /// </summary>
        public byte GetRawValueForSwitchOff()
        {
            if (ReactionEvent0 == ReactionEvent.Off) return 0;
            if (ReactionEvent1 == ReactionEvent.Off) return 1;
            return 0;
        }

        /// <summary>
        /// Returns the index of the first event equal to On, or falls back to 1 when neither is On.
        /// </summary>
        public byte GetRawValueForSwitchOn()
        {
            if (ReactionEvent0 == ReactionEvent.On) return 0;
            if (ReactionEvent1 == ReactionEvent.On) return 1;
            return 1;
        }

        /// <summary>
        /// Initializes the instance from the raw data of the device's input configuration.
        /// </summary>
        /// <param name="rawData">raw input configuration data</param>
        /// <param name="offset">starting index of the input configuration data belonging to this input configuration</param>
        public SwitchSensorInputConfigurationProperties(byte[] rawData, int offset)
        {
            // Property initializers run before the constructor body, so Size is already 40 here.
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            InputState = (InputState)rawData[offset];
            // Bits 0-2 and 3-5 of byte 1 give the two events. For example, 0x0A gives
            // ReactionEvent0 2 and ReactionEvent1 1.
            ReactionEvent0 = (ReactionEvent) ((rawData[offset + 1] >> 0) & 0x7);
            ReactionEvent1 = (ReactionEvent) ((rawData[offset + 1] >> 3) & 0x7);
        }

        /// <summary>
        /// The 40 bytes start at offset+4 of the input block, so 4 + 40 fills the whole 44-byte
        /// input block.
        /// </summary>
        public int Size { get; } = 40;
    }
}
