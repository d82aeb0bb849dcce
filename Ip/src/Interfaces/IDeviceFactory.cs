/*
 * Creates an empty device object of a given type, to be filled from a discovery response.
 */
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Interfaces
{
    public interface IDeviceFactory
    {
        IpDevice Create(DeviceType deviceType);
    }
}
