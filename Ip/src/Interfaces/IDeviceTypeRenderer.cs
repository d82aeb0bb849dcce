/*
 * The display name of an IP device type under the current branding.
 */
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Interfaces
{
    public interface IDeviceTypeRenderer
    {
        string Render(DeviceType deviceType);
    }
}
