/*
 * Colour control types a ballast can report.
 */
namespace Extension.DALI.Model
{
    public enum ColorType : byte
    {
        None = 0,
        WhiteAndRgb = 1,
        WhiteAndRgbW = 2
    }
}
