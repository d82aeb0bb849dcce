/*
 * Three pump roles, 0 to 2; Master is the default value.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum PumpMode
    {
        Master,
        Slave,
        Dual
    }
}
