/*
 * Fade time the gateway uses when it dims a selected ballast (the DALI fade time code).
 */
namespace Extension.DALI.Model
{
    public enum FadeTime : byte
    {
        Bits0 = 0,
        Bits2 = 2,
        Bits4 = 4
    }
}
