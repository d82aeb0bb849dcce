/*
 * The IP device types of the tab as one group ("IP devices") of the supported-devices list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Utils
{
    public class SupportedDevicesManager : ISupportedDevicesManager
    {
        private readonly IDeviceTypeRenderer _deviceTypeRenderer;

        public SupportedDevicesManager(IDeviceTypeRenderer deviceTypeRenderer)
        {
            _deviceTypeRenderer = deviceTypeRenderer;
        }

        public IEnumerable<SupportedDevices> GetSupportedDevices()
        {
            // Every value of the DeviceType enum becomes a ProductLine under its rendered name, in
            // the order Enum.GetValues returns them (by numeric value). Adding an enum member adds
            // it here with no other change.
            var range = new ProductRange("IpDevicesLabel".Localized())
            {
                Products = Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>()
                    .Select(t => new ProductLine(_deviceTypeRenderer.Render(t)))
                    .ToList()
            };
            // The group and its single range carry the same localized label.
            var supportedDevices = new SupportedDevices { Name = "IpDevicesLabel".Localized() };
            supportedDevices.AddProductRange(range);
            // The result always holds exactly one group.
            return new[] { supportedDevices };
        }
    }
}
