/*
 * Decodes a status from at least four bytes: fan stage from byte 0, the setpoint direction from
 * byte 2 and the adjustment amount from byte 3.
 */
namespace Extension.Hvac.Model
{
    public class RcuStatus
    {
        public RcuFanStage FanStage { get; }

        public bool IsSetpointIncreased { get; }

        public byte SetpointAdjustement { get; }

        public RcuStatus(byte[] rawData)
        {
            // Null or short data leaves every property at its default value.
            if (rawData == null || rawData.Length < 4)
            {
                return;
            }

            this.FanStage = (RcuFanStage)rawData[0];
            this.IsSetpointIncreased = rawData[2] != 0;
            this.SetpointAdjustement = rawData[3];
        }
    }
}
