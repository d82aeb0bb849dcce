/*
 * Whether emergency converters take part in the ballast selection (0 = no, 1 = yes).
 */
namespace Extension.DALI.Model
{
    public enum EmergencyConverters : byte
    {
        Bits0 = 0,
        Bits1 = 1
    }
}
