/*
 * Reads a switch state from a 4-byte payload where a first byte of 1 means on; null or any other
 * length gives false.
 */
namespace lanleLor.Quasator.Model
{
    public class SwitchStatus
    {
        public byte Index { get; }
        public bool Status { get; }

        public SwitchStatus(byte switchIndex, byte[] data)
        {
            Index = switchIndex;
            if (data != null && data.Length == 4)
                Status = data[0] == 1;
            
        }
    }
}
