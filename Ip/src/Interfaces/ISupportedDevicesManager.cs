/*
 * The IP device types this tab supports, as groups of the supported-devices list.
 */
using System.Collections.Generic;
using lanleLor.Base;

namespace lanleLor.Ip.Interfaces
{
    public interface ISupportedDevicesManager
    {
        IEnumerable<SupportedDevices> GetSupportedDevices();
    }
}
