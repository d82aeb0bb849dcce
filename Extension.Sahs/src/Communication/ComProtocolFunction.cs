/* Function property ids of the device functions: write data to a channel, read a device function's state. */
namespace Extension.Elvotix.Communication
{
    public enum ComProtocolFunction : byte
    {
        DataWrite = 0xDA,
        DeviceFunctionGetState = 0xDF
    }
}
