/*
 * Fan part for channels without fans. It takes no bytes and leaves offset untouched; parsing sets
 * FanType to None, and the operating mode is fixed to Irrelevant.
 */
namespace Extension.Hvac.Model.Configuration
{
	using Extension.Hvac.Interfaces;

	public class NoFansConfiguration : IFanConfiguration
    {
        public int Size => 0;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            this.FanType = FanType.None;
        }

        public FanType FanType { get; private set; }

        public FanOperatingMode FanOperatingMode { get; } = FanOperatingMode.Irrelevant;
    }
}
