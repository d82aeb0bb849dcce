/*
 * Decodes one channel's status reply into channel number, detected load type, forced-operation
 * flag, actual level and error status.
 */
namespace Extension.Uds.Model
{
    public class ChannelStatus
    {
        public byte Channel { get; }

        public LoadType DetectedLoadType { get; }

        public bool ForcedOperation { get; }

        public byte ActualLevel { get; }

        public ErrorStatus ErrorStatus { get; }

        public ChannelStatus(byte[] rawResponseFromDevices)
        {
            // A null or shorter-than-5-byte reply leaves every property at its default, so Channel
            // reads 0.
            if (rawResponseFromDevices == null || rawResponseFromDevices.Length < 5)
            {
                return;
            }

            Channel = rawResponseFromDevices[1];
            // Bits 0–2 hold the load type and bit 3 the forced flag: 0x0B gives load type 3 with
            // forced operation.
            DetectedLoadType = (LoadType)(rawResponseFromDevices[2] & 0x07);
            ForcedOperation = (rawResponseFromDevices[2] & 0x08) == 0x08;
            ActualLevel = rawResponseFromDevices[3];
            ErrorStatus = (ErrorStatus)rawResponseFromDevices[4];
        }
    }
}
