/*
 * Whether a newer firmware than the device's is available locally.
 */
using System.ComponentModel;

namespace lanleLor.Ip.Firmware
{
    public enum FirmwareStatus
    {
        [Description("Unknown")]
        Unknown,
        [Description("Up to date")]
        UpToDate,
        [Description("Update available")]
        UpdateAvailable
    }
}
