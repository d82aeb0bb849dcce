/*
 * Three monitoring sources, 0 to 2; Disable is the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum Monitoring
    {
        Disable,
        ViaPhysicalDeviceInput,
        ViaGroupObject
    }
}
