/*
 * Interface object ids, with the device at 0x00 and the channel at 0xC4.
 */
namespace Extension.Elvotix.Communication
{
    public enum InterfaceObject
    {
        Device = 0x00,
        Channel = 0xC4,
    }
}
