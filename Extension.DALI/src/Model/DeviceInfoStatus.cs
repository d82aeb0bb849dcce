/*
 * Memory use the gateway reports: the RAM its configuration asks for and the RAM it has. The answer
 * is [header, requested RAM (2 bytes, high first), available RAM (2 bytes, high first), ...].
 */
namespace Extension.DALI.Model
{
    public class DeviceInfoStatus
    {
        public int RequestedRam { get; }

        public int AvailableRam { get; }

        public DeviceInfoStatus(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 5)
            {
                return;
            }

            RequestedRam = (rawData[1] << 8) | rawData[2];
            AvailableRam = (rawData[3] << 8) | rawData[4];
        }
    }
}
