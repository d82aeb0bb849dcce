/*
 * Whether a control value is used as a byte (0) or a bit (1).
 */
namespace lanleLor.Fca.Model
{
    public enum ControlValueUsedAs
    {
        Byte,
        Bit,
    }
}
