/*
 * Decodes device parameters from raw bytes: byte 0 gives the device function and byte 1 gives the
 * heating stage, so rawData needs at least two entries.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model
{
    public class DeviceParameters
    {
        public DeviceFunction DeviceFunction { get; }
        public HeatingStage HeatingStage { get; }

        public DeviceParameters(byte[] rawData)
        {
            DeviceFunction = (DeviceFunction) rawData[0];
            // Only the low three bits count, so 0x0D & 7 gives 5.
            HeatingStage = (HeatingStage) ((rawData[1] & 7));
        }

        public override string ToString() => $"DeviceFunction: {DeviceFunction}\nHeatingStage: {HeatingStage}";
    }
}
