/*
 * Heating stage kinds, numbered from Disabled at 0 to FanCoil at 6 by declaration order.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum HeatingStage
    {
        Disabled,

        Convector,

        Area,

        ElectricalHeater,

        FreeConfiguration,

        Fan,

        FanCoil
    }
}
