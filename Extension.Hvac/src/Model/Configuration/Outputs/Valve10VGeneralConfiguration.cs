/*
 * Consumes a 16-byte general valve block without decoding it. Initialize only logs those bytes and
 * advances the offset past them.
 */
using lanleLor.Base.Interfaces.Communication;
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class Valve10VGeneralConfiguration : IValveGeneralConfiguration
    {
        public int Size { get; } = 16;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            offset += Size;
        }
    }
}
