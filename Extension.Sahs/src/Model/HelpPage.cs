/*
 * Eight pages numbered 0 to 7; General is 0 and so the default.
 */
namespace Extension.Elvotix.Model
{
    public enum HelpPage
    {
        General,
        ETS,
        DeviceStatus,
        DeviceStatusDetails,
        LogicThreshold,
        ShutterActuator,
        SwitchActuator,
        Energy
    }
}
