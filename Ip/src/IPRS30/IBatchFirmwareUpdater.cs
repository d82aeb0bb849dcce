/*
 * Updates the firmware of several devices at once, each with its own firmware, and reports every
 * step of every device.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.IPRS30
{
    public interface IBatchFirmwareUpdater
    {
        event EventHandler<FirmwareUpdateEventArgs> FirmwareUpdateEvent;

        bool IsRunning { get; }

        Task<IDictionary<IUpdateableDevice, FirmwareUpdaterState>> UpdateAsync(IEnumerable<Tuple<IUpdateableDevice, IFirmware>> updates);

        void Cancel();
    }
}
