/*
 * Decodes pump status flags from the second byte of exactly two raw bytes.
 */
namespace Extension.Hvac.Model
{
    public class PumpStatusReceivedEventArgs : PumpDataEventArgsBase
    {
        public bool InOperation { get; }

        public bool Failure { get; }

        public bool RepairMode { get; }

        public PumpStatusReceivedEventArgs(byte channel, byte pumpIndex, byte[] rawData) : base(channel, pumpIndex)
        {
            // Null data or any length other than 2 leaves all three flags false.
            if(rawData is null || rawData.Length != 2)
            {
                return;
            }

            // Bit 0 means in operation, bit 1 failure and bit 2 repair mode; for example, 0x05
            // sets InOperation and RepairMode.
            this.InOperation = (rawData[1] & 0b_0000_0001) == 0b_0000_0001;
            this.Failure = (rawData[1] & 0b_0000_0010) == 0b_0000_0010;
            this.RepairMode = (rawData[1] & 0b_0000_0100) == 0b_0000_0100;
        }
    }
}
