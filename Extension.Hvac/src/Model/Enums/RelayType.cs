/*
 * Relay contact type; NormallyClosed is 0 and the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum RelayType
    {
        NormallyClosed,
        NormallyOpened
    }
}
