/*
 * What the IP devices list shows: devices whose name, type, IP or MAC address contains the text
 * filter (any case) and that are of the type picked in the tab header. In firmware update mode only
 * the devices that can be updated may be selected.
 */
using System;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Utils
{
    public class Filter : IFilter
    {
        public string TextFilter { get; set; }

        public DeviceType? SelectedDeviceType { get; set; }

        public IpViewMode IpViewMode { get; set; }

        public bool CheckTextFilter(string text, IIPDevice device)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            return Contains(device.DeviceName, text) || Contains(device.DeviceTypeRendered, text)
                   || Contains(device.IPAddress?.ToString(), text) || Contains(device.MAC?.ToString(), text);
        }

        public bool CheckIfDeviceShouldBeDisplayed(IIPDevice device)
        {
            return (SelectedDeviceType == null || device.DeviceType == SelectedDeviceType) && CheckTextFilter(TextFilter, device);
        }

        public bool CheckIfDeviceShouldBeEnabled(IIPDevice device, IpViewMode ipViewMode)
        {
            return ipViewMode != IpViewMode.FirmwareUpdate || device.CanUpdateFirmware;
        }

        private static bool Contains(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
