/*
 * Role of a channel: controller is 0, actuator is 1, as read through
 * IHvacChannelApplicationConfiguration.DeviceFunction.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum DeviceFunction
    {
        ControllerDevice,

        ActuatorDevice
    }
}
