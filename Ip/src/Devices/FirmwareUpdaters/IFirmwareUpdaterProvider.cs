/*
 * Picks the firmware updater for a device.
 */
using lanleLor.Ip.IPRS30;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    public interface IFirmwareUpdaterProvider
    {
        IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device);
    }
}
