/*
 * Deactivated is 0, so an unset configuration equals Deactivated.
 */
namespace Extension.Elvotix.Model
{
    public enum OutputConfiguration
    {
        Deactivated,
        Switching,
        Shutter
    }
}
