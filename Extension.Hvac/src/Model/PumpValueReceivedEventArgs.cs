/*
 * Decodes pump value data from exactly three bytes: byte 1 gives the pump status and byte 2 the
 * overwritten flag.
 */
namespace Extension.Hvac.Model
{
    using System.Linq;
    using lanleLor.Base.Logger;
    public class PumpValueReceivedEventArgs : PumpDataEventArgsBase
    {
        public bool PumpStatus { get; }

		public bool ValueOverwritten { get; }

		public PumpValueReceivedEventArgs(byte channel, byte pumpIndex, byte[] rawData) : base(channel, pumpIndex)
        {
            // Null data or any other length is logged as hex bytes and leaves both flags false.
            // Null data is logged as an empty list.
            if(rawData is null || rawData.Length != 3)
            {
                Logger.GetLogger().LogError($"HCC/S incorrect length of pump status data. Received: {string.Join(",", rawData?.Select(b => b.ToString("X2")) ?? Enumerable.Empty<string>())}");
                return;
            }

            this.PumpStatus = rawData[1] != 0;
            this.ValueOverwritten = rawData[2] != 0;
        }
    }
}
