/*
 * The IP device types the tab finds, each with its display name.
 */
using System.ComponentModel;

namespace lanleLor.Ip.Devices
{
    public enum DeviceType
    {
        [Description("IPR/S 3.1.1")]
        Iprs311,
        [Description("QA/S 3.16.1")]
        Qas316,
        [Description("QA/S 3.64.1.1")]
        Qas364,
        [Description("mlc")]
        Mlc
    }
}
