/*
 * mA is 0, so an unset unit reads as milliamperes.
 */
namespace Extension.Elvotix.Model.Energy
{
    public enum CurrentUnit
    {
        mA,
        A
    }
}
