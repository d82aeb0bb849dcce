/*
 * Two 10 V valve kinds; Normal is 0, the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum Valve10VType
    {
        Normal,
        SixWay
    }
}
