/*
 * Decodes one valve's status: the actuating value from byte 0, four flags from the low bits of
 * byte 1, and a simulation flag from byte 2.
 */
namespace Extension.Hvac.Model
{
    public class ValveStatus
    {
        public byte Channel { get; }
        public byte ValveIndex { get; }
        public byte ActuatingValue { get; }
        public bool ActuatingValueIsSimulated { get; }
        public bool SetPointTimeout { get; }
        public bool OutputFault { get; }
        public bool ForcedBehaviorActive { get; }
        public bool PurgeStatusActive { get; }

        public ValveStatus(byte channel, byte valveIndex, byte[] rawData)
        {
            this.Channel = channel;
            this.ValveIndex = valveIndex;

            // Null data or fewer than three bytes keeps only the channel and index; any bytes
            // after the third are ignored.
            if (rawData == null || rawData.Length < 3)
            {
                return;
            }

            this.ActuatingValue = rawData[0];
            // Bit 0 means setpoint timeout, bit 1 output fault, bit 2 forced behaviour and bit 3
            // purge; for example, 0x0A sets OutputFault and PurgeStatusActive.
            this.SetPointTimeout = (rawData[1] & 0b_0000_0001) == 0b_0000_0001;
            this.OutputFault = (rawData[1] & 0b_0000_0010) == 0b_0000_0010;
            this.ForcedBehaviorActive = (rawData[1] & 0b_0000_0100) == 0b_0000_0100;
            this.PurgeStatusActive = (rawData[1] & 0b_0000_1000) == 0b_0000_1000;
            this.ActuatingValueIsSimulated = rawData[2] != 0;
        }
    }
}
