/*
 * Operation codes passed to IOperationCreator when it builds channel-specific operations.
 */
namespace lanleLor.Lanvaza.Communication
{
    internal enum LanvazaOperation
    {
        DeviceStatus0 = 0x50,
        DeviceStatus1 = 0x51,
        Operation1 = 0x0A,
        Operation2 = 0x0B,
        Operation3 = 0x52,
        Operation4 = 0x53
    }
}
