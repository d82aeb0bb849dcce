/*
 * Builds the details lines of a device: its addresses, names and firmware, then the values of its
 * raw discovery data.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Ip.RawData;

namespace lanleLor.Ip.ViewModels
{
    public class ConfigurationViewModelBuilder
    {
        /// <summary>
        /// Six fixed lines come first in this order. A missing IP address, MAC or individual
        /// address gives a null value rather than an exception, thanks to the null-conditional
        /// calls.
        /// </summary>
        public IEnumerable<ConfigurationItemViewModelBase> GetConfigurationItems(IpDeviceViewModel device, IRawDataFactory rawDataFactory, IMessageBoxService messageBoxService)
        {
            var ipDevice = device.IpDevice;
            var items = new List<ConfigurationItemViewModelBase>
            {
                new ConfigurationItemViewModelBase("DeviceType".Localized(), ipDevice.DeviceTypeRendered),
                new ConfigurationItemViewModelBase("DeviceName".Localized(), ipDevice.DeviceName),
                new ConfigurationItemViewModelBase("IPAddress".Localized(), ipDevice.IPAddress?.ToString()),
                new ConfigurationItemViewModelBase("MACAddress".Localized(), ipDevice.MAC?.ToString()),
                new ConfigurationItemViewModelBase("IndividualAddress".Localized(), ipDevice.IndividualAddress?.ToString()),
                new ConfigurationItemViewModelBase("FirmwareVersion".Localized(), ipDevice.FirmwareVersion)
            };
            // Parsed raw-data pairs follow the fixed lines, each as its own line. For example,
            // "Firmware=1.2" becomes name "Firmware" and value "1.2", while a line with no
            // separator gets an empty name. Repeated keys stay as separate lines.
            items.AddRange(rawDataFactory.Parse(ipDevice.RawData).Select(p => new ConfigurationItemViewModelBase(p.Key, p.Value)));
            return items;
        }
    }
}
