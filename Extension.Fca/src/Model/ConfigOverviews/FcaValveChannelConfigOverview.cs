/*
 * Decodes one valve channel configuration byte: bit 0 becomes a no/yes in-use flag, and a bit
 * range starting at bit 1 is cast unchecked to the valve device type.
 */
using lanleLor.AnalogDevice;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.ConfigOverviews
{
    public class FcaValveChannelConfigOverview
    {
        public AnalogNoYes ChannelInUse { get; private set; }
        public ValveDeviceType ValveDeviceType { get; private set; }

        public FcaValveChannelConfigOverview(byte rawData)
        {
            ChannelInUse = rawData.GetBitAsByte(0).ToNoYes(); 
            ValveDeviceType = (ValveDeviceType)rawData.GetRangeAsByte(1, 7);
        }
    }
}
