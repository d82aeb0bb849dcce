/*
 * Six HVAC command kinds, numbered 0 to 5 in declaration order.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum HvacCommand
    {
        Set,
        Reset,
        Sim,
        State,
        Read,
        Param
    }
}
