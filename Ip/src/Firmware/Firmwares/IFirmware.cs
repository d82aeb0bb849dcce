/*
 * A firmware file for one device type: its version and where it lies.
 */
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Firmware.Firmwares
{
    public interface IFirmware
    {
        DeviceType DesignatedDeviceType { get; }

        System.Version EcuVersion { get; }

        string FilePath { get; }

        byte[] ReadContent();
    }
}
