/*
 * Sets of enabled operating modes: 0 means all, while 1 and 2 are narrower sets.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum EnabledOperatingModes
    {
        All,

        ComfortStandbyProtection,

        ComfortProtection
    }
}
