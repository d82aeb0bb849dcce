/*
 * What a broadcast converter identification resets.
 */
namespace Extension.DALI.Model
{
    public enum ResetMode : byte
    {
        ConverterReset = 1
    }
}
