/*
 * Brightness the other ballasts show while one ballast is selected (the DALI arc level, 0-255).
 */
namespace Extension.DALI.Model
{
    public enum BrightnessLevelUnselected : byte
    {
        Bits0 = 0,
        Bits3 = 3,
        Bits13 = 13,
        Bits26 = 26,
        Bits52 = 52,
        Bits102 = 102,
        Bits153 = 153,
        Bits204 = 204,
        Bits253 = 253,
        Bits255 = 255
    }
}
