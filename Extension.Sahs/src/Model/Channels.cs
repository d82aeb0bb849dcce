/*
 * Deactivated is zero, so default(Channels) equals Deactivated.
 */
namespace Extension.Elvotix.Model
{
    public enum Channels
    {
        Switch = 0xE001,
        Shutter = 0xE005,
        Deactivated = 0x0000
    }
}
