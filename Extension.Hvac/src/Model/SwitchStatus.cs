/*
 * Holds one switch's status from exactly three raw bytes: byte 1 is the status and byte 2 the
 * overwritten flag.
 */
namespace Extension.Hvac.Model
{
    public class SwitchStatus
    {
        public byte Channel { get; }
        public byte SwitchIndex { get; }
        public byte Status { get; }
        public bool ValueOverwritten { get; }

        public SwitchStatus(byte channel, byte switchIndex, byte[] status)
        {
            this.Channel = channel;
            this.SwitchIndex = switchIndex;

            // Any other length leaves Status at 0 and the flag false, while channel and index are
            // still set.
            if (status.Length != 3)
            {
                return;
            }

            this.Status = status[1];
            this.ValueOverwritten = status[2] != 0;
        }
    }
}
