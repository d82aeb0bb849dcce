/*
 * Three temperature input sources, 0 to 2; physical input is default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum TemperatureInput
    {
        ViaPhysicalDeviceInput,
        ViaGroupObject,
        ViaPhysicalDeviceInputAndGroupObject
    }
}
