/* Addressing of a device function request: the request names one channel. */
namespace Extension.Elvotix.Communication
{
    public enum AddressingType : byte
    {
        Channel = 1
    }
}
