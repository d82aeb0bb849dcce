/*
 * Forced operation settings; the value 0x01 is not used by any member.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum ForcedOperationMode
    {
        Disabled = 0x00,
        OneBit = 0x02,
        TwoBits = 0x03
    }
}
