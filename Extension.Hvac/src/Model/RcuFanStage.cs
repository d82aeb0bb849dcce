/*
 * Explicit fan stage values 0 to 5. Unlike FanStage, Stage1 here is 3, because NoFan, Auto and Off
 * come first.
 */
namespace Extension.Hvac.Model
{
    public enum RcuFanStage
    {
        NoFan = 0,
        Auto = 1,
        Off = 2,
        Stage1 = 3,
        Stage2 = 4,
        Stage3 = 5
    }
}
