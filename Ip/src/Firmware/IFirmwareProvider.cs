/*
 * The firmwares available on this machine for the IP devices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lanleLor.Ip.Firmware.Firmwares;

namespace lanleLor.Ip.Firmware
{
    public interface IFirmwareProvider
    {
        event EventHandler FirmwaresAvailableChanged;

        IEnumerable<IFirmware> AvailableFirmwares { get; }

        void Reload();

        Task<IEnumerable<IFirmware>> GetLocalList();
    }
}
