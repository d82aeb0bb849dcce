/*
 * The display name of a device type: the Description of its DeviceType value.
 */
using System.ComponentModel;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Ip.Utils
{
    public class DeviceTypeRenderer : IDeviceTypeRenderer
    {
        public string Render(DeviceType deviceType)
        {
            return deviceType.ExtractAttributeFromEnumValue<DescriptionAttribute>()?.Description ?? deviceType.ToString();
        }
    }
}
