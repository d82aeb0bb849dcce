/*
 * A device whose firmware the tab can update: its firmware versions, how long an update takes
 * (seconds), the log of its last update, and its firmware status against the local firmwares.
 */
using System.Collections.Generic;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.IPRS30
{
    public interface IUpdateableDevice : IIPDevice
    {
        string EcuFwVersion { get; }

        string IpCpuFwVersion { get; }

        int EstimatedUpdateTime { get; }

        UpdateLog LastUpdateLog { get; }

        void RefreshProperties();

        void UpdateFirmwareStatus(IEnumerable<IFirmware> firmwares);
    }
}
